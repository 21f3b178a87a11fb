/*
 * Code-behind for a user control; the constructor only loads its XAML-defined content and nothing
 * else is added.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for RaceLiveLadderMainBumpUpsDataGridUserControl.xaml
    /// </summary>
    public partial class RaceLiveLadderMainBumpUpsDataGridUserControl : UserControl
    {
        public RaceLiveLadderMainBumpUpsDataGridUserControl()
        {
            InitializeComponent();
        }
    }
}
