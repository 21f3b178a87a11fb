/*
 * Builds the analysis control from its XAML; the code-behind keeps no state and handles no events.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for AnalysisUserControl.xaml
    /// </summary>
    public partial class AnalysisUserControl : UserControl
    {
        public AnalysisUserControl()
        {
            InitializeComponent();
        }

    }
}
