/*
 * Turns application-wide RaceVisionGlobal events into actions on the main window. These actions
 * switch option and live-content pages, minimize, maximize or go full screen, change the cursor,
 * show message boxes and open the browser. A replaced page always gets NavigateAway before its
 * successor is created, handed to the view model and given NavigateTo. The window state is
 * mirrored into the view model's IsMaximized flag, and a long downward touch swipe leaves full
 * screen. Once the window is loaded, a message hook re-applies the maximized state when the
 * display changes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using TorteRex.RaceVision.View.Helpers;
using TorteRex.RaceVision.ViewModel;
using TorteRex.RaceVision.ViewModel.EventArguments;
using Action = System.Action;

namespace TorteRex.RaceVision.View;

/// <summary>
/// Interaction logic for MainWindowView.xaml
/// </summary>
public partial class MainWindowView : Window
{
    private MainWindowViewModel _mainWindowViewModel;

    private IRaceVisionFrameView _currentOptionPage;
    private IRaceVisionFrameView _currentLiveContentPage;
    /// <summary>
    /// Holds the touch-down point, or null when no touch is in progress; TouchMove ignores moves
    /// while it is null.
    /// </summary>
    private TouchPoint _touchStart;

    //if we save on showing the modal window 
    //cause we get an infinite loop
    //we receive a message of service not installed
    //that red flash we see is a message box, so
    //avoid that
    private bool _isShowingModalWindow;

    /// <summary>
    /// WM_DISPLAYCHANGE is the Win32 message sent when the display resolution changes.
    /// </summary>
    private const int WM_DISPLAYCHANGE = 0x007E;

    public MainWindowView()
    {
        InitializeComponent();

        // The native window handle is available only once the window exists, so the hook is
        // installed in Loaded rather than here.
        this.Loaded += MainWindowView_Loaded;

        _isShowingModalWindow = false;

        _mainWindowViewModel = new MainWindowViewModel();
        this.DataContext = _mainWindowViewModel;

        _touchStart = null;
        TouchDown += MainWindowView_TouchDown;
        TouchUp += MainWindowView_TouchUp;
        TouchMove += MainWindowView_TouchMove;

        RaceVisionGlobal.OptionViewChange += this.RaceVisionGlobal_OptionViewChange;
        RaceVisionGlobal.LiveContentViewChange += this.RaceVisionGlobal_LiveContentViewChange;
        RaceVisionGlobal.MinimizeRequest += this.RaceVisionGlobal_MinimizeRequest;
        RaceVisionGlobal.MaximizeRestoreRequest += this.RaceVisionGlobal_MaximizeRestoreRequest;
        RaceVisionGlobal.FullScreenRequest += this.RaceVisionGlobal_FullScreenRequest;
        RaceVisionGlobal.ClosingRequest += this.RaceVisionGlobal_ClosingRequest;
        RaceVisionGlobal.ShowWaitingCursor += this.RaceVisionGlobal_ShowWaitingCursor;
        RaceVisionGlobal.ShowPointerCursor += this.RaceVisionGlobal_ShowPointerCursor;
        RaceVisionGlobal.ShowErrorMessage += this.RaceVisionGlobal_ShowErrorMessage;
        RaceVisionGlobal.ShowYesNoQuestionMessage += this.RaceVisionGlobal_ShowYesNoQuestionMessage;
        RaceVisionGlobal.OpenBrowser += this.RaceVisionGlobal_OpenBrowser;
    }

    private void MainWindowView_Loaded(object sender, RoutedEventArgs e)
    {
        var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
        source.AddHook(WndProc);
    }

    private void MainWindowView_TouchDown(object sender, TouchEventArgs e)
    {
        _touchStart = e.GetTouchPoint(this);
    }

    private void MainWindowView_TouchUp(object sender, TouchEventArgs e)
    {
        _touchStart = null;
    }

    private void MainWindowView_TouchMove(object sender, TouchEventArgs e)
    {
        // Swipes matter only in full screen and only after a touch-down has recorded a start
        // point.
        if (!_mainWindowViewModel.IsFullScreen) return;
        if (_touchStart == null) return;

        TouchPoint touch = e.GetTouchPoint(this);
        // WPF's Y axis grows downward. With a start at Y=50, a move to Y=260 is past 250 and ends
        // full screen, while a move to Y=240 does not.
        if (touch.Position.Y > _touchStart.Position.Y + 200)
        {
            _mainWindowViewModel.IsFullScreen = false;
        }
    }

    private void RaceVisionGlobal_OptionViewChange(object sender, EventArgs e)
    {
        OptionViewChangeTypeEventArgs args = (OptionViewChangeTypeEventArgs)e;

        // The outgoing page is navigated away before it is replaced, so its view model unloads
        // first.
        if (_currentOptionPage != null)
        {
            _currentOptionPage.NavigateAway();
        }

        switch (args.OptionViewChangeType)
        {
            case OptionViewChangeType.Service:
                _currentOptionPage = new ServiceView();
                break;
            case OptionViewChangeType.Settings:
                _currentOptionPage = new SettingsView();
                break;
            case OptionViewChangeType.Help:
                _currentOptionPage = new HelpView();
                break;
            // For an unmatched type the current page is kept, and it gets NavigateTo right after
            // its NavigateAway.
            default:
                break;
        }

        // The option area is made visible before the new page is assigned and told it is shown.
        _mainWindowViewModel.OptionViewIsVisible = true;
        _mainWindowViewModel.OptionView = _currentOptionPage;
        _currentOptionPage.NavigateTo();
    }

    private void RaceVisionGlobal_LiveContentViewChange(object sender, EventArgs e)
    {
        LiveContentViewChangeTypeEventArgs args = (LiveContentViewChangeTypeEventArgs)e;

        if (_currentLiveContentPage != null)
        {
            _currentLiveContentPage.NavigateAway();
        }

        switch (args.LiveContentViewChangeType)
        {
            case LiveContentViewChangeType.Unconfigured:
                _currentLiveContentPage = new OpeningSplashView();
                // Each branch also sets the caption text that the view model exposes for the live
                // content area.
                _mainWindowViewModel.LiveContentType = "No Event Selected";
                break;
            case LiveContentViewChangeType.Practice:
                _currentLiveContentPage = new PracticeView();
                _mainWindowViewModel.LiveContentType = "Practice";
                break;
            case LiveContentViewChangeType.Race:
                _currentLiveContentPage = new RaceView();
                _mainWindowViewModel.LiveContentType = "Race";
                break;
            case LiveContentViewChangeType.PitTiming:
                _currentLiveContentPage = new PitTimingView();
                _mainWindowViewModel.LiveContentType = "Pit Timing";
                break;
            default:
                break;
        }

        _mainWindowViewModel.LiveContentView = _currentLiveContentPage;
        _currentLiveContentPage.NavigateTo();
    }

    private void RaceVisionGlobal_MinimizeRequest(object sender, EventArgs e)
    {
        this.WindowState = WindowState.Minimized;
    }

    private void RaceVisionGlobal_MaximizeRestoreRequest(object sender, EventArgs e)
    {
        // Only Normal switches to Maximized; Maximized and Minimized both switch back to Normal.
        if (this.WindowState == WindowState.Normal)
        {
            this.WindowState = WindowState.Maximized;

            _mainWindowViewModel.IsMaximized = true;
        }
        else
        {
            this.WindowState = WindowState.Normal;

            _mainWindowViewModel.IsMaximized = false;
        }
    }

    private void RaceVisionGlobal_FullScreenRequest(object sender, EventArgs e)
    {
        // Full screen sets both flags. In this window the only way out is the touch swipe, which
        // clears IsFullScreen alone.
        this.WindowState = WindowState.Maximized;

        _mainWindowViewModel.IsMaximized = true;
        _mainWindowViewModel.IsFullScreen = true;
    }

    private void RaceVisionGlobal_ClosingRequest(object sender, EventArgs e)
    {
        // Both current pages are navigated away before closing, so their view models unload.
        if (_currentOptionPage != null)
        {
            _currentOptionPage.NavigateAway();
        }

        if (_currentLiveContentPage != null)
        {
            _currentLiveContentPage.NavigateAway();
        }

        this.Close();
    }

    private void RaceVisionGlobal_ShowWaitingCursor(object sender, EventArgs e)
    {
        // Invoke runs the assignment on the UI thread, which Mouse.OverrideCursor requires, even
        // when the event is raised on another thread.
        RaceVisionGlobal.App.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }));
    }

    private void RaceVisionGlobal_ShowPointerCursor(object sender, EventArgs e)
    {
        RaceVisionGlobal.App.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
        {
            // Null removes the override, so elements show their own cursors again.
            Mouse.OverrideCursor = null;
        }));
    }

    private void RaceVisionGlobal_ShowErrorMessage(object sender, EventArgs e)
    {
        MessageBoxEventArgs args = (MessageBoxEventArgs)e;

        // While a box is open, further error messages are dropped rather than queued. The flag is
        // cleared only after Invoke returns, because MessageBox.Show blocks until the box is
        // dismissed.
        if (!_isShowingModalWindow)
        {
            _isShowingModalWindow = true;

            RaceVisionGlobal.App.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                MessageBox.Show(this, args.Message, args.Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }));

            _isShowingModalWindow = false;
        }
    }

    private void RaceVisionGlobal_ShowYesNoQuestionMessage(object sender, EventArgs e)
    {
        MessageBoxEventArgs args = (MessageBoxEventArgs)e;

        if (!_isShowingModalWindow)
        {
            _isShowingModalWindow = true;

            MessageBoxResult messageBoxResult = MessageBoxResult.No;
            RaceVisionGlobal.App.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                messageBoxResult = MessageBox.Show(this, args.Message, args.Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            }));

            _isShowingModalWindow = false;

            // Any result other than Yes counts as false.
            switch (messageBoxResult)
            {
                case MessageBoxResult.Yes:
                    args.Result = true;
                    break;
                case MessageBoxResult.No:
                    args.Result = false;
                    break;
                default:
                    args.Result = false;
                    break;
            }
        }
        else
        {
            // A question raised while another box is open is answered false without being asked.
            args.Result = false;
        }
    }

    private void RaceVisionGlobal_OpenBrowser(object sender, EventArgs e)
    {
        OpenBrowserEventArgs args = (OpenBrowserEventArgs)e;
        BrowserHelper.NavigateWithDefaultBrowser(args.URL);
    }

    /// <summary>
    /// Keeps IsMaximized in sync when the state is changed outside the request handlers. Any state
    /// other than Normal, including Minimized, sets it to true.
    /// </summary>
    private void Window_StateChanged(object sender, EventArgs e)
    {
        if (this.WindowState == WindowState.Normal)
        {
            _mainWindowViewModel.IsMaximized = false;
        }
        else
        {
            _mainWindowViewModel.IsMaximized = true;
        }
    }

    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
        // The key event arguments are not passed on; KeyboardHelper builds the arguments that
        // RaceVisionGlobal receives.
        RaceVisionGlobal.OnKeyPressed(KeyboardHelper.GenerateKeyDownEventArgs());
    }

    private void TitleBar_MouseMove(object sender, MouseEventArgs e)
    {
        // DragMove is called only while the left button is held, since it requires that button to
        // be pressed.
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            this.DragMove();
        }
    }

    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        if (msg == WM_DISPLAYCHANGE)
        {
            // Refresh the window's size when the display changes
            if (this.WindowState == WindowState.Maximized)
            {
                // Assigning Maximized again would not change the state, so the window goes through
                // Minimized to force a real re-maximize. Window_StateChanged runs for each of the
                // two steps.
                this.WindowState = WindowState.Minimized;
                this.WindowState = WindowState.Maximized;
            }
        }

        // Returning zero with handled left false lets the message continue to default processing.
        return IntPtr.Zero;
    }
}
