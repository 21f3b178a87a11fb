/*
 * Builds the decoder configuration control from its XAML and passes each hyperlink click's
 * absolute URI to ScoringEngineGlobal.OnOpenBrowser.
 */
using TorteRex.ScoringEngine.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderConfigurationUserControl.xaml
    /// </summary>
    public partial class DecoderConfigurationUserControl : UserControl
    {
        public DecoderConfigurationUserControl()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ScoringEngineGlobal.OnOpenBrowser(e.Uri.AbsoluteUri);
            // Marking the routed event handled keeps handlers further along the route from acting
            // on the same click.
            e.Handled = true;
        }
    }
}
