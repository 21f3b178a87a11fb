/*
 * Shows a live race timeline grid whose records can be dragged onto one another with the mouse or
 * a stylus. Constructing the control turns on the grid's auto-scroll-to-end behaviour. Moves drag
 * the RaceTimelineRecordLiveViewModel under the pointer when it allows dragging. A drop on a row
 * that allows dropping hands the dragged record to that target's Drop method. The stylus path
 * needs OnStylusDown to have stored a start point.
 */
using TorteRex.ScoringEngine.View.DependencyProperties;
using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for RaceTimelineUserControl.xaml
    /// </summary>
    public partial class RaceTimelineUserControl : System.Windows.Controls.UserControl
    {
        private Point? _downStylusPoint;

        public RaceTimelineUserControl()
        {
            InitializeComponent();
            // Calls the property-changed callback directly with old value false and new value
            // true, as if AutoScrollToEnd had just been set on the grid, without setting the
            // property itself.
            DataGridExtensions.OnAutoScrollToEndChange(_filteredRaceTimelineRecordLiveViewModelsDataGrid, new DependencyPropertyChangedEventArgs(DataGridExtensions.AutoScrollToEndProperty, false, true));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Mouse drags start on any left-button move, without the distance threshold the
                // stylus path applies.
                var rightTabItem = UIHelper.TryFindFromPoint<DataGridRow>(e.Source as UIElement, e.GetPosition(this));
                if (rightTabItem == null) { return; }
                var course = rightTabItem.DataContext as RaceTimelineRecordLiveViewModel;
                if (course == null) { return; }
                if (!course.AllowDrag) { return; }
                DragDrop.DoDragDrop(this, course, DragDropEffects.Move);
            }
        }

        protected override void OnStylusDown(StylusDownEventArgs e)
        {
            // Stored without calling the base method and never cleared, so later moves keep
            // measuring from this point.
            _downStylusPoint = e.GetPosition(this);
        }

        protected override void OnStylusMove(StylusEventArgs e)
        {
            base.OnStylusMove(e);

            if (!_downStylusPoint.HasValue)
                return;

            // Either axis reaching its system minimum drag distance starts the drag; with a
            // vertical minimum of 4, a 0 by 6 move passes.
            if (Math.Abs(e.GetPosition(this).X - _downStylusPoint.Value.X) >=
                System.Windows.SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(e.GetPosition(this).Y - _downStylusPoint.Value.Y) >=
                System.Windows.SystemParameters.MinimumVerticalDragDistance)
            {
                var rightTabItem = UIHelper.TryFindFromPoint<DataGridRow>(e.Source as UIElement, e.GetPosition(this));
                if (rightTabItem == null) { return; }
                var course = rightTabItem.DataContext as RaceTimelineRecordLiveViewModel;
                if (course == null) { return; }
                if (!course.AllowDrag) { return; }
                DragDrop.DoDragDrop(this, course, DragDropEffects.Move);
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            e.Handled = true;
            // A drop that lands outside any row does nothing.
            var sourceDataGridRow = UIHelper.TryFindFromPoint<DataGridRow>(e.Source as UIElement, e.GetPosition(this));
            if (sourceDataGridRow == null) { return; }
            RaceTimelineRecordLiveViewModel targetValue = sourceDataGridRow.DataContext as RaceTimelineRecordLiveViewModel;
            if (targetValue == null) { return; }
            // The target is validated before the payload is read, so a refused drop never touches
            // the data object.
            if (!targetValue.AllowDrop) { return; }
            RaceTimelineRecordLiveViewModel draggedValue = (RaceTimelineRecordLiveViewModel)e.Data.GetData(typeof(RaceTimelineRecordLiveViewModel));
            if (draggedValue != null)
            {
                // The target record decides the effect; payloads of any other type reach no view
                // model.
                targetValue.Drop(draggedValue);
            }
        }


    }
}
