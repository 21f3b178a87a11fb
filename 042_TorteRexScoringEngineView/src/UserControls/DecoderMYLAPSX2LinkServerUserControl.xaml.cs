/*
 * Links the link server settings control to its view model for the password, which a PasswordBox
 * does not expose as a bindable property. On Loaded it takes the DataContext as the view model and
 * hands itself over through LoadPasswordBoxView as an IPasswordBoxView. It then forwards every
 * PasswordChanged to the view model, and Unloaded detaches that handler.
 */
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderMYLAPSX2LinkServerUserControl.xaml
    /// </summary>
    public partial class DecoderMYLAPSX2LinkServerUserControl : UserControl, IPasswordBoxView
    {
        DecoderMYLAPSX2LinkServerViewModel _decoderMYLAPSX2LinkServerViewModel;

        public DecoderMYLAPSX2LinkServerUserControl()
        {
            InitializeComponent();

            Loaded += DecoderMYLAPSX2ServerUserControl_Loaded;
            Unloaded += DecoderMYLAPSX2ServerUserControl_Unloaded;
        }

        public string Password
        {
            get { return passwordBox.Password; }
            // Writes only when the value differs, so assigning the password the box already holds
            // raises no PasswordChanged that would call back into the view model.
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
            // Without a DataContext nothing is registered or subscribed, so typing in the box
            // reaches no view model.
            if (DataContext == null) return;

            _decoderMYLAPSX2LinkServerViewModel = DataContext as DecoderMYLAPSX2LinkServerViewModel;

            _decoderMYLAPSX2LinkServerViewModel.LoadPasswordBoxView(this);

            // Subscribed after LoadPasswordBoxView, so any password written into the box during
            // that call does not return as a change notification.
            passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
        }

        private void DecoderMYLAPSX2ServerUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Pairs with the subscription in Loaded; since Loaded runs again on each reload,
            // removing it here stops one edit from being forwarded twice.
            passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _decoderMYLAPSX2LinkServerViewModel.PasswordChanged();
        }
    }
}
