/*
 * Lets the user reorder race lineup entries by dragging DataGrid rows with the mouse or a stylus.
 * Both move handlers find the row under the pointer and take its RaceEntryLineupViewModel. They
 * start a move drag only when that entry allows dragging. A drop onto another row asks the dragged
 * entry's race to place it above the target. A drop on the grid outside any row sends the entry to
 * the back of the race bound to that grid. Stylus dragging depends on OnStylusDown having stored a
 * start point first.
 */
using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for RaceLineupUserControl.xaml
    /// </summary>
    public partial class RaceLineupUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Where the stylus touched down, relative to this control; null until the first stylus
        /// down and never cleared afterwards.
        /// </summary>
        private Point? _downStylusPoint;

        public RaceLineupUserControl()
        {
            InitializeComponent();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Any move with the left button held starts a drag attempt, with no distance
                // threshold, unlike the stylus path.
                var rightTabItem = UIHelper.TryFindFromPoint<DataGridRow>(e.Source as UIElement, e.GetPosition(this));
                if (rightTabItem == null) { return; }
                var course = rightTabItem.DataContext as RaceEntryLineupViewModel;
                if (course == null) { return; }
                if (!course.AllowDrag) { return; }
                // DoDragDrop blocks until the drop completes; the view model itself is the
                // payload, which OnDrop reads back by its type.
                DragDrop.DoDragDrop(this, course, DragDropEffects.Move);
            }
        }

        protected override void OnStylusDown(StylusDownEventArgs e)
        {
            // Does not call the base method; the point only serves the drag-distance test in
            // OnStylusMove.
            _downStylusPoint = e.GetPosition(this);
        }

        protected override void OnStylusMove(StylusEventArgs e)
        {
            base.OnStylusMove(e);

            if (!_downStylusPoint.HasValue)
                return;

            // A drag starts once the stylus has moved at least the system minimum drag distance on
            // either axis. For example, with a minimum of 4, a move of 5 horizontally and 1
            // vertically passes on the horizontal test alone.
            if (Math.Abs(e.GetPosition(this).X - _downStylusPoint.Value.X) >=
                System.Windows.SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(e.GetPosition(this).Y - _downStylusPoint.Value.Y) >=
                System.Windows.SystemParameters.MinimumVerticalDragDistance)
            {
                var rightTabItem = UIHelper.TryFindFromPoint<DataGridRow>(e.Source as UIElement, e.GetPosition(this));
                if (rightTabItem == null) { return; }
                var course = rightTabItem.DataContext as RaceEntryLineupViewModel;
                if (course == null) { return; }
                if (!course.AllowDrag) { return; }
                DragDrop.DoDragDrop(this, course, DragDropEffects.Move);
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            // Marked handled before any checks, so the drop stops here even when it is then
            // ignored.
            e.Handled = true;
            // GetData returns null when the data object holds no RaceEntryLineupViewModel, so
            // drags carrying other payloads end here.
            var draggedValue = (RaceEntryLineupViewModel)e.Data.GetData(typeof(RaceEntryLineupViewModel));
            if (draggedValue == null) { return; }

            var sourceDataGridRow = UIHelper.TryFindFromPoint<DataGridRow>(e.Source as UIElement, e.GetPosition(this));
            if (sourceDataGridRow != null)
            {
                var targetValue = sourceDataGridRow.DataContext as RaceEntryLineupViewModel;
                if (targetValue == null) { return; }
                if (!targetValue.AllowDrop) { return; }
                // The move is carried out by the race that owns the dragged entry, not by the
                // target row's race.
                draggedValue.RaceViewModel.MoveSourceRaceEntryLineupViewModelAboveTargetRaceEntryLineupViewModel(draggedValue, targetValue);
            }
            else
            {
                // No row under the pointer: the enclosing DataGrid's race appends the entry at its
                // end, with no AllowDrop check.
                var dg = UIHelper.TryFindFromPoint<DataGrid>(e.Source as UIElement, e.GetPosition(this));
                if (dg != null)
                {
                    var raceViewModel = dg.DataContext as RaceViewModel;
                    if (raceViewModel != null)
                    {
                        raceViewModel.MoveRaceEntryLineupViewModelToBack(draggedValue);
                    }
                }
            }
        }
    }
}
