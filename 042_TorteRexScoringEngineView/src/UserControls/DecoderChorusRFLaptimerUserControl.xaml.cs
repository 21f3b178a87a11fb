/*
 * Builds the Chorus RF laptimer control from its XAML, with no state or event handling in the
 * code-behind.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderChorusRFLaptimerUserControl.xaml
    /// </summary>
    public partial class DecoderChorusRFLaptimerUserControl : UserControl
    {
        public DecoderChorusRFLaptimerUserControl()
        {
            InitializeComponent();
        }
    }
}
