/*
 * Code-behind that only loads this user control's XAML layout and adds no behaviour.
 */
using System.Windows.Controls;

namespace TorteRex.RaceVision.View.UserControls
{
    public partial class RaceLiveRacingDataGridUserControl : UserControl
    {
        public RaceLiveRacingDataGridUserControl()
        {
            InitializeComponent();
        }
    }
}
