/*
 * Runs the launch window. It creates its view model, hands itself to it as the password source and
 * reports each password edit back to it. It reacts to application-wide RaceVisionGlobal events for
 * launching, closing, message boxes and opening a browser. On a launch request it drops its
 * message and browser subscriptions, hides itself, shows the main window modally and closes once
 * that window returns.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using TorteRex.RaceVision.View.Helpers;
using TorteRex.RaceVision.ViewModel;
using TorteRex.RaceVision.ViewModel.Interfaces;
using TorteRex.RaceVision.ViewModel.EventArguments;
using Action = System.Action;

namespace TorteRex.RaceVision.View;

/// <summary>
/// Interaction logic for LaunchWindowView.xaml
/// </summary>
public partial class LaunchWindowView : Window, IPasswordBoxView
{
    private LaunchWindowViewModel _launchWindowViewModel;

    public string Password
    {
        get => passwordBox.Password;
        set
        {
            // The box is written only when the text differs, so a value coming back from the view
            // model does not set the box again and raise PasswordChanged with an unchanged
            // password.
            if (passwordBox.Password != value)
            {
                passwordBox.Password = value;
            }
        }
    }

    public LaunchWindowView()
    {
        InitializeComponent();

        _launchWindowViewModel = new LaunchWindowViewModel();
        // The view model gets this window as its password source before PasswordChanged is wired
        // up and before the DataContext is set.
        _launchWindowViewModel.LoadPasswordBoxView(this);

        passwordBox.PasswordChanged += this.PasswordBox_PasswordChanged;

        this.DataContext = _launchWindowViewModel;

        // These are static events, so once subscribed this window receives every such request
        // raised anywhere in the application.
        RaceVisionGlobal.LaunchRequest += this.RaceVisionGlobal_LaunchRequest;
        RaceVisionGlobal.ClosingRequest += this.RaceVisionGlobal_ClosingRequest;
        RaceVisionGlobal.ShowYesNoQuestionMessage += this.RaceVisionGlobal_ShowYesNoQuestionMessage;
        RaceVisionGlobal.ShowErrorMessage += this.RaceVisionGlobal_ShowErrorMessage;
        RaceVisionGlobal.OpenBrowser += this.RaceVisionGlobal_OpenBrowser;
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
        e.Handled = true;
    }

    private void RaceVisionGlobal_LaunchRequest(object sender, EventArgs e)
    {
        // Dropping these handlers leaves message boxes and browser requests to the main window
        // while it is open. LaunchRequest and ClosingRequest stay subscribed, so a closing request
        // raised later also closes this hidden window.
        RaceVisionGlobal.ShowYesNoQuestionMessage -= this.RaceVisionGlobal_ShowYesNoQuestionMessage;
        RaceVisionGlobal.ShowErrorMessage -= this.RaceVisionGlobal_ShowErrorMessage;
        RaceVisionGlobal.OpenBrowser -= this.RaceVisionGlobal_OpenBrowser;

        this.Visibility = Visibility.Hidden;

        MainWindowView mainWindow = new MainWindowView();
        // ShowDialog blocks until the main window closes; only then does this window close itself.
        mainWindow.ShowDialog();

        this.Close();
    }

    private void RaceVisionGlobal_ClosingRequest(object sender, EventArgs e)
    {
        this.Close();
    }

    private void RaceVisionGlobal_ShowYesNoQuestionMessage(object sender, EventArgs e)
    {
        // The cast assumes the raiser passes MessageBoxEventArgs; any other type throws
        // InvalidCastException.
        MessageBoxEventArgs args = (MessageBoxEventArgs)e;

        MessageBoxResult messageBoxResult = MessageBoxResult.No;
        // Invoke runs the box synchronously on the UI thread, so messageBoxResult holds the answer
        // before the switch reads it. The answer goes back to the raiser through args.Result.
        RaceVisionGlobal.App.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
        {
            messageBoxResult = MessageBox.Show(this, args.Message, args.Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }));

        switch (messageBoxResult)
        {
            case MessageBoxResult.Yes:
                args.Result = true;
                break;
            case MessageBoxResult.No:
                args.Result = false;
                break;
            // Any result other than Yes counts as false.
            default:
                args.Result = false;
                break;
        }
    }

    private void RaceVisionGlobal_ShowErrorMessage(object sender, EventArgs e)
    {
        RaceVisionGlobal.App.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
        {
            MessageBoxEventArgs args = (MessageBoxEventArgs)e;
            // This error box is shown without an owner window, unlike the question box above.
            MessageBox.Show(args.Message, args.Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }));
    }

    private void RaceVisionGlobal_OpenBrowser(object sender, EventArgs e)
    {
        OpenBrowserEventArgs args = (OpenBrowserEventArgs)e;
        BrowserHelper.NavigateWithDefaultBrowser(args.URL);
    }

    private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        _launchWindowViewModel.PasswordChanged();
    }

    private void Window_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove is called only for the left button, since it requires that button to be
        // pressed.
        if (e.ChangedButton == MouseButton.Left)
        {
            this.DragMove();
        }
    }
}
