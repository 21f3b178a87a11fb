/*
 * Handles drag-and-drop reordering for race rows whose sender is a Grid with a
 * ScheduleRaceViewModel as its DataContext. A mouse move with the left button held, or a stylus
 * move while in range, starts a move drag carrying that row's DataContext. Dropping onto a row
 * passes the dragged race to that row's AddRaceWithinRaceList.
 */
using TorteRex.ScoringEngine.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for ScheduleReorderUserControl.xaml
    /// </summary>
    public partial class ScheduleReorderUserControl : UserControl
    {
        public ScheduleReorderUserControl()
        {
            InitializeComponent();
        }

        private void RaceReorder_MouseMove(object sender, MouseEventArgs e)
        {
            Grid grdThis = sender as Grid;
            if (grdThis != null && e.LeftButton == MouseButtonState.Pressed)
                DragDrop.DoDragDrop(grdThis, grdThis.DataContext, DragDropEffects.Move);
        }

        /// <summary>
        /// Code behind code for reordering races via drag and drop using stylus.
        /// </summary>
        private void RaceReorder_StylusMove(object sender, StylusEventArgs e)
        {
            Grid grdThis = sender as Grid;
            // No minimum drag distance is checked here, so any stylus move while in range starts a
            // drag.
            if (grdThis != null && e.StylusDevice.InRange)
                DragDrop.DoDragDrop(grdThis, grdThis.DataContext, DragDropEffects.Move);
        }

        private void RaceReorder_Drop(object sender, DragEventArgs e)
        {
            FrameworkElement target = sender as Grid;
            var targetRace = (ScheduleRaceViewModel)target.DataContext;
            if (target != null)
            {
                // Null unless the payload holds a ScheduleRaceViewModel, in which case nothing is
                // added.
                ScheduleRaceViewModel droppedRace = (ScheduleRaceViewModel)e.Data.GetData(typeof(ScheduleRaceViewModel));
                if (droppedRace != null)
                    targetRace.AddRaceWithinRaceList(droppedRace);
            }
        }
    }
}
