/*
 * Builds the Delta5 control from its XAML; the code-behind adds no state or event handling.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderDelta5UserControl.xaml
    /// </summary>
    public partial class DecoderDelta5UserControl : UserControl
    {
        public DecoderDelta5UserControl()
        {
            InitializeComponent();
        }

    }
}
