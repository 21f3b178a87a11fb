/*
 * Exposes the control's PasswordBox to a DeviceCenterViewModel through IPasswordBoxView, since
 * PasswordBox.Password cannot be data-bound. On Loaded, the DataContext is captured, the view is
 * handed to the view model, and the PasswordChanged handler is attached. Unloaded detaches that
 * handler. Each edit in the box then calls the view model's PasswordChanged.
 */
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for ServiceModuleUserControl.xaml
    /// </summary>
    public partial class ServiceModuleUserControl : UserControl, IPasswordBoxView
    {
        /// <summary>
        /// Taken from the DataContext on each Loaded; it is null when the context is not a
        /// DeviceCenterViewModel.
        /// </summary>
        private DeviceCenterViewModel _deviceCenterViewModel;
        public string Password
        {
            get { return passwordBox.Password; }
            // Compared first so that writing the current value does not reassign the password and
            // raise PasswordChanged again.
            set { if (passwordBox.Password != value) passwordBox.Password = value; }
        }
        public ServiceModuleUserControl()
        {
            InitializeComponent();
            this.Loaded += ServiceModuleUserControl_Loaded;
            this.Unloaded += ServiceModuleUserControl_Unloaded;
        }

        private void ServiceModuleUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this._deviceCenterViewModel = DataContext as DeviceCenterViewModel;
            if (this._deviceCenterViewModel != null)
                this._deviceCenterViewModel.LoadPasswordBoxView(this);
            // Attached here and removed in Unloaded, so repeated load and unload cycles keep one
            // subscription.
            passwordBox.PasswordChanged += this.PasswordBox_PasswordChanged;
        }

        private void ServiceModuleUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            passwordBox.PasswordChanged -= this.PasswordBox_PasswordChanged;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _deviceCenterViewModel.PasswordChanged();
        }
    }
}
