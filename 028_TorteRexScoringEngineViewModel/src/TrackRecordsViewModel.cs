/*
 * Holds the filter settings for four track record reports and starts one of them through the
 * global report view model when its command runs: race entry records, split records, lap counts
 * and drag race records. Load fills the race class list with an "(All)" placeholder followed by
 * the active classes. If a track is selected, Load then resets every filter group to its defaults,
 * with each date range running from the track's last layout change to 23:59 today. The command
 * handlers read the backing fields directly, turn the placeholder class into null and pass the
 * selected track's LID, so a track must be selected whenever a report command runs.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// The TrackViewModel passed in supplies the layout-change date in Load and the track LID in
    /// every report command.
    /// </summary>
    public class TrackRecordsViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Set once in the constructor and never reassigned. Its SelectedTrack is looked up at each
        /// use, so selecting a different track changes which track later reports target without
        /// rebuilding this object.
        /// </summary>
        private TrackViewModel _trackViewModel;
        /// <summary>
        /// Replaced with a new collection on each Load. Item 0 is always the "(All)" placeholder,
        /// and the same instance is used as the default selection for three of the report groups.
        /// </summary>
        private ObservableCollection<RaceClass> _raceClasses;

        /// <summary>
        /// Filters for the race entry record report. The six flags below choose which kinds of
        /// rounds are included.
        /// </summary>
        private int _raceEntryRecordTopCount;
        private TopRaceEntryTimesSortType _raceEntryRecordTopRaceEntryTimesSortType;
        private RaceClass _raceEntryRecordSelectedRaceClass;
        private DateTime _raceEntryRecordBeginDate;
        private DateTime _raceEntryRecordEndDate;
        private RecordFilterType _raceEntryRecordRecordFilterType;
        private bool _raceEntryRecordIsPracticeRoundsIncluded;
        private bool _raceEntryRecordIsSeedingRoundsIncluded;
        private bool _raceEntryRecordIsQualifyingRoundsIncluded;
        private bool _raceEntryRecordIsSuperPolesIncluded;
        private bool _raceEntryRecordIsLastChanceQualifiersIncluded;
        private bool _raceEntryRecordIsMainRoundsIncluded;

        /// <summary>
        /// Filters for the split record report. The sector and segment numbers pick the split, and
        /// Load starts both at 1.
        /// </summary>
        private int _raceSplitRecordTopCount;
        private TopSplitTimesSortType _raceSplitRecordTopSplitTimesSortType;
        private long _raceSplitRecordSectorNumber;
        private long _raceSplitRecordSegmentNumber;
        private RaceClass _raceSplitRecordSelectedRaceClass;
        private DateTime _raceSplitRecordBeginDate;
        private DateTime _raceSplitRecordEndDate;
        private RecordFilterType _raceSplitRecordRecordFilterType;

        /// <summary>
        /// The lap count report takes only a date range.
        /// </summary>
        private DateTime _lapCountBeginDate;
        private DateTime _lapCountEndDate;

        /// <summary>
        /// The drag race group has no filter type or round flags of its own. Its handler passes the
        /// default filter type and reuses the race entry group's round flags.
        /// </summary>
        private int _dragRaceRecordTopCount;
        private TopRaceEntryTimesSortType _dragRaceRecordTopRaceEntryTimesSortType;
        private RaceClass _dragRaceRecordSelectedRaceClass;
        private DateTime _dragRaceRecordBeginDate;
        private DateTime _dragRaceRecordEndDate;

        /// <summary>
        /// Each command is created on the first read of its property and cached here, so bindings
        /// always get the same instance.
        /// </summary>
        private CommandStub _viewRaceEntryRecordReportCommand;
        private CommandStub _viewRaceSplitRecordReportCommand;
        private CommandStub _viewLapCountReportCommand;
        private CommandStub _viewDragRaceRecordReportCommand;

        public ObservableCollection<RaceClass> RaceClasses
        {
            get { return _raceClasses; }
            // Load always assigns a freshly built collection, so every Load raises a change
            // notification even when the list of classes is the same.
            set
            {
                if (_raceClasses != value)
                {
                    _raceClasses = value;
                    NotifyPropertyChanged("RaceClasses");
                }
            }
        }

        public int RaceEntryRecordTopCount
        {
            get { return _raceEntryRecordTopCount; }
            set
            {
                // Like every setter in this class, this one raises PropertyChanged only when the
                // value actually differs. For example, assigning 10 while the count is already 10
                // raises no notification.
                if (_raceEntryRecordTopCount != value)
                {
                    _raceEntryRecordTopCount = value;
                    NotifyPropertyChanged("RaceEntryRecordTopCount");
                }
            }
        }

        public TopRaceEntryTimesSortType RaceEntryRecordTopRaceEntryTimesSortType
        {
            get { return _raceEntryRecordTopRaceEntryTimesSortType; }
            set
            {
                if (_raceEntryRecordTopRaceEntryTimesSortType != value)
                {
                    _raceEntryRecordTopRaceEntryTimesSortType = value;
                    NotifyPropertyChanged("RaceEntryRecordTopRaceEntryTimesSortType");
                }
            }
        }

        /// <summary>
        /// This may hold the "(All)" placeholder, whose LID is 0. The report handler turns that
        /// into null rather than passing the placeholder on.
        /// </summary>
        public RaceClass RaceEntryRecordSelectedRaceClass
        {
            get { return _raceEntryRecordSelectedRaceClass; }
            set
            {
                if (_raceEntryRecordSelectedRaceClass != value)
                {
                    _raceEntryRecordSelectedRaceClass = value;
                    NotifyPropertyChanged("RaceEntryRecordSelectedRaceClass");
                }
            }
        }

        /// <summary>
        /// Load sets this to the selected track's last layout change, so by default only records
        /// from the current layout are counted.
        /// </summary>
        public DateTime RaceEntryRecordBeginDate
        {
            get { return _raceEntryRecordBeginDate; }
            set
            {
                if (_raceEntryRecordBeginDate != value)
                {
                    _raceEntryRecordBeginDate = value;
                    NotifyPropertyChanged("RaceEntryRecordBeginDate");
                }
            }
        }

        /// <summary>
        /// Load defaults this to 23:59 today, so entries made earlier today fall inside the range.
        /// </summary>
        public DateTime RaceEntryRecordEndDate
        {
            get { return _raceEntryRecordEndDate; }
            set
            {
                if (_raceEntryRecordEndDate != value)
                {
                    _raceEntryRecordEndDate = value;
                    NotifyPropertyChanged("RaceEntryRecordEndDate");
                }
            }
        }

        /// <summary>
        /// Load sets this to the enum's zero value.
        /// </summary>
        public RecordFilterType RaceEntryRecordRecordFilterType
        {
            get { return _raceEntryRecordRecordFilterType; }
            set
            {
                if (_raceEntryRecordRecordFilterType != value)
                {
                    _raceEntryRecordRecordFilterType = value;
                    NotifyPropertyChanged("RaceEntryRecordRecordFilterType");
                }
            }
        }

        public bool RaceEntryRecordIsPracticeRoundsIncluded
        {
            get { return _raceEntryRecordIsPracticeRoundsIncluded; }
            set
            {
                if (_raceEntryRecordIsPracticeRoundsIncluded != value)
                {
                    _raceEntryRecordIsPracticeRoundsIncluded = value;
                    NotifyPropertyChanged("RaceEntryRecordIsPracticeRoundsIncluded");
                }
            }
        }

        public bool RaceEntryRecordIsSeedingRoundsIncluded
        {
            get { return _raceEntryRecordIsSeedingRoundsIncluded; }
            set
            {
                if (_raceEntryRecordIsSeedingRoundsIncluded != value)
                {
                    _raceEntryRecordIsSeedingRoundsIncluded = value;
                    NotifyPropertyChanged("RaceEntryRecordIsSeedingRoundsIncluded");
                }
            }
        }

        public bool RaceEntryRecordIsQualifyingRoundsIncluded
        {
            get { return _raceEntryRecordIsQualifyingRoundsIncluded; }
            set
            {
                if (_raceEntryRecordIsQualifyingRoundsIncluded != value)
                {
                    _raceEntryRecordIsQualifyingRoundsIncluded = value;
                    NotifyPropertyChanged("RaceEntryRecordIsQualifyingRoundsIncluded");
                }
            }
        }

        /// <summary>
        /// Load starts this flag from PlanTypeHelper, so super poles begin excluded when the helper
        /// reports them as not allowed.
        /// </summary>
        public bool RaceEntryRecordIsSuperPolesIncluded
        {
            get { return _raceEntryRecordIsSuperPolesIncluded; }
            set
            {
                if (_raceEntryRecordIsSuperPolesIncluded != value)
                {
                    _raceEntryRecordIsSuperPolesIncluded = value;
                    NotifyPropertyChanged("RaceEntryRecordIsSuperPolesIncluded");
                }
            }
        }

        /// <summary>
        /// Load starts this flag from PlanTypeHelper, in the same way as the super pole flag.
        /// </summary>
        public bool RaceEntryRecordIsLastChanceQualifiersIncluded
        {
            get { return _raceEntryRecordIsLastChanceQualifiersIncluded; }
            set
            {
                if (_raceEntryRecordIsLastChanceQualifiersIncluded != value)
                {
                    _raceEntryRecordIsLastChanceQualifiersIncluded = value;
                    NotifyPropertyChanged("RaceEntryRecordIsLastChanceQualifiersIncluded");
                }
            }
        }

        public bool RaceEntryRecordIsMainRoundsIncluded
        {
            get { return _raceEntryRecordIsMainRoundsIncluded; }
            set
            {
                if (_raceEntryRecordIsMainRoundsIncluded != value)
                {
                    _raceEntryRecordIsMainRoundsIncluded = value;
                    NotifyPropertyChanged("RaceEntryRecordIsMainRoundsIncluded");
                }
            }
        }

        public int RaceSplitRecordTopCount
        {
            get { return _raceSplitRecordTopCount; }
            set
            {
                if (_raceSplitRecordTopCount != value)
                {
                    _raceSplitRecordTopCount = value;
                    NotifyPropertyChanged("RaceSplitRecordTopCount");
                }
            }
        }

        public TopSplitTimesSortType RaceSplitRecordTopSplitTimesSortType
        {
            get { return _raceSplitRecordTopSplitTimesSortType; }
            set
            {
                if (_raceSplitRecordTopSplitTimesSortType != value)
                {
                    _raceSplitRecordTopSplitTimesSortType = value;
                    NotifyPropertyChanged("RaceSplitRecordTopSplitTimesSortType");
                }
            }
        }

        /// <summary>
        /// Stored as a long and passed unchanged to the split report. Load starts it at 1.
        /// </summary>
        public long RaceSplitRecordSectorNumber
        {
            get { return _raceSplitRecordSectorNumber; }
            set
            {
                if (_raceSplitRecordSectorNumber != value)
                {
                    _raceSplitRecordSectorNumber = value;
                    NotifyPropertyChanged("RaceSplitRecordSectorNumber");
                }
            }
        }

        public long RaceSplitRecordSegmentNumber
        {
            get { return _raceSplitRecordSegmentNumber; }
            set
            {
                if (_raceSplitRecordSegmentNumber != value)
                {
                    _raceSplitRecordSegmentNumber = value;
                    NotifyPropertyChanged("RaceSplitRecordSegmentNumber");
                }
            }
        }

        /// <summary>
        /// As with the race entry group, an "(All)" placeholder selection is passed to the report
        /// as null.
        /// </summary>
        public RaceClass RaceSplitRecordSelectedRaceClass
        {
            get { return _raceSplitRecordSelectedRaceClass; }
            set
            {
                if (_raceSplitRecordSelectedRaceClass != value)
                {
                    _raceSplitRecordSelectedRaceClass = value;
                    NotifyPropertyChanged("RaceSplitRecordSelectedRaceClass");
                }
            }
        }

        public DateTime RaceSplitRecordBeginDate
        {
            get { return _raceSplitRecordBeginDate; }
            set
            {
                if (_raceSplitRecordBeginDate != value)
                {
                    _raceSplitRecordBeginDate = value;
                    NotifyPropertyChanged("RaceSplitRecordBeginDate");
                }
            }
        }

        public DateTime RaceSplitRecordEndDate
        {
            get { return _raceSplitRecordEndDate; }
            set
            {
                if (_raceSplitRecordEndDate != value)
                {
                    _raceSplitRecordEndDate = value;
                    NotifyPropertyChanged("RaceSplitRecordEndDate");
                }
            }
        }

        public RecordFilterType RaceSplitRecordRecordFilterType
        {
            get { return _raceSplitRecordRecordFilterType; }
            set
            {
                if (_raceSplitRecordRecordFilterType != value)
                {
                    _raceSplitRecordRecordFilterType = value;
                    NotifyPropertyChanged("RaceSplitRecordRecordFilterType");
                }
            }
        }

        public DateTime LapCountBeginDate
        {
            get { return _lapCountBeginDate; }
            set
            {
                if (_lapCountBeginDate != value)
                {
                    _lapCountBeginDate = value;
                    NotifyPropertyChanged("LapCountBeginDate");
                }
            }
        }

        public DateTime LapCountEndDate
        {
            get { return _lapCountEndDate; }
            set
            {
                if (_lapCountEndDate != value)
                {
                    _lapCountEndDate = value;
                    NotifyPropertyChanged("LapCountEndDate");
                }
            }
        }

        public int DragRaceRecordTopCount
        {
            get { return _dragRaceRecordTopCount; }
            set
            {
                if (_dragRaceRecordTopCount != value)
                {
                    _dragRaceRecordTopCount = value;
                    NotifyPropertyChanged("DragRaceRecordTopCount");
                }
            }
        }

        public TopRaceEntryTimesSortType DragRaceRecordTopRaceEntryTimesSortType
        {
            get { return _dragRaceRecordTopRaceEntryTimesSortType; }
            set
            {
                if (_dragRaceRecordTopRaceEntryTimesSortType != value)
                {
                    _dragRaceRecordTopRaceEntryTimesSortType = value;
                    NotifyPropertyChanged("DragRaceRecordTopRaceEntryTimesSortType");
                }
            }
        }

        /// <summary>
        /// Defaults to the same "(All)" placeholder instance as the other two groups, so the
        /// selection matches the first item of RaceClasses.
        /// </summary>
        public RaceClass DragRaceRecordSelectedRaceClass
        {
            get { return _dragRaceRecordSelectedRaceClass; }
            set
            {
                if (_dragRaceRecordSelectedRaceClass != value)
                {
                    _dragRaceRecordSelectedRaceClass = value;
                    NotifyPropertyChanged("DragRaceRecordSelectedRaceClass");
                }
            }
        }

        public DateTime DragRaceRecordBeginDate
        {
            get { return _dragRaceRecordBeginDate; }
            set
            {
                if (_dragRaceRecordBeginDate != value)
                {
                    _dragRaceRecordBeginDate = value;
                    NotifyPropertyChanged("DragRaceRecordBeginDate");
                }
            }
        }

        public DateTime DragRaceRecordEndDate
        {
            get { return _dragRaceRecordEndDate; }
            set
            {
                if (_dragRaceRecordEndDate != value)
                {
                    _dragRaceRecordEndDate = value;
                    NotifyPropertyChanged("DragRaceRecordEndDate");
                }
            }
        }

        /// <summary>
        /// Only the owning view model is stored. The filter values stay at their type defaults
        /// until Load runs with a track selected.
        /// </summary>
        public TrackRecordsViewModel(TrackViewModel trackViewModel)
        {
            _trackViewModel = trackViewModel;
            Initialize();
        }

        /// <summary>
        /// Call this before the report commands are used. It rebuilds the class list and then, only
        /// if a track is selected, overwrites every filter with its default value.
        /// </summary>
        public void Load()
        {
            var raceClasses = new List<RaceClass>();
            // The placeholder is marked by LID 0, which the handlers use to mean "no class
            // filter". Because it is added first, raceClasses[0] below refers to it.
            raceClasses.Add(new RaceClass { LID = 0, Color = "Transparent", Name = "(All)" });
            // The active classes from the data manager follow the placeholder in the order that
            // call returns them.
            raceClasses.AddRange(ScoringEngineGlobal.DataManager.GetRaceClassesActive());
            RaceClasses = new ObservableCollection<RaceClass>(raceClasses);

            // With no selected track, the class list is still refreshed, but every filter keeps
            // its current value. On a fresh instance that means top counts of 0 and default dates,
            // because the defaults below depend on the track's layout-change date.
            if (_trackViewModel.SelectedTrack == null)
                return;

            // Taking the instance from the list means the selections below refer to an object that
            // is in RaceClasses, so a bound selector can match it.
            var allClasses = raceClasses[0];
            var layoutChangeDate = _trackViewModel.SelectedTrack.LastLayoutChangeDate;

            RaceEntryRecordTopCount = 10;
            RaceEntryRecordTopRaceEntryTimesSortType = TopRaceEntryTimesSortType.FastestRaceTime;
            RaceEntryRecordSelectedRaceClass = allClasses;
            RaceEntryRecordBeginDate = layoutChangeDate;
            // DateTime.Today is midnight at the start of the current day. AddDays(1) moves this to
            // the next midnight, and AddMinutes(-1) brings it back to 23:59 today. The same value
            // is computed for each of the four groups.
            RaceEntryRecordEndDate = DateTime.Today.AddDays(1).AddMinutes(-1);
            RaceEntryRecordRecordFilterType = default(RecordFilterType);
            RaceEntryRecordIsPracticeRoundsIncluded = true;
            RaceEntryRecordIsSeedingRoundsIncluded = true;
            RaceEntryRecordIsQualifyingRoundsIncluded = true;
            // The two plan-dependent round kinds follow the helper's answers. The other four round
            // kinds are always switched on.
            RaceEntryRecordIsSuperPolesIncluded = PlanTypeHelper.IsSuperPoleAllowed();
            RaceEntryRecordIsLastChanceQualifiersIncluded = PlanTypeHelper.IsLastChanceQualifierAllowed();
            RaceEntryRecordIsMainRoundsIncluded = true;

            RaceSplitRecordTopCount = 10;
            // The split sort starts at the enum's zero value, while the race entry group names its
            // sort explicitly.
            RaceSplitRecordTopSplitTimesSortType = default(TopSplitTimesSortType);
            RaceSplitRecordSectorNumber = 1;
            RaceSplitRecordSegmentNumber = 1;
            RaceSplitRecordSelectedRaceClass = allClasses;
            RaceSplitRecordBeginDate = layoutChangeDate;
            RaceSplitRecordEndDate = DateTime.Today.AddDays(1).AddMinutes(-1);
            RaceSplitRecordRecordFilterType = default(RecordFilterType);

            LapCountBeginDate = layoutChangeDate;
            LapCountEndDate = DateTime.Today.AddDays(1).AddMinutes(-1);

            DragRaceRecordTopCount = 10;
            // The drag race group sorts by drag race elapsed time by default, rather than by the
            // fastest race time used for race entries.
            DragRaceRecordTopRaceEntryTimesSortType = TopRaceEntryTimesSortType.DragRaceElapsedTime;
            DragRaceRecordSelectedRaceClass = allClasses;
            DragRaceRecordBeginDate = layoutChangeDate;
            DragRaceRecordEndDate = DateTime.Today.AddDays(1).AddMinutes(-1);
        }

        private void Initialize()
        {
        }

        public ICommand ViewRaceEntryRecordReportCommand
        {
            get
            {
                if (_viewRaceEntryRecordReportCommand == null)
                {
                    _viewRaceEntryRecordReportCommand = new CommandStub();
                    // Since the handler is attached only when the command is first created, one
                    // execution produces one report call.
                    _viewRaceEntryRecordReportCommand.OnExecuting += viewRaceEntryRecordReportCommand_OnExecuting;
                }
                return _viewRaceEntryRecordReportCommand;
            }
        }

        private void viewRaceEntryRecordReportCommand_OnExecuting(object parameter)
        {
            // The placeholder check works as follows. The "(All)" class has LID 0, so it becomes
            // null. A null selection gives null?.LID == 0, which is false, so null is passed on
            // unchanged. A real class with a nonzero LID is passed as is. SelectedTrack is
            // dereferenced here without a check.
            ScoringEngineGlobal.ReportViewModel.DisplayTrackRaceEntryRecordReport(
                _trackViewModel.SelectedTrack.LID,
                _raceEntryRecordTopCount,
                _raceEntryRecordTopRaceEntryTimesSortType,
                _raceEntryRecordSelectedRaceClass?.LID == 0 ? null : _raceEntryRecordSelectedRaceClass,
                _raceEntryRecordBeginDate,
                _raceEntryRecordEndDate,
                _raceEntryRecordRecordFilterType,
                _raceEntryRecordIsPracticeRoundsIncluded,
                _raceEntryRecordIsSeedingRoundsIncluded,
                _raceEntryRecordIsQualifyingRoundsIncluded,
                _raceEntryRecordIsSuperPolesIncluded,
                _raceEntryRecordIsLastChanceQualifiersIncluded,
                _raceEntryRecordIsMainRoundsIncluded);
        }

        /// <summary>
        /// Although named for sector times, this command is backed by the split record field and
        /// handler.
        /// </summary>
        public ICommand ViewSectorTimeRecordsReportCommand
        {
            get
            {
                if (_viewRaceSplitRecordReportCommand == null)
                {
                    _viewRaceSplitRecordReportCommand = new CommandStub();
                    _viewRaceSplitRecordReportCommand.OnExecuting += viewRaceSplitRecordReportCommand_OnExecuting;
                }
                return _viewRaceSplitRecordReportCommand;
            }
        }

        private void viewRaceSplitRecordReportCommand_OnExecuting(object parameter)
        {
            // The sector and segment numbers are passed alongside the class and date filters. A
            // placeholder class becomes null in the same way as for race entry records.
            ScoringEngineGlobal.ReportViewModel.DisplayTrackRaceSplitRecordReport(
                _trackViewModel.SelectedTrack.LID,
                _raceSplitRecordTopCount,
                _raceSplitRecordTopSplitTimesSortType,
                _raceSplitRecordSectorNumber,
                _raceSplitRecordSegmentNumber,
                _raceSplitRecordSelectedRaceClass?.LID == 0 ? null : _raceSplitRecordSelectedRaceClass,
                _raceSplitRecordBeginDate,
                _raceSplitRecordEndDate,
                _raceSplitRecordRecordFilterType);
        }

        public ICommand ViewLapCountReportCommand
        {
            get
            {
                if (_viewLapCountReportCommand == null)
                {
                    _viewLapCountReportCommand = new CommandStub();
                    _viewLapCountReportCommand.OnExecuting += viewLapCountReportCommand_OnExecuting;
                }
                return _viewLapCountReportCommand;
            }
        }

        private void viewLapCountReportCommand_OnExecuting(object parameter)
        {
            // Only the track and the two lap count dates are used. No class, count or sort applies
            // to this report.
            ScoringEngineGlobal.ReportViewModel.DisplayLapCountReport(_trackViewModel.SelectedTrack.LID, _lapCountBeginDate, _lapCountEndDate);
        }

        public ICommand ViewDragRaceRecordReportCommand
        {
            get
            {
                if (_viewDragRaceRecordReportCommand == null)
                {
                    _viewDragRaceRecordReportCommand = new CommandStub();
                    _viewDragRaceRecordReportCommand.OnExecuting += viewDragRaceRecordReportCommand_OnExecuting;
                }
                return _viewDragRaceRecordReportCommand;
            }
        }

        private void viewDragRaceRecordReportCommand_OnExecuting(object parameter)
        {
            // This reuses the race entry record report with the drag race group's count, sort,
            // class and dates. The filter type is fixed at its default, and the round-inclusion
            // flags are read from the race entry group's fields, so changing those flags there
            // also changes what this report includes.
            ScoringEngineGlobal.ReportViewModel.DisplayTrackRaceEntryRecordReport(
                _trackViewModel.SelectedTrack.LID,
                _dragRaceRecordTopCount,
                _dragRaceRecordTopRaceEntryTimesSortType,
                _dragRaceRecordSelectedRaceClass?.LID == 0 ? null : _dragRaceRecordSelectedRaceClass,
                _dragRaceRecordBeginDate,
                _dragRaceRecordEndDate,
                default(RecordFilterType),
                _raceEntryRecordIsPracticeRoundsIncluded,
                _raceEntryRecordIsSeedingRoundsIncluded,
                _raceEntryRecordIsQualifyingRoundsIncluded,
                _raceEntryRecordIsSuperPolesIncluded,
                _raceEntryRecordIsLastChanceQualifiersIncluded,
                _raceEntryRecordIsMainRoundsIncluded);
        }

        /// <summary>
        /// Returns an empty string on every read, so no object-level error is ever reported.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            // Delegates to ValidateProperty, which returns an empty string for every property
            // name, so no bound property shows a validation error.
            get { return ValidateProperty(propertyName); }
        }

        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }
    }
}
