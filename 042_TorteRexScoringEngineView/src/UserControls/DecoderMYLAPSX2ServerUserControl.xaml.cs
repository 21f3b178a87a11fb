/*
 * Connects the server settings control to its view model for the password entry, which has no
 * bindable Password property. When loaded, the control registers itself with the DataContext view
 * model through LoadPasswordBoxView as an IPasswordBoxView. After that, each PasswordChanged
 * reaches the view model's PasswordChanged(). Unloaded removes the subscription that Loaded added.
 */
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderMYLAPSX2ServerUserControl.xaml
    /// </summary>
    public partial class DecoderMYLAPSX2ServerUserControl : UserControl, IPasswordBoxView
    {
        DecoderMYLAPSX2ServerViewModel _decoderMYLAPSX2ServerViewModel;

        public DecoderMYLAPSX2ServerUserControl()
        {
            InitializeComponent();

            Loaded += DecoderMYLAPSX2ServerUserControl_Loaded;
            Unloaded += DecoderMYLAPSX2ServerUserControl_Unloaded;
        }

        public string Password
        {
            get { return passwordBox.Password; }
            // Skips the write when the value is unchanged, so the view model setting the same
            // password raises no PasswordChanged that would echo back into it.
            set
            {
                if (passwordBox.Password != value)
                    passwordBox.Password = value;
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            ScoringEngineGlobal.OnOpenBrowser(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
        private void DecoderMYLAPSX2ServerUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Returns before registering or subscribing when there is no DataContext, leaving the
            // password box unconnected.
            if (DataContext == null) return;

            _decoderMYLAPSX2ServerViewModel = DataContext as DecoderMYLAPSX2ServerViewModel;

            _decoderMYLAPSX2ServerViewModel.LoadPasswordBoxView(this);

            // Attached only after LoadPasswordBoxView, so a password the view model writes during
            // registration is not reported back as an edit.
            passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
        }

        private void DecoderMYLAPSX2ServerUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Loaded adds this handler again on every reload, so removing it here keeps each edit
            // forwarded once.
            passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _decoderMYLAPSX2ServerViewModel.PasswordChanged();
        }
    }
}
