/*
 * Code-behind for a user control whose constructor only loads the XAML-defined content; no code
 * behavior.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for RaceLiveDragRacingUserControl.xaml
    /// </summary>
    public partial class RaceLiveDragRacingUserControl : UserControl
    {
        public RaceLiveDragRacingUserControl()
        {
            InitializeComponent();
        }
    }
}
