/*
 * Lets a scheduled race accept drops of race entries or unseeded drivers, appending either one to
 * the end of its race entry list.
 */
using System.Windows;
using System.Windows.Controls;
using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for ScheduleRaceUserControl.xaml
    /// </summary>
    public partial class ScheduleRaceUserControl : System.Windows.Controls.UserControl
    {
        public ScheduleRaceUserControl()
        {
            InitializeComponent();
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            e.Handled = true;
            // A direct cast: a DataContext of another type throws, while a null one reaches the
            // check below and ends the drop.
            ScheduleRaceViewModel viewModel = (ScheduleRaceViewModel)this.DataContext;
            if (viewModel == null) { return; }
            var outViewModel = (ScheduleRaceEntryViewModel)e.Data.GetData(typeof(ScheduleRaceEntryViewModel));
            if (outViewModel != null)
            {
                viewModel.AddRaceEntryAtEndOfRaceEntryList(outViewModel);
            }
            // Checked whether or not an entry was added, so each payload type present is appended.
            var driverViewModel = (ScheduleDriverViewModel)e.Data.GetData(typeof(ScheduleDriverViewModel));
            if (driverViewModel != null)
            {
                viewModel.AddScheduleDriverAtEndOfRaceEntryList(driverViewModel);
            }
        }

    }
}
