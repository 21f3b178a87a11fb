/*
 * Builds the LapRF control from its XAML and passes each hyperlink click's absolute URI to
 * BrowserHelper.NavigateWithDefaultBrowser.
 */
using TorteRex.ScoringEngine.View.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderImmersionRCLapRFUserControl.xaml
    /// </summary>
    public partial class DecoderImmersionRCLapRFUserControl : UserControl
    {
        public DecoderImmersionRCLapRFUserControl()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
            // Marking the routed event handled keeps handlers further along the route from acting
            // on the same click.
            e.Handled = true;
        }
    }
}
