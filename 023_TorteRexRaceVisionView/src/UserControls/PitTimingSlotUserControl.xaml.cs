/*
 * Code-behind that only loads this user control's XAML layout and adds no logic.
 */
using System.Windows.Controls;

namespace TorteRex.RaceVision.View.UserControls
{
    public partial class PitTimingSlotUserControl : UserControl
    {
        public PitTimingSlotUserControl()
        {
            InitializeComponent();
        }
    }
}
