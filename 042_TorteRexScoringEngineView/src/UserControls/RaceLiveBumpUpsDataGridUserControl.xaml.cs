/*
 * Code-behind for a user control that only loads its XAML-defined content in the constructor.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for RaceLiveBumpUpsDataGridUserControl.xaml
    /// </summary>
    public partial class RaceLiveBumpUpsDataGridUserControl : UserControl
    {
        public RaceLiveBumpUpsDataGridUserControl()
        {
            InitializeComponent();
        }
    }
}
