using System.Windows;
using System.Windows.Controls;

using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View
{
    /// <summary> This is a Race View. It defines Races. </summary> <remarks> Creates a new instance of Race View </remarks>
    public partial class RaceView : Page, IScoringEngineView, IScoringEnginePersistentView
    {
        /// <summary>
        /// Exposes the view model so other code can reach live race state without going through the
        /// page's DataContext.
        /// </summary>
        public RaceViewModel RaceViewModel => _raceViewModel;

        /// <summary> This is the private variable object to the underlying Race View Model </summary>
        private readonly RaceViewModel _raceViewModel;

        /// <summary> Creates a new instance of Race View </summary>  
        public RaceView()
        {
            InitializeComponent();

            // Creates Race View Model and Sets Race View's Data COntext to this View Model
            _raceViewModel = new RaceViewModel();
            DataContext = _raceViewModel;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            // The global flag is set before the view model runs its navigation, so code it calls
            // already sees the race view as active.
            ScoringEngineGlobal.IsOnRaceView = true;
            _raceViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _raceViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _raceViewModel.NavigateAway();
            // The flag is cleared only after the view model has finished leaving, so the race view
            // still counts as active during that work.
            ScoringEngineGlobal.IsOnRaceView = false;
        }

        public void Close()
        {
            _raceViewModel.Close();
        }

        /// <summary>
        /// A handler is added each time a row is loaded, so a reused row can end up with several
        /// Drop handlers.
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // register for the row's drop event
            e.Row.Drop += new DragEventHandler(DataGrid_Drop);
        }

        /// <summary>
        /// Assigns an unknown transponder passing dropped on a row to that row's race entry.
        /// </summary>
        private void DataGrid_Drop(object sender, DragEventArgs e)
        {
            // Stop the propagation of the event and prevent other events from seeing it
            e.Handled = true;

            // Retrieve the Driver View Model associated with the Data grid Row
            RaceEntryLiveViewModel dropTargetDriverViewModel = (RaceEntryLiveViewModel)((FrameworkElement)(sender as DataGridRow)).DataContext;
            // A row whose context is not a race entry is ignored.
            if (dropTargetDriverViewModel is not null)
            {
                // Retrieve the dropped Passing Record View Model associated with the Dropped Passing Record Row Item
                UnknownDecoderPassingRecordViewModel dragDropUnknownDecoderPassingRecordViewModel = e.Data.GetData(typeof(UnknownDecoderPassingRecordViewModel)) as UnknownDecoderPassingRecordViewModel;
                // Drops carrying anything other than an unknown passing record are ignored.
                if (dragDropUnknownDecoderPassingRecordViewModel is not null)
                    dropTargetDriverViewModel.DragDropRaceLiveTransponderSlotViewModel(dragDropUnknownDecoderPassingRecordViewModel);
            }
        }
    }
}
