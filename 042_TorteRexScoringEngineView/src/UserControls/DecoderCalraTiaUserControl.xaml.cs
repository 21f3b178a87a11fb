/*
 * Builds the control from its XAML and sends each hyperlink click in it to
 * BrowserHelper.NavigateWithDefaultBrowser with the link's absolute URI.
 */
using TorteRex.ScoringEngine.View.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderCalraTiaUserControl.xaml
    /// </summary>
    public partial class DecoderCalraTiaUserControl : UserControl
    {
        public DecoderCalraTiaUserControl()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
            // Marking the event handled stops it routing further, so no other handler acts on the
            // same click.
            e.Handled = true;
        }
    }
}
