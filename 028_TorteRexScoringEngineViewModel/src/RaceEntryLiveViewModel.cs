/*
 * Exposes one driver's entry in a running race to the live grid, showing position, gaps,
 * transponder, video frequency, driver and number details. Most values are read through from the
 * race entry model, the event registration, the driver and the event number color or FPV
 * frequency. The parent RaceViewModel sets which sorting type applies, and the position and gap
 * properties switch between in-class and overall values to match it. Changing the disqualified,
 * did-not-start or did-not-finish flags calls back into the parent. It re-sorts at once before
 * racing starts, or raises its recalculation flag once racing has started, and then broadcasts the
 * live entries.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using TorteRex.Logging;
using System.Speech.Synthesis;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using TorteRex.DeviceCenter.Service.Client;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using TimeHelper = TorteRex.TimingEngine.Helpers.TimeHelper;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
    {
        #region Fields
        private const int PROGRESS_BAR_WIDTH = 70;

        /// <summary>
        /// Backing race entry model. RaceLID, RaceEntryLID and CarNumber read it without a null
        /// check, and the VideoFrequency setter writes into it.
        /// </summary>
        private RaceEntry _raceEntry;
        /// <summary>
        /// Parent race. It supplies the sorting types, start type and race state, and it receives
        /// the re-sort, recalculation and broadcast calls made by the status flag setters.
        /// </summary>
        private RaceViewModel _raceViewModel;

        private string _backgroundColor;
        /// <summary>
        /// Backs IsQueueStaggeredStartCheckboxChecked.
        /// </summary>
        private bool _isQueueStartChecked;
        /// <summary>
        /// Backs InitialPositionOverall and InitialPositionInClass, each raising a change
        /// notification only when the value differs.
        /// </summary>
        private long _initialPositionOverall;
        private long _initialPositionInClass;
        private DateTime _lastTick;

        /// <summary>
        /// Read-only here through IsDriverTransponderCheckedIn and IsDriverStaggeredStartBegin;
        /// this code never assigns these flags.
        /// </summary>
        private bool _isDriverTransponderCheckedIn;
        private bool _isDriverStaggeredStartBegin;

        /// <summary>
        /// Source of PermanentNumber and the fallback primary and secondary colors; read without a
        /// null check.
        /// </summary>
        private EventRegistration _eventRegistration;
        /// <summary>
        /// Read without a null check by every driver-derived property, so it must be set before
        /// those are bound.
        /// </summary>
        private Driver _driver;
        private DriverProfile _driverProfile;
        private State _state;
        private Country _country;
        private RaceClass _raceClass;
        private EventRaceClassSetting _eventRaceClassSetting;
        /// <summary>
        /// When non-null, its colors take precedence over the registration's colors in PrimaryColor
        /// and SecondaryColor.
        /// </summary>
        private EventNumberColor _eventNumberColor;
        /// <summary>
        /// Assigned only through the write-only EventFPVFrequency property. It drives
        /// FrequencyName, FrequencyColor and PolarityType.
        /// </summary>
        private EventFPVFrequency _eventFPVFrequency;
        private DriverRaceClassCarInformation _driverRaceClassCarInformation;
        private GlobalManufacturer _globalManufacturer;
        private GlobalChassisManufacturer _globalChassisManufacturer;
        private DriverMembership _driverMembership;

        private bool _isRacingStarted;

        /// <summary>
        /// Chase group numbers and colors, each exposed through a property that notifies only on
        /// change.
        /// </summary>
        private int? _chaseTopGroup;
        private string _chaseTopColor;
        private int? _chaseBottomGroup;
        private string _chaseBottomColor;
        private bool _isTopQualifyingRunIconVisible;

        private long? _signalStrength;
        private long? _numberOfHits;
        private decimal _progressBarPercentage;
        private long _progressBarWidth;
        private string _progressBarColor;
        private decimal? _voltage;
        private long? _temperatureCelcius;

        private TimeSpan _pitLaneTimeElapsed;
        private TimeSpan _staggeredRaceTimeElapsed;

        private string _personalBest;

        //Top Qualifier
        private int _liveEstimatedQualifyingPosition;
        /// <summary>
        /// Paired with the live estimate above it. Only the live value is checked by
        /// IsTopEstimatedQualifyingPositionVisible, where 0 means no estimate.
        /// </summary>
        private int _startEstimatedQualifyingPosition;

        private long _finalPositionOverallLastLap;
        private long _finalPositionOverallChangeSinceLastLap;

        private TimeSpan _hitTimerSecondsRemaining;
        private string _hitTimerColor;
        private TorteRex.Broadcasting.Objects.Methods.DriverDataDetail _driverDataDetail;
        private EventMultiMainSeedingViewModel _eventMultiMainSeedingViewModel;

        private bool _isBumpUp;
        private bool _ladderMainIsOdd;

        private bool _isCameraFocus;

        private bool _isSoundsAnnouncementQueueTriggered;
        private bool _isInvalidLapAddedAnnouncementTriggered;
        private bool _isValidLapAddedAnnouncementTriggered;
        private bool _isFinishedAnnouncementTriggered;

        /// <summary>
        /// Source of LastDragRaceFinalElapsedTime; while it is null, that property is null.
        /// </summary>
        private RaceEntry _lastDragRaceEntry;
        private long? _staggeredStartMicrosecondsUTCChange;
        #endregion

        #region Fields - Event Handlers

        /// <summary>
        /// Command backing fields for the row's manual actions, such as passings, transponders,
        /// laps, staggered start edits and one-lap adjustments.
        /// </summary>
        private CommandStub _manualPassingClickCommand;
        private CommandStub _editTranspondersCommand;
        private CommandStub _editNumberColorsManufacturerCommand;
        private CommandStub _removeFromRaceCommand;
        private CommandStub _deleteTransponderCommand;
        private CommandStub _deleteGPSTransponderCommand;
        private CommandStub _addManualLapCommand;
        private CommandStub _deleteLastLapCommand;
        private CommandStub _deleteStaggeredStartCommand;
        private CommandStub _saveStaggeredStartChangeCommand;
        private CommandStub _addAdjustmentOneLapCommand;
        private CommandStub _subtractAdjustmentOneLapCommand;
        #endregion
        #region (public) Properties - Referenced Properties
        /// <summary>
        /// Direct pass-through to the entry model; _raceEntry must already be assigned when the
        /// grid binds.
        /// </summary>
        public long RaceLID
        {
            get { return _raceEntry.RaceLID; }
        }
        public long RaceEntryLID
        {
            get { return _raceEntry.LID; }
        }
        public long CarNumber
        {
            get { return _raceEntry.CarNumber; }
        }
        /// <summary>
        /// The checkbox is shown only while the entry is not complete, the race uses staggered
        /// start, and no staggered start time has been recorded yet. Once
        /// StaggeredStartMicrosecondsUTC has a value, it stays hidden.
        /// </summary>
        public bool IsQueueStaggeredStartCheckboxVisible
        {
            get
            {
                if (IsComplete) return false;
                if (_raceViewModel.StartType != TimingEngine.Enums.StartType.StaggeredStart) return false;
                if (StaggeredStartMicrosecondsUTC.HasValue) return false;
                return true;
            }
        }
        public bool IsQueueStaggeredStartCheckboxChecked
        {
            get { return _isQueueStartChecked; }
            set
            {
                if (_isQueueStartChecked != value)
                {
                    _isQueueStartChecked = value;
                    NotifyPropertyChanged("IsQueueStaggeredStartCheckboxChecked");
                }
            }
        }
        /// <summary>
        /// The rank shown depends on the active sorting type. ByClass uses the final in-class
        /// position, Overall uses the final overall position, and both fall back to OrderNumber
        /// while no final position exists. For example, with ByClass, a null FinalPositionInClass
        /// and an OrderNumber of 4, the result is 4. Any other sorting type always returns
        /// OrderNumber.
        /// </summary>
        public long Position
        {
            get
            {
                // The finish sorting type replaces the normal one only when the race opts into
                // finish sorting and the current race selection is complete. A null
                // CurrentRaceSelectionRaceViewModel counts as not complete.
                var raceClassSortingType = _raceViewModel.IsUsingFinishRaceClassSorting && (_raceViewModel.CurrentRaceSelectionRaceViewModel?.IsComplete ?? false)
                    ? _raceViewModel.FinishRaceClassSortingType
                    : _raceViewModel.RaceClassSortingType;

                switch (raceClassSortingType)
                {
                    case RaceClassSortingType.ByClass:
                        return FinalPositionInClass ?? OrderNumber;
                    case RaceClassSortingType.Overall:
                        return FinalPositionOverall ?? OrderNumber;
                    default:
                        return OrderNumber;
                }
            }
        }

        public long InitialPositionOverall
        {
            get { return _initialPositionOverall; }
            set
            {
                if (_initialPositionOverall != value)
                {
                    _initialPositionOverall = value;
                    NotifyPropertyChanged("InitialPositionOverall");
                }
            }
        }
        public long InitialPositionInClass
        {
            get { return _initialPositionInClass; }
            set
            {
                if (_initialPositionInClass != value)
                {
                    _initialPositionInClass = value;
                    NotifyPropertyChanged("InitialPositionInClass");
                }
            }
        }
        /// <summary>
        /// Uses the same sorting-type choice as Position. Unlike Position, there is no OrderNumber
        /// fallback, and any sorting type other than ByClass or Overall yields null.
        /// </summary>
        public decimal? TimeBehindLeader
        {
            get
            {
                var raceClassSortingType = _raceViewModel.IsUsingFinishRaceClassSorting && (_raceViewModel.CurrentRaceSelectionRaceViewModel?.IsComplete ?? false)
                    ? _raceViewModel.FinishRaceClassSortingType
                    : _raceViewModel.RaceClassSortingType;

                switch (raceClassSortingType)
                {
                    case RaceClassSortingType.ByClass:
                        return TimeBehindLeaderInClass;
                    case RaceClassSortingType.Overall:
                        return TimeBehindLeaderOverall;
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Lap gap to the leader, chosen by the same sorting-type rule; null for sorting types
        /// other than ByClass and Overall.
        /// </summary>
        public long? LapsBehindLeader
        {
            get
            {
                var raceClassSortingType = _raceViewModel.IsUsingFinishRaceClassSorting && (_raceViewModel.CurrentRaceSelectionRaceViewModel?.IsComplete ?? false)
                    ? _raceViewModel.FinishRaceClassSortingType
                    : _raceViewModel.RaceClassSortingType;

                switch (raceClassSortingType)
                {
                    case RaceClassSortingType.ByClass:
                        return LapsBehindLeaderInClass;
                    case RaceClassSortingType.Overall:
                        return LapsBehindLeaderOverall;
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Time gap to the car directly ahead, chosen by the same sorting-type rule as the leader
        /// gaps.
        /// </summary>
        public decimal? TimeBehindPreceding
        {
            get
            {
                var raceClassSortingType = _raceViewModel.IsUsingFinishRaceClassSorting && (_raceViewModel.CurrentRaceSelectionRaceViewModel?.IsComplete ?? false)
                    ? _raceViewModel.FinishRaceClassSortingType
                    : _raceViewModel.RaceClassSortingType;

                switch (raceClassSortingType)
                {
                    case RaceClassSortingType.ByClass:
                        return TimeBehindPrecedingInClass;
                    case RaceClassSortingType.Overall:
                        return TimeBehindPrecedingOverall;
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Lap gap to the car directly ahead, chosen by the same sorting-type rule; null when
        /// neither ByClass nor Overall is active.
        /// </summary>
        public long? LapsBehindPreceding
        {
            get
            {
                var raceClassSortingType = _raceViewModel.IsUsingFinishRaceClassSorting && (_raceViewModel.CurrentRaceSelectionRaceViewModel?.IsComplete ?? false)
                    ? _raceViewModel.FinishRaceClassSortingType
                    : _raceViewModel.RaceClassSortingType;

                switch (raceClassSortingType)
                {
                    case RaceClassSortingType.ByClass:
                        return LapsBehindPrecedingInClass;
                    case RaceClassSortingType.Overall:
                        return LapsBehindPrecedingOverall;
                    default:
                        return null;
                }
            }
        }
        public decimal? LastDragRaceFinalElapsedTime
        {
            get { return _lastDragRaceEntry?.FinalElapsedTime; }
        }
        public RaceViewModel RaceViewModel
        {
            get { return _raceViewModel; }
        }
        /// <summary>
        /// Precedence is: no transponder view models gives null; a complete rental color and number
        /// pair gives TransponderRental; a complete GPS rental pair gives GPSTransponderRental;
        /// otherwise the first transponder's own type. A rental is reported only when at least one
        /// transponder view model exists.
        /// </summary>
        public TimingEngine.Enums.TransponderType? TransponderType
        {
            get
            {
                if (RaceTransponderLiveViewModels == null || RaceTransponderLiveViewModels.Count == 0) return null;
                if (TransponderRentalColor != null && TransponderRentalNumber != null) return TimingEngine.Enums.TransponderType.TransponderRental;
                if (GPSTransponderRentalColor != null && GPSTransponderRentalNumber != null) return TimingEngine.Enums.TransponderType.GPSTransponderRental;
                return RaceTransponderLiveViewModels[0].Type;
            }
        }
        /// <summary>
        /// Follows the same precedence as TransponderType, so the displayed text always matches the
        /// reported type. When no rental applies, the first transponder's number and car ID are
        /// shown.
        /// </summary>
        public string TransponderDisplay
        {
            get
            {
                if (RaceTransponderLiveViewModels == null || RaceTransponderLiveViewModels.Count == 0) return String.Empty;
                if (TransponderRentalColor != null && TransponderRentalNumber != null) return DisplayHelper.TransponderRentalDisplay(TransponderRentalColor, TransponderRentalNumber);
                if (GPSTransponderRentalColor != null && GPSTransponderRentalNumber != null) return DisplayHelper.TransponderRentalDisplay(GPSTransponderRentalColor, GPSTransponderRentalNumber);
                return DisplayHelper.DriverTransponderDisplay(RaceTransponderLiveViewModels[0].TransponderNumber, RaceTransponderLiveViewModels[0].CarID);
            }
        }
        /// <summary>
        /// Empty for a null list or for fewer than two transponders. With two or more it returns
        /// the "*" marker, flagging that the grid shows only the first.
        /// </summary>
        public string TransponderCount
        {
            get
            {
                if (RaceTransponderLiveViewModels == null) return string.Empty;
                if (RaceTransponderLiveViewModels.Count < 2) return String.Empty;
                return String.Format("*", RaceTransponderLiveViewModels.Count);
            }
        }
        /// <summary>
        /// Write-only setter. It compares by reference, so assigning a different object with equal
        /// values still notifies. Only FrequencyColor is raised here.
        /// </summary>
        public EventFPVFrequency EventFPVFrequency
        {
            set
            {
                if (!ReferenceEquals(_eventFPVFrequency, value))
                {
                    _eventFPVFrequency = value;
                    NotifyPropertyChanged("FrequencyColor");
                }
            }
        }
        public Model.Enums.PolarityType? PolarityType
        {
            get { return _eventFPVFrequency?.PolarityType; }
        }
        #endregion
        #region (public) Properties - New Properties - VideoFrequency
        /// <summary>
        /// Hides the base property so that a set also writes the model. The model must be written
        /// first, because IsVideoFrequencyChanged is then computed from _raceEntry.
        /// </summary>
        public new long? VideoFrequency
        {
            get { return base.VideoFrequency; }
            set
            {
                base.VideoFrequency = value;
                _raceEntry.VideoFrequency = value;
                IsVideoFrequencyChanged = FPVFrequencyHelper.IsVideoFrequencyChanged(_raceEntry);
            }
        }

        /// <summary>
        /// Acts only on a real change. It runs Update(null) and refreshes PositionColor, then
        /// defers or performs the re-sort depending on whether racing has started. Finally it
        /// refreshes drag result visibility and broadcasts the live entries.
        /// </summary>
        public new bool IsDisqualified
        {
            get { return base.IsDisqualified; }
            set
            {
                if (base.IsDisqualified != value)
                {
                    base.IsDisqualified = value;
                    Update(null);
                    NotifyPropertyChanged("PositionColor");

                    if (IsRacingStarted)
                    {
                        // During racing, the flag only marks the race for a later full
                        // recalculation, and a timestamped line is written to WorkerLog.txt.
                        // Before racing, the else branch re-sorts immediately instead.
                        Logger.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] {"Recalculate Race Triggered (in RaceEntry): IsDisqualified"}" + Environment.NewLine, $"WorkerLog.txt"); _raceViewModel.IsRecalculateRaceTriggered = true;
                    }
                    else
                    {
                        _raceViewModel.SortAndAssignAndRefreshRaceEntryLiveViewModels(false);
                    }
                    _raceViewModel.UpdateDragRaceResultVisibility();
                    _raceViewModel.DeviceCenterBroadcastLiveRaceEntries(false, null);
                }
            }
        }

        /// <summary>
        /// Same sequence as IsDisqualified, but without the PositionColor refresh and the drag
        /// result visibility update.
        /// </summary>
        public new bool IsDidNotStart
        {
            get { return base.IsDidNotStart; }
            set
            {
                if (base.IsDidNotStart != value)
                {
                    base.IsDidNotStart = value;
                    Update(null);

                    if (IsRacingStarted)
                    {
                        Logger.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] {"Recalculate Race Triggered (in RaceEntry): IsDidNotStart"}" + Environment.NewLine, $"WorkerLog.txt"); _raceViewModel.IsRecalculateRaceTriggered = true;
                    }
                    else
                    {
                        _raceViewModel.SortAndAssignAndRefreshRaceEntryLiveViewModels(false);
                    }
                    _raceViewModel.DeviceCenterBroadcastLiveRaceEntries(false, null);
                }
            }
        }
        /// <summary>
        /// Same sequence as IsDidNotStart. In addition, setting the flag to true, but not clearing
        /// it, queues a race announcement.
        /// </summary>
        public new bool IsDidNotFinish
        {
            get { return base.IsDidNotFinish; }
            set
            {
                if (base.IsDidNotFinish != value)
                {
                    base.IsDidNotFinish = value;
                    Update(null);

                    if (IsRacingStarted)
                    {
                        Logger.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] {"Recalculate Race Triggered (in RaceEntry): IsDidNotFinish"}" + Environment.NewLine, $"WorkerLog.txt"); _raceViewModel.IsRecalculateRaceTriggered = true;
                    }
                    else
                    {
                        _raceViewModel.SortAndAssignAndRefreshRaceEntryLiveViewModels(false);
                    }
                    _raceViewModel.DeviceCenterBroadcastLiveRaceEntries(false, null);

                    if (IsDidNotFinish)
                    {
                        // The announcement is stamped with the current UTC time in microseconds
                        // and reads as the permanent number followed by the driver name and "out".
                        _raceViewModel.AddRaceAnnouncement(TimingEngine.Helpers.TimeHelper.MicrosecondsUTCNow, $"#{PermanentNumber} {DriverName} out");
                    }
                }
            }
        }
        /// <summary>
        /// Precedence is the event frequency's full display, then the raw video frequency number as
        /// text, then null when neither is set.
        /// </summary>
        public string FrequencyName
        {
            get
            {
                if (_eventFPVFrequency != null)
                {
                    return DisplayHelper.EventFPVFrequencyFullDisplay(_eventFPVFrequency);
                }
                if (base.VideoFrequency != null)
                {
                    return base.VideoFrequency.ToString();
                }
                return null;
            }
        }

        /// <summary>
        /// Mirrors FrequencyName's precedence. It uses the event frequency's own color, "White" for
        /// a bare video frequency, and "Transparent" when no frequency is known.
        /// </summary>
        public string FrequencyColor
        {
            get
            {
                if (_eventFPVFrequency != null)
                {
                    return _eventFPVFrequency.Color;
                }
                if (base.VideoFrequency != null)
                {
                    return "White";
                }
                return "Transparent";
            }

        }

        /// <summary>
        /// Changing is allowed only in the Professional edition, and never while the race is
        /// running or after it has finished.
        /// </summary>
        public bool IsFPVFrequencyChangeAllowed
        {
            get
            {
                if (ScoringEngineGlobal.SoftwareEdition != Model.Enums.SoftwareEdition.Professional) { return false; }
                if (_raceViewModel.IsRaceRunning || _raceViewModel.RaceState == RaceState.RaceFinished) return false;
                return true;
            }
        }

        /// <summary>
        /// Each read builds a new collection from the selected event's frequencies, so
        /// ScoringEngineGlobal.SelectedEvent must be non-null. This entry is passed in as the
        /// IEventFPVFrequencyChangable target.
        /// </summary>
        public ObservableCollection<EventFPVFrequencyViewModel> EventFPVFrequenciesInEventViewModels
        {
            get
            {
                return EventHelper.LoadEventFPVFrequenciesIntoEventFPVFrequencyViewModels(ScoringEngineGlobal.SelectedEvent.LID, null, this);
            }
        }

        #endregion
        #region (public) Properties - New Properties - Chase GroupID
        /// <summary>
        /// Chase group and color setters all notify only when the value actually changes.
        /// </summary>
        public int? ChaseTopGroup
        {
            get { return _chaseTopGroup; }
            set
            {
                if (_chaseTopGroup != value)
                {
                    _chaseTopGroup = value;
                    NotifyPropertyChanged("ChaseTopGroup");
                }
            }
        }
        public String ChaseTopColor
        {
            get { return _chaseTopColor; }
            set
            {
                if (_chaseTopColor != value)
                {
                    _chaseTopColor = value;
                    NotifyPropertyChanged("ChaseTopColor");
                }
            }
        }
        public int? ChaseBottomGroup
        {
            get { return _chaseBottomGroup; }
            set
            {
                if (_chaseBottomGroup != value)
                {
                    _chaseBottomGroup = value;
                    NotifyPropertyChanged("ChaseBottomGroup");
                }
            }
        }
        public String ChaseBottomColor
        {
            get { return _chaseBottomColor; }
            set
            {
                if (_chaseBottomColor != value)
                {
                    _chaseBottomColor = value;
                    NotifyPropertyChanged("ChaseBottomColor");
                }
            }
        }

        /// <summary>
        /// Disqualification is checked first, so an entry that is both disqualified and broken
        /// shows Black. All other entries get the default blue.
        /// </summary>
        public string PositionColor
        {
            get
            {
                if (IsDisqualified) return "Black";
                if (base.IsBroken) return "Red";
                return "#FF1D8FB8";
            }
        }

        /// <summary>
        /// Every condition must hold: the top qualifier feature is shown, racing has started, an
        /// estimate exists, and the estimate falls within the configured number of top drivers. For
        /// example, with TopQualifyingNumberOfDrivers set to 5, a live estimate of 6 is hidden and
        /// a live estimate of 5 is shown.
        /// </summary>
        public bool IsTopEstimatedQualifyingPositionVisible
        {
            get
            {
                if (_raceViewModel.IsTopQualifierVisible == false) return false;
                if (IsRacingStarted == false) return false;
                if (_liveEstimatedQualifyingPosition == 0) return false;
                if (_liveEstimatedQualifyingPosition > _raceViewModel.TopQualifyingNumberOfDrivers) return false;
                return true;
            }
        }
        public bool IsTopQualifyingRunIconVisible
        {
            get { return _isTopQualifyingRunIconVisible; }
            set
            {
                if (_isTopQualifyingRunIconVisible != value)
                {
                    _isTopQualifyingRunIconVisible = value;
                    NotifyPropertyChanged("IsTopQualifyingRunIconVisible");
                }
            }
        }
        #endregion
        #region (public) Properties - New Properties - Localization
        /// <summary>
        /// Signal strength, hit count, voltage and temperature each raise a change notification
        /// only when their nullable value changes.
        /// </summary>
        public long? SignalStrength
        {
            get { return _signalStrength; }
            set
            {
                if (_signalStrength != value)
                {
                    _signalStrength = value;
                    NotifyPropertyChanged("SignalStrength");
                }
            }
        }
        public long? NumberOfHits
        {
            get { return _numberOfHits; }
            set
            {
                if (_numberOfHits != value)
                {
                    _numberOfHits = value;
                    NotifyPropertyChanged("NumberOfHits");
                }
            }
        }
        public decimal? Voltage
        {
            get { return _voltage; }
            set
            {
                if (_voltage != value)
                {
                    _voltage = value;
                    NotifyPropertyChanged("Voltage");
                }
            }
        }
        public long? TemperatureCelcius
        {
            get { return _temperatureCelcius; }
            set
            {
                if (_temperatureCelcius != value)
                {
                    _temperatureCelcius = value;
                    NotifyPropertyChanged("TemperatureCelcius");
                }
            }
        }
        /// <summary>
        /// Progress bar percentage, width and color are plain notifying properties; nothing shown
        /// here computes them.
        /// </summary>
        public decimal ProgressBarPercentage
        {
            get { return _progressBarPercentage; }
            set
            {
                if (_progressBarPercentage != value)
                {
                    _progressBarPercentage = value;
                    NotifyPropertyChanged("ProgressBarPercentage");
                }
            }
        }
        public long ProgressBarWidth
        {
            get { return _progressBarWidth; }
            set
            {
                if (_progressBarWidth != value)
                {
                    _progressBarWidth = value;
                    NotifyPropertyChanged("ProgressBarWidth");
                }
            }
        }
        public string ProgressBarColor
        {
            get { return _progressBarColor; }
            set
            {
                if (_progressBarColor != value)
                {
                    _progressBarColor = value;
                    NotifyPropertyChanged("ProgressBarColor");
                }
            }
        }
        /// <summary>
        /// No setters; these reflect values held in the backing fields.
        /// </summary>
        public bool IsDriverTransponderCheckedIn
        {
            get { return _isDriverTransponderCheckedIn; }
        }
        public bool IsDriverStaggeredStartBegin
        {
            get { return _isDriverStaggeredStartBegin; }
        }
        #endregion
        #region (public) Properties - New Properties - Background Colour
        /// <summary>
        /// Notifies only on change, so assigning the same color repeatedly does not refresh
        /// bindings.
        /// </summary>
        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    NotifyPropertyChanged("BackgroundColor");
                }
            }
        }
        #endregion
        #region (public) Properties - New Properties - Race CarNumber Derived
        /// <summary>
        /// Each read builds a new collection from GetAvailableRaceCarNumbers, so bindings receive a
        /// new list every time the property is read.
        /// </summary>
        public ObservableCollection<RaceAvailableCarNumberViewModel> AvailableRaceCarNumbers
        {
            get
            {
                var availableRaceCarNumbers = GetAvailableRaceCarNumbers();
                return new ObservableCollection<RaceAvailableCarNumberViewModel>(availableRaceCarNumbers);
            }
        }
        /// <summary>
        /// A null or whitespace registration number is replaced by the helper's not-available text.
        /// </summary>
        public string PermanentNumber
        {
            get { return DisplayHelper.StringIsNullOrWhitespaceToNADisplay(_eventRegistration.PermanentNumber); }
        }
        /// <summary>
        /// Converts the displayed PermanentNumber, so an entry without a number is sorted on that
        /// not-available text.
        /// </summary>
        public long SortPermanentNumber
        {
            get { return SortingHelper.ConvertPermanentNumberToSortPermanentNumber(PermanentNumber); }
        }
        /// <summary>
        /// With no selected event, or an event that does not use permanent numbers, the race car
        /// number is shown. Otherwise the registration's raw permanent number is shown, which can
        /// be null, unlike the PermanentNumber property.
        /// </summary>
        public string Number
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                {
                    return CarNumber.ToString();
                }
                return ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers ?
                    _eventRegistration.PermanentNumber :
                    CarNumber.ToString();
            }
        }

        /// <summary>
        /// The event number color takes precedence and the registration color is the fallback;
        /// SecondaryColor follows the same rule.
        /// </summary>
        public string PrimaryColor
        {
            get
            {
                return _eventNumberColor != null ? _eventNumberColor.PrimaryColor : _eventRegistration.PrimaryColor;
            }
        }

        public string SecondaryColor
        {
            get
            {
                return _eventNumberColor != null ? _eventNumberColor.SecondaryColor : _eventRegistration.SecondaryColor;
            }
        }


        #endregion
        #region (public) Properties - New Properties - Driver Derived
        /// <summary>
        /// The driver-derived properties below read _driver directly.
        /// </summary>
        public byte[] DriverPicture
        {
            get { return _driver.Picture; }
        }

        public string DriverName
        {
            get { return DisplayHelper.DriverNameDisplay(_driver); }
        }

        public long? DriverID
        {
            get { return _driver.ID; }
        }
        public long DriverLID
        {
            get { return _driver.LID; }
        }

        public long? DriverCalneVoPilotID
        {
            get { return _driver.CalneVoPilotID; }
        }

        public string DriverFirstName
        {
            get { return _driver.FirstName; }
        }

        public string DriverLastName
        {
            get { return _driver.LastName; }
        }

        public string DriverNickName
        {
            get { return _driver.NickName; }
        }

        /// <summary>
        /// Builds the name in first-last order and appends a non-blank nickname in parentheses with
        /// no separating space. For example, a display name X and the nickname Ace become "X(Ace)".
        /// </summary>
        public string DriverFullNameAndNickName
        {
            get
            {
                string fullNameAndNickName = DisplayHelper.DriverNameDisplay(_driver, nameDisplayOrder: Model.Enums.NameDisplayOrder.FirstLast);
                if (!String.IsNullOrWhiteSpace(_driver.NickName))
                {
                    fullNameAndNickName += $"({_driver.NickName})";
                }
                return fullNameAndNickName;
            }
        }
        #endregion
        #region (public) Properties - Race Adjustments Derived
        /// <summary>
        /// Blank before racing starts, so the grid shows no lap count on the start grid.
        /// </summary>
        public string Laps
        {
            get
            {
                if (IsRacingStarted) return CompletedLaps.ToString();
                return string.Empty;
            }
        }
        /// <summary>
        /// Sums LongNumber over Add adjustments on the Lap field only, so subtract adjustments are
        /// not counted. With no matching adjustments, the sum is 0.
        /// </summary>
        public long AdjustmentLaps => RaceAdjustmentViewModels.Where(x => x.AdjustmentType == AdjustmentType.Add && x.AdjustmentFieldType == AdjustmentFieldType.Lap).Sum(x => x.LongNumber);
        /// <summary>
        /// Completed time to three decimal places, blank until racing starts.
        /// </summary>
        public string Time
        {
            get
            {
                if (IsRacingStarted) return DisplayHelper.ToSecondsString(CompletedTime, 3);
                return string.Empty;
            }
        }
        public string AdjustmentTime => DisplayHelper.ToSecondsString(RaceAdjustmentViewModels.Where(x => x.AdjustmentType == AdjustmentType.Add && x.AdjustmentFieldType == AdjustmentFieldType.Lap).Sum(x => x.DecimalNumber));

        public bool IsCameraFocus
        {
            get { return _isCameraFocus; }
            set
            {
                _isCameraFocus = value;
                NotifyPropertyChanged("IsCameraFocus");
            }
        }

        /// <summary>
        /// Blank before racing or when no laps exist. Otherwise it shows the last valid lap's
        /// seconds. ToArray takes a snapshot of the collection before it is filtered. If no lap is
        /// valid, null is passed to ToSecondsString.
        /// </summary>
        public string LapTime
        {
            get
            {
                if (!IsRacingStarted) return string.Empty;
                if (RaceLapViewModels.ToArray().Count() == 0) return string.Empty;
                return DisplayHelper.ToSecondsString(RaceLapViewModels.ToArray().Where(x => x.IsValid).LastOrDefault()?.LapTimeSeconds);
            }
        }
        #endregion
    }
}
