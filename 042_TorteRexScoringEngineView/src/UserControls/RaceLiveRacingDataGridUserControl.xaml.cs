/*
 * Accepts drops on the rows of a live race DataGrid and attaches each dragged item to the race
 * entry shown in the row it lands on. Rows are hooked as the grid creates them. The drop handler
 * then passes an unknown decoder passing record or a race timeline record to that row's
 * RaceEntryLiveViewModel.
 */
using TorteRex.ScoringEngine.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for RaceLiveRacingDataGridUserControl.xaml
    /// </summary>
    public partial class RaceLiveRacingDataGridUserControl : UserControl
    {
        public RaceLiveRacingDataGridUserControl()
        {
            InitializeComponent();
        }

        private void DataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            // Each row gets its own Drop handler, so the handler's sender is the row that received
            // the drop.
            e.Row.Drop += DataGrid_Drop;
        }

        private void DataGrid_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;

            // A direct cast rather than "as": a row DataContext of another type throws instead of
            // yielding null.
            var sourceViewModel = (RaceEntryLiveViewModel)(sender as DataGridRow).DataContext;
            if (sourceViewModel != null)
            {
                // The two payload types are checked independently, so a data object carrying both
                // would apply both drops.
                var outUnknownDecoderPassingRecordViewModel = (UnknownDecoderPassingRecordViewModel)e.Data.GetData(typeof(UnknownDecoderPassingRecordViewModel));
                if (outUnknownDecoderPassingRecordViewModel != null)
                {
                    sourceViewModel.DragDropRaceLiveTransponderSlotViewModel(outUnknownDecoderPassingRecordViewModel);
                }

                var raceTimelineRecordLiveViewModel = (RaceTimelineRecordLiveViewModel)e.Data.GetData(typeof(RaceTimelineRecordLiveViewModel));
                if (raceTimelineRecordLiveViewModel != null)
                {
                    sourceViewModel.DragDropRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);
                }
            }
        }
    }
}
