/*
 * Lets races be reordered by drag and drop: a left-button press on the side grip, or a stylus that
 * moves far enough after touching down, starts a move drag. The drag carries the control's
 * DataContext, a ScheduleRaceViewModel. When a race is dropped onto this control, its own race
 * view model receives the dropped race through AddRaceWithinRaceList.
 */
using TorteRex.ScoringEngine.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for ScheduleReorderRaceUserControl.xaml
    /// </summary>
    public partial class ScheduleReorderRaceUserControl : UserControl
    {
        /// <summary>
        /// Set on stylus down; while it is still null, stylus moves start no drag.
        /// </summary>
        private Point? _downStylusPoint;

        public ScheduleReorderRaceUserControl()
        {
            InitializeComponent();
        }

        private void SideGrip_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragDrop.DoDragDrop(this, this.DataContext, DragDropEffects.Move);
        }

        protected override void OnStylusDown(StylusDownEventArgs e)
        {
            _downStylusPoint = e.GetPosition(this);
        }

        protected override void OnStylusMove(StylusEventArgs e)
        {
            base.OnStylusMove(e);

            if (!_downStylusPoint.HasValue) return;

            // A drag starts once either axis reaches its system minimum; for example, with a
            // horizontal minimum of 4, moving 5 pixels right starts it with no vertical motion.
            if (Math.Abs(e.GetPosition(this).X - _downStylusPoint.Value.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(e.GetPosition(this).Y - _downStylusPoint.Value.Y) >= SystemParameters.MinimumVerticalDragDistance)
                DragDrop.DoDragDrop(this, DataContext, DragDropEffects.Move);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            // Marked handled so the drop does not also bubble to ancestor elements.
            e.Handled = true;

            var sender = (ScheduleRaceViewModel)DataContext;
            if (sender == null) return;
            // GetData gives null when the payload is not in the ScheduleRaceViewModel format, so
            // other drags are ignored.
            ScheduleRaceViewModel droppedRace = (ScheduleRaceViewModel)e.Data.GetData(typeof(ScheduleRaceViewModel));
            if (droppedRace != null)
                sender.AddRaceWithinRaceList(droppedRace);

        }
    }
}
