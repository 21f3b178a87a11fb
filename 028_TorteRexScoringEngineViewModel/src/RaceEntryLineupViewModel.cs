/*
 * Represents one race entry in the running-order lineup, reading identity and colors through to
 * the live entry view model while keeping its own copies of laps and elapsed time. Those copies
 * start from the live entry's sort values and can be rewound to the last lap before a given
 * timestamp. Dragging and dropping are allowed only while the race runs. The move-to-back command
 * hands this entry to the race view model, and the charged-yellow command records an adjustment on
 * the live entry and may disqualify it.
 */
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class RaceEntryLineupViewModel : ViewModelBase
    {
        private RaceViewModel _raceViewModel;
        private RaceEntryLiveViewModel _raceEntryLiveViewModel;
        /// <summary>
        /// Local copy, changed only through the Laps property or the rewind method, and not bound
        /// to later laps on the live entry.
        /// </summary>
        private long _laps;
        private decimal _elapsedTime;

        private CommandStub _moveToBackCommand;
        private CommandStub _addChargedYellowCommand;
        public RaceViewModel RaceViewModel => _raceViewModel;
        public bool IsBroken => _raceEntryLiveViewModel.IsBroken;
        public string Number => _raceEntryLiveViewModel.Number;
        public string PrimaryColor => _raceEntryLiveViewModel.PrimaryColor;
        public string SecondaryColor => _raceEntryLiveViewModel.SecondaryColor;
        public string DriverName => _raceEntryLiveViewModel.DriverName;

        public long Laps
        {
            get => _laps;
            set
            {
                if (_laps != value)
                {
                    _laps = value;
                    NotifyPropertyChanged("Laps");
                }
            }
        }

        public decimal ElapsedTime
        {
            get => _elapsedTime;
            set
            {
                if (_elapsedTime != value)
                {
                    _elapsedTime = value;
                    NotifyPropertyChanged("ElapsedTime");
                }
            }
        }

        /// <summary>
        /// Same rule as AllowDrop: lineup entries can be dragged only while the race is running.
        /// </summary>
        public bool AllowDrag
        {
            get
            {
                if (!_raceViewModel.IsRaceRunning)
                {
                    return false;
                }
                return true;
            }
        }

        public bool AllowDrop
        {
            get
            {
                if (!_raceViewModel.IsRaceRunning)
                {
                    return false;
                }
                return true;
            }
        }

        public RaceEntryLineupViewModel(RaceViewModel raceViewModel, RaceEntryLiveViewModel raceEntryLiveViewModel)
        {
            _raceViewModel = raceViewModel;
            _raceEntryLiveViewModel = raceEntryLiveViewModel;
            _laps = raceEntryLiveViewModel.SortLaps;
            _elapsedTime = raceEntryLiveViewModel.SortCompletedTime;
        }

        public void UpdateLapsToBeBeforeMicrosecondsUTC(long microsecondsUTC)
        {
            // Picks the latest lap strictly before the timestamp. For example, with laps at 100,
            // 200 and 300, a time of 250 yields the lap at 200, and a time of 200 yields the lap
            // at 100.
            RaceLapLiveViewModel lastRaceLap = _raceEntryLiveViewModel.RaceLapLiveViewModels.OrderByDescending(x => x.MicrosecondsUTC).Where(x => x.MicrosecondsUTC < microsecondsUTC).FirstOrDefault();
            // With no earlier lap, Laps and ElapsedTime are reset to zero.
            if (lastRaceLap != null)
            {
                Laps = lastRaceLap.LapNumber;
                ElapsedTime = lastRaceLap.ElapsedTimeSeconds;
            }
            else
            {
                Laps = 0;
                ElapsedTime = 0;
            }
        }

        public ICommand MoveToBackCommand
        {
            get
            {
                // Created on first read and reused afterwards, so the handler is attached only
                // once.
                if (_moveToBackCommand == null)
                {
                    _moveToBackCommand = new CommandStub();
                    _moveToBackCommand.OnExecuting += moveToBackCommand_OnExecuting;
                }
                return _moveToBackCommand;
            }
        }

        void moveToBackCommand_OnExecuting(object parameter)
        {
            // The race view model does the reordering; this entry only passes itself.
            _raceViewModel.MoveRaceEntryLineupViewModelToBack(this);
        }

        public ICommand AddChargedYellowCommand
        {
            get
            {
                if (_addChargedYellowCommand == null)
                {
                    _addChargedYellowCommand = new CommandStub();
                    _addChargedYellowCommand.OnExecuting += addChargedYellowCommand_OnExecuting;
                }
                return _addChargedYellowCommand;
            }
        }

        void addChargedYellowCommand_OnExecuting(object parameter)
        {
            // Adds one to the charged flag counter as an add adjustment, with null and an empty
            // string for the remaining arguments.
            _raceEntryLiveViewModel.AddRaceAdjustment(AdjustmentType.add, AdjustmentFieldType.ChargedFlagCounter, 1, null, string.Empty);
            // Sums LongNumber over every charged-flag adjustment, including the one just added.
            // For example, with two earlier entries of 1 the total becomes 3 and the entry is
            // disqualified.
            if (_raceEntryLiveViewModel.RaceAdjustmentViewModels.Where(x => x.AdjustmentFieldType == AdjustmentFieldType.ChargedFlagCounter).Sum(x => x.LongNumber) >= 3)
            {
                // Only ever set to true here; a total below 3 leaves the existing flag untouched.
                _raceEntryLiveViewModel.IsDisqualified = true;
            }
        }
    }
}
