/*
 * Makes a scheduled race entry both draggable and a drop target, with both refused while its race
 * is running. Mouse and stylus moves drag this control's own ScheduleRaceEntryViewModel. The
 * stylus does so only after moving the system drag distance from the point saved by OnStylusDown.
 * A drop passes either another race entry or an unseeded driver to the view model of the entry
 * under the drop.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for ScheduleRaceEntryUserControl.xaml
    /// </summary>
    public partial class ScheduleRaceEntryUserControl : System.Windows.Controls.UserControl
    {
        private Point? _downStylusPoint;

        public ScheduleRaceEntryUserControl()
        {
            InitializeComponent();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ScheduleRaceEntryViewModel viewModel = this.DataContext as ScheduleRaceEntryViewModel;
                if (viewModel == null) { return; }
                if (viewModel.IsRaceRunning) { return; }
                // The whole DataContext is the payload, which a receiving OnDrop reads back as a
                // ScheduleRaceEntryViewModel.
                DragDrop.DoDragDrop(this, this.DataContext, DragDropEffects.Move);
            }
        }

        protected override void OnStylusDown(StylusDownEventArgs e)
        {
            // Saved without calling the base method; OnStylusMove measures drag distance from it.
            _downStylusPoint = e.GetPosition(this);
        }

        protected override void OnStylusMove(StylusEventArgs e)
        {
            base.OnStylusMove(e);

            if (!_downStylusPoint.HasValue)
                return;

            // For example, with a horizontal minimum of 4, moving 4 units sideways is enough,
            // since the test uses greater-or-equal.
            if (Math.Abs(e.GetPosition(this).X - _downStylusPoint.Value.X) >= System.Windows.SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(e.GetPosition(this).Y - _downStylusPoint.Value.Y) >= System.Windows.SystemParameters.MinimumVerticalDragDistance)
            {
                ScheduleRaceEntryViewModel viewModel = this.DataContext as ScheduleRaceEntryViewModel;
                if (viewModel == null) { return; }
                if (viewModel.IsRaceRunning) { return; }
                DragDrop.DoDragDrop(this, this.DataContext, DragDropEffects.Move);
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            // Marked handled first, so ignored drops still stop here.
            e.Handled = true;
            ScheduleRaceEntryViewModel viewModel = this.DataContext as ScheduleRaceEntryViewModel;
            if (viewModel == null) { return; }
            // A running race refuses drops as well as drags.
            if (viewModel.IsRaceRunning) { return; }
            var outViewModel = (ScheduleRaceEntryViewModel)e.Data.GetData(typeof(ScheduleRaceEntryViewModel));
            if (outViewModel != null)
            {
                viewModel.DragRaceEntryOverRaceEntry(outViewModel);
            }
            // Checked even when an entry payload was already handled, so each payload type present
            // is applied.
            var driverViewModel = (ScheduleDriverViewModel)e.Data.GetData(typeof(ScheduleDriverViewModel));
            if (driverViewModel != null)
            {
                viewModel.DragUnseededDriverOverRaceEntry(driverViewModel);
            }
        }

    }
}
