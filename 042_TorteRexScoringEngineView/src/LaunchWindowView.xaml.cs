using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for LaunchWindowView.xaml
    /// </summary>
    public partial class LaunchWindowView : Window, IScoringEngineView, IPasswordBoxView
    {
        private LaunchWindowViewModel _launchWindowViewModel;

        public LaunchWindowView()
        {
            InitializeComponent();

            _launchWindowViewModel = new LaunchWindowViewModel();
            // The view model reads and writes the password through this window as an
            // IPasswordBoxView, because a PasswordBox password cannot be data bound.
            _launchWindowViewModel.LoadPasswordBoxView(this);
            // Each keystroke is reported to the view model, since no binding carries the change.
            passwordBox.PasswordChanged += PasswordBox_PasswordChanged;

            DataContext = _launchWindowViewModel;
            _launchWindowViewModel.ClosingRequest += ClosingRequest;
            _launchWindowViewModel.WaitingRequest += WaitingRequest;
            _launchWindowViewModel.AvailableRequest += AvailableRequest;
            _launchWindowViewModel.LaunchRequest += LaunchRequest;

            // These global handlers stay attached only while this window is the active window; the
            // launch step detaches them before the main window opens.
            ScoringEngineGlobal.InformationMessageRequest += InformationMessageRequest;
            ScoringEngineGlobal.WarningMessageRequest += WarningMessageRequest;
            ScoringEngineGlobal.ErrorMessageRequest += ErrorMessageRequest;
            ScoringEngineGlobal.OpenBrowser += ScoringEngineGlobal_OpenBrowser;
        }

        public string Password
        {
            get
            {
                return passwordBox.Password;
            }
            set
            {
                // The comparison avoids rewriting the box when the value is unchanged, which would
                // raise PasswordChanged again and call back into the view model.
                if (passwordBox.Password != value)
                {
                    passwordBox.Password = value;
                }
            }
        }

        public void NavigateTo(object viewNavigationOptions)
        {

        }

        public void RefreshTo()
        {

        }

        public void NavigateAway()
        { 
            // Detaching here stops later password changes from reaching the view model once the
            // view is left.
            passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
        }

        /// <summary>
        /// Handles the RequestNavigate event of the Hyperlink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Navigation.RequestNavigateEventArgs"/> instance containing the event data.</param>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Routed through the global event so that the subscribed
            // ScoringEngineGlobal_OpenBrowser handler opens the link while this window is active.
            ScoringEngineGlobal.OnOpenBrowser(e.Uri.AbsoluteUri);
            e.Handled = true;
        }

        private void ClosingRequest(object sender, System.EventArgs e)
        {
            // Shuts down the whole application, not just this window; the null check covers the
            // case where no application object exists.
            System.Windows.Application.Current?.Shutdown();
        }

        /// <summary>
        /// Waitings the request.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void WaitingRequest(object sender, System.EventArgs e)
        {
            // Overrides the cursor for every window in the application until AvailableRequest
            // clears it.
            Mouse.OverrideCursor = Cursors.Wait;
        }

        /// <summary>
        /// Availables the request.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void AvailableRequest(object sender, System.EventArgs e)
        {
            // Clearing the override returns every window to its normal cursor.
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Handles the LaunchRequest event of the Launch control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void LaunchRequest(object sender, System.EventArgs e)
        {//v3.6.632 passing in all the start options to scoring engine
            // The window is hidden rather than closed, so it stays alive while the main window
            // runs modally on top of it.
            Visibility = Visibility.Hidden;

            // The message and browser handlers are removed before the main window opens, so that
            // window's own dialogs are not also shown from this window.
            ScoringEngineGlobal.InformationMessageRequest -= InformationMessageRequest;
            ScoringEngineGlobal.WarningMessageRequest -= WarningMessageRequest;
            ScoringEngineGlobal.ErrorMessageRequest -= ErrorMessageRequest;
            ScoringEngineGlobal.OpenBrowser -= ScoringEngineGlobal_OpenBrowser;

            string IPAddress = _launchWindowViewModel.IPAddressOctet1.ToString() + "." + _launchWindowViewModel.IPAddressOctet2.ToString() + "." + _launchWindowViewModel.IPAddressOctet3.ToString() + "." + _launchWindowViewModel.IPAddressOctet4.ToString();
            // AccountID and WorkstationID are read with Value, so both must have values by the
            // time a launch is requested; otherwise this throws InvalidOperationException.
            ScoringEngineGlobal.LoadTorteRex(_launchWindowViewModel.AccountID.Value, _launchWindowViewModel.WorkstationID.Value, _launchWindowViewModel.UserName, _launchWindowViewModel.Password, _launchWindowViewModel.PlanType, _launchWindowViewModel.ExpirationDate, _launchWindowViewModel.SoftwareEdition, _launchWindowViewModel.AlternateNameType, _launchWindowViewModel.StaffType, _launchWindowViewModel.DatabaseFileName, _launchWindowViewModel.IsLoginAsChildWorkstation, IPAddress, _launchWindowViewModel.IsSupportMode, _launchWindowViewModel.LoginLoadType, _launchWindowViewModel.SyncSpeed, _launchWindowViewModel.AllowForcedLoginBroadcasting, _launchWindowViewModel.AllowForcedLoginCloudSyncing, _launchWindowViewModel.LogCloudOutput, _launchWindowViewModel.LogBroadcastOutput, _launchWindowViewModel.AllowTestDecoders, _launchWindowViewModel.IsFirstChanceExceptionsLoggingEnabled, _launchWindowViewModel.IsDeviceCenterModulesLoggingEnabled, _launchWindowViewModel.IsReplayAvailable, _launchWindowViewModel.IsGPSForcedAvailable, _launchWindowViewModel.IsGPSUpdateMillisecondsUnlocked, _launchWindowViewModel.IsWebForcedAvailable, _launchWindowViewModel.IsRaceBoardWebForcedAvailable);

            var mainWindow = new MainWindowView();
            // ShowDialog blocks here until the main window closes, and only then does this window
            // close.
            mainWindow.ShowDialog();

            // Closing raises Window_Closing, which asks the view model to close the application
            // after the main window has ended.
            Close();
        }

        #region Event Handlers

        /// <summary>
        /// Informations the message request.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void InformationMessageRequest(object sender, System.EventArgs e)
        {
            // This cast assumes every sender of this event passes ModalMessageArguments; any other
            // argument type throws InvalidCastException.
            var modalMessageArguments = (ModalMessageArguments)e;

            MessageBox.Show(modalMessageArguments.Message, modalMessageArguments.Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Warnings the message request.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void WarningMessageRequest(object sender, System.EventArgs e)
        {
            // This cast assumes every sender of this event passes ModalMessageArguments; any other
            // argument type throws InvalidCastException.
            var modalMessageArguments = (ModalMessageArguments)e;

            MessageBox.Show(modalMessageArguments.Message, modalMessageArguments.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Errors the message request.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ErrorMessageRequest(object sender, System.EventArgs e)
        {
            // This cast assumes every sender of this event passes ModalMessageArguments; any other
            // argument type throws InvalidCastException.
            var modalMessageArguments = (ModalMessageArguments)e;

            MessageBox.Show(modalMessageArguments.Message, modalMessageArguments.Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Handles the OpenBrowser event of the ScoringEngineGlobal control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ScoringEngineGlobal_OpenBrowser(object sender, System.EventArgs e)
        {
            // This cast assumes the event always carries OpenBrowserEventArgs, as OnOpenBrowser is
            // expected to supply.
            BrowserHelper.NavigateWithDefaultBrowser(((OpenBrowserEventArgs)e).URL);
        }
        #endregion

        /// <summary>
        /// Handles the PasswordChanged event of the PasswordBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _launchWindowViewModel.PasswordChanged();
        }

        /// <summary>
        /// Handles the MouseDown event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove may only be called while the left button is down, which is why other
            // buttons are ignored; it lets the window be dragged from any point.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        /// <summary>
        /// Handles the Closing event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Runs on every close, including the Close call made after the main window ends, not
            // only when the user closes this window.
            _launchWindowViewModel.CloseApplication();
        }

        /// <summary>
        /// Handles the Click event of the CloseButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The view model decides how to shut down, and may raise ClosingRequest to end the
            // application.
            _launchWindowViewModel.CloseApplication();
        }
    }
}
