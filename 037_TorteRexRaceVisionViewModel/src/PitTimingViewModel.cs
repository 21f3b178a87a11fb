/*
 * Keeps a pit timing screen in step with a live race. The client worker's responses set the race
 * state, clock and entry data here, and a shared heartbeat moves the clocks forward locally
 * between server updates. Race state and flag together choose one status message, one colour and
 * one visible icon. Pit slot view models are merged, added, removed and re-sorted on the UI
 * synchronization context captured in the constructor, so the constructor must run on that thread.
 * Initialize and Unload subscribe and unsubscribe the same set of global and client worker events,
 * so changes to one must be made in the other.
 */
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.Logging;
using TorteRex.RaceVision.Model;
using TorteRex.RaceVision.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using DeviceEnums = TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.RaceVision.ViewModel
{
    public class PitTimingViewModel : ViewModelBase
    {
        //Properties
        public String PrimaryForegroundColor
        {
            // Colours are read from the global settings on every get and are not cached;
            // GeneralSettingChanged re-notifies all three so bindings pick up new values.
            get { return RaceVisionGlobal.PrimaryForegroundColor; }
        }
        public String PrimaryBackgroundColor
        {
            get { return RaceVisionGlobal.PrimaryBackgroundColor; }
        }
        public String LiveContentBackgroundColor
        {
            get { return RaceVisionGlobal.LiveContentBackgroundColor; }
        }

        /// <summary>
        /// Set from every live race state response, whether or not the value changed on the server.
        /// </summary>
        private bool _isPermanentNumberVisible;
        public bool IsPermanentNumberVisible
        {
            get { return _isPermanentNumberVisible; }
            set
            {
                if (_isPermanentNumberVisible != value)
                {
                    _isPermanentNumberVisible = value;
                    NotifyPropertyChanged("IsPermanentNumberVisible");
                }
            }
        }

        /// <summary>
        /// Schedules work onto the synchronization context current when the constructor ran, so
        /// collection changes from response handlers reach the bound ObservableCollection on the UI
        /// thread.
        /// </summary>
        private TaskFactory _uiTaskFactory;
        /// <summary>
        /// Drives the status message in UpdateRaceState, the clock rules in TickRaceInformation and
        /// the visibility and text of the time displays.
        /// </summary>
        private RaceState _raceState;
        public RaceState RaceState
        {
            get { return _raceState; }
            set
            {
                if (_raceState != value)
                {
                    _raceState = value;
                    NotifyPropertyChanged("RaceState");
                }
            }
        }

        /// <summary>
        /// Set while a heartbeat is being handled, so a heartbeat that arrives during that work is
        /// dropped instead of running both ticks again.
        /// </summary>
        private bool _heartbeatProcessing;
        /// <summary>
        /// Time of the last completed heartbeat; each tick adds the span since this moment to
        /// whichever clock is running, so it must be reset after every tick.
        /// </summary>
        private DateTime _lastTick;

        /// <summary>
        /// Written only by TickRaceInformation, so it follows the race state one heartbeat late.
        /// </summary>
        private bool _isRaceRunning;
        public bool IsRaceRunning
        {
            get { return _isRaceRunning; }
            set
            {
                if (_isRaceRunning != value)
                {
                    _isRaceRunning = value;
                    NotifyPropertyChanged("IsRaceRunning");
                }
            }
        }
        public bool IsTimeUntilStartVisible
        {
            get
            {
                // True only in the two pre-start states (WaitingForDriversCrossLoop, DriversReady)
                // and only while a countdown value exists; NoRaceLoaded still ticks the countdown
                // but never shows it.
                if (IsRaceStateShowingTimeUntilStart() && _timeUntilStart.HasValue)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Comes from each time sync and gates the local countdown: while false,
        /// TickRaceInformation leaves _timeUntilStart unchanged.
        /// </summary>
        private bool _isTimerRunning;
        public bool IsTimerRunning
        {
            get { return _isTimerRunning; }
            set
            {
                if (_isTimerRunning != value)
                {
                    _isTimerRunning = value;
                    NotifyPropertyChanged("IsTimerRunning");
                }
            }
        }
        /// <summary>
        /// Countdown to the start; null means no countdown. It is set from each time sync and
        /// cleared by the heartbeat once the race is running or finished.
        /// </summary>
        private TimeSpan? _timeUntilStart;
        public String TimeUntilStartDisplay
        {
            get
            {
                if (_timeUntilStart.HasValue)
                {
                    // The countdown is passed through the round-down helper before it is
                    // formatted.
                    return DisplayHelper.RoundDownTimeSpan(_timeUntilStart.Value).ToStringSecondsDynamic(0, true);
                }

                // With no countdown the display shows a zero span formatted the same way, not an
                // empty string.
                return DisplayHelper.RoundDownTimeSpan(new TimeSpan()).ToStringSecondsDynamic(0, true);
            }
        }
        /// <summary>
        /// Both come from each time sync; between syncs only _timeElapsed grows, through the
        /// heartbeat.
        /// </summary>
        private TimeSpan _raceLength;
        private TimeSpan _timeElapsed;
        public String TimeLeftDisplay
        {
            // Remaining time is length minus elapsed, for example 10:00 minus 3:20 gives 6:40.
            // Once elapsed passes the length, a negative span goes to the helper.
            get { return DisplayHelper.RoundDownTimeSpan(_raceLength.Subtract(_timeElapsed)).ToStringSecondsDynamic(0, true); }
        }
        public String TimeElapsedDisplay
        {
            get
            {
                // Elapsed uses the round-up helper. With no race loaded it shows a zero span, even
                // if a stale elapsed value is still held.
                if (_raceState != RaceState.NoRaceLoaded)
                {
                    return DisplayHelper.RoundUpTimeSpan(_timeElapsed).ToStringSecondsDynamic(0, true);
                }

                return DisplayHelper.RoundUpTimeSpan(new TimeSpan()).ToStringSecondsDynamic(0, true);
            }
        }
        public TimeSpan RaceLength
        {
            get { return _raceLength; }
        }
        /// <summary>
        /// Taken from each time sync so the view can choose between time-based and lap-based
        /// displays.
        /// </summary>
        private LengthType _lengthType;
        public LengthType LengthType
        {
            get { return _lengthType; }
            set
            {
                if (_lengthType != value)
                {
                    _lengthType = value;
                    NotifyPropertyChanged("LengthType");
                }
            }
        }

        /// <summary>
        /// Only set by time syncs; the heartbeat does not count laps.
        /// </summary>
        private long _lapsLeft;
        public long LapsLeft
        {
            get { return _lapsLeft; }
            set
            {
                if (_lapsLeft != value)
                {
                    _lapsLeft = value;
                    NotifyPropertyChanged("LapsLeft");
                }
            }
        }
        /// <summary>
        /// Starts as Green in Initialize and is replaced by each time sync. It picks the message in
        /// the staggered-start, racing and timer-finished states.
        /// </summary>
        private FlagType _flagType;

        private bool _isInCaution;
        public bool IsInCaution
        {
            get { return _isInCaution; }
            set
            {
                if (_isInCaution != value)
                {
                    _isInCaution = value;
                    NotifyPropertyChanged("IsInCaution");
                }
            }
        }
        /// <summary>
        /// Grows on the heartbeat instead of _timeElapsed while IsInCaution is true, and is
        /// overwritten by each time sync.
        /// </summary>
        private TimeSpan _cautionElapsed;
        private bool _isClockPausedUnderCaution;
        public String CautionElapsedDisplay
        {
            get
            {
                if (_raceState != RaceState.NoRaceLoaded)
                {
                    // A zero caution time yields null, not "0", so the view can hide the caution
                    // readout until a caution has started.
                    if (_cautionElapsed == TimeSpan.Zero)
                    {
                        return null;
                    }

                    return _cautionElapsed.ToStringSecondsDynamic(0, true);
                }

                return null;
            }
        }

        private String _roundName;
        public String RoundName
        {
            get { return _roundName; }
            set
            {
                if (_roundName != value)
                {
                    _roundName = value;
                    NotifyPropertyChanged("RoundName");
                }
            }
        }
        /// <summary>
        /// Starts at -1 so the first race state response always counts as a race change in
        /// CheckForRaceChange.
        /// </summary>
        private long _raceLID = -1;
        private String _raceName;
        public String RaceName
        {
            get { return _raceName; }
            set
            {
                if (_raceName != value)
                {
                    _raceName = value;
                    NotifyPropertyChanged("RaceName");
                }
            }
        }
        private String _raceOrderNumber;
        public String RaceOrderNumber
        {
            get { return _raceOrderNumber; }
            set
            {
                if (_raceOrderNumber != value)
                {
                    _raceOrderNumber = value;
                    NotifyPropertyChanged("RaceOrderNumber");
                }
            }
        }
        private String _raceClassName;
        public String RaceClassName
        {
            get { return _raceClassName; }
            set
            {
                if (_raceClassName != value)
                {
                    _raceClassName = value;
                    NotifyPropertyChanged("RaceClassName");
                }
            }
        }
        private String _raceClassColor;
        public String RaceClassColor
        {
            get
            {
                // A null class colour falls back to a fixed colour string, so bindings never get
                // null here.
                if (_raceClassColor == null)
                    return "#01B2F0";

                return _raceClassColor;
            }
            set
            {
                if (_raceClassColor != value)
                {
                    _raceClassColor = value;
                    NotifyPropertyChanged("RaceClassColor");
                }
            }
        }
        private String _raceClassInformation;
        public String RaceClassInformation
        {
            get { return _raceClassInformation; }
            set
            {
                if (_raceClassInformation != value)
                {
                    _raceClassInformation = value;
                    NotifyPropertyChanged("RaceClassInformation");
                }
            }
        }

        /// <summary>
        /// RaceMessageColor, the four icon flags and RaceMessage are written only by
        /// UpdateRaceState and UpdateRaceStateRacing, which set every icon in each branch.
        /// </summary>
        private String _raceMessageColor;
        public String RaceMessageColor
        {
            get { return _raceMessageColor; }
            set
            {
                if (_raceMessageColor != value)
                {
                    _raceMessageColor = value;
                    NotifyPropertyChanged("RaceMessageColor");
                }
            }
        }
        private bool _raceMessageIconGreenVisible;
        public bool RaceMessageIconGreenVisible
        {
            get { return _raceMessageIconGreenVisible; }
            set
            {
                if (_raceMessageIconGreenVisible != value)
                {
                    _raceMessageIconGreenVisible = value;
                    NotifyPropertyChanged("RaceMessageIconGreenVisible");
                }
            }
        }
        private bool _raceMessageIconYellowVisible;
        public bool RaceMessageIconYellowVisible
        {
            get { return _raceMessageIconYellowVisible; }
            set
            {
                if (_raceMessageIconYellowVisible != value)
                {
                    _raceMessageIconYellowVisible = value;
                    NotifyPropertyChanged("RaceMessageIconYellowVisible");
                }
            }
        }
        private bool _raceMessageIconRedVisible;
        public bool RaceMessageIconRedVisible
        {
            get { return _raceMessageIconRedVisible; }
            set
            {
                if (_raceMessageIconRedVisible != value)
                {
                    _raceMessageIconRedVisible = value;
                    NotifyPropertyChanged("RaceMessageIconRedVisible");
                }
            }
        }
        private bool _raceMessageIconCheckeredFlagVisible;
        public bool RaceMessageIconCheckeredFlagVisible
        {
            get { return _raceMessageIconCheckeredFlagVisible; }
            set
            {
                if (_raceMessageIconCheckeredFlagVisible != value)
                {
                    _raceMessageIconCheckeredFlagVisible = value;
                    NotifyPropertyChanged("RaceMessageIconCheckeredFlagVisible");
                }
            }
        }
        private String _raceMessage;
        public String RaceMessage
        {
            get { return _raceMessage; }
            set
            {
                if (_raceMessage != value)
                {
                    _raceMessage = value;
                    NotifyPropertyChanged("RaceMessage");
                }
            }
        }

        /// <summary>
        /// Holds one slot per active pit entry. UpdateLiveRaceState replaces it with an empty
        /// collection when the round or race name changes, and entry responses refill it.
        /// </summary>
        private ObservableCollection<PitTimingSlotViewModel> _pitTimingSlotViewModels;
        public ObservableCollection<PitTimingSlotViewModel> PitTimingSlotViewModels
        {
            get { return _pitTimingSlotViewModels; }
            set
            {
                if (_pitTimingSlotViewModels != value)
                {
                    _pitTimingSlotViewModels = value;
                    NotifyPropertyChanged("PitTimingSlotViewModels");
                }
            }
        }
        /// <summary>
        /// Taken from each race state response and read by ResortPitTimingSlots to decide whether
        /// slots are grouped by class before pit lane time.
        /// </summary>
        private RaceClassSortingType _raceClassSortingType;
        private StartType _startType;
        private bool _isDragRaceResultVisible;

        /// <summary>
        /// Both scales are set together by UpdateDisplayZoom and always hold the same value.
        /// </summary>
        private float _scaleX;
        public float ScaleX
        {
            get { return _scaleX; }
            set
            {
                if (_scaleX != value)
                {
                    _scaleX = value;
                    NotifyPropertyChanged("ScaleX");
                }
            }
        }
        private float _scaleY;
        public float ScaleY
        {
            get { return _scaleY; }
            set
            {
                if (_scaleY != value)
                {
                    _scaleY = value;
                    NotifyPropertyChanged("ScaleY");
                }
            }
        }

        public DeviceEnums.DriverDisplayType DriverDisplayType
        {
            // Read live from global settings; LiveSettingChange re-notifies it.
            get { return RaceVisionGlobal.DriverDisplayType; }
        }

        //Methods
        public PitTimingViewModel() : base()
        {
            // Must be built before Initialize, because Initialize can end in handlers that queue
            // work on this factory, and it must be built on the UI thread:
            // FromCurrentSynchronizationContext throws when no context is current.
            _uiTaskFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
            Initialize();
        }

        public void NavigateTo()
        {
            // Each time the screen is shown, a fresh state, time sync and entry list are requested
            // instead of trusting values held while the screen was away.
            UpdateAll();
        }

        public void Unload()
        {
            // Detaches every handler that Initialize attached. Without this call the global events
            // keep a reference to this instance, and it keeps handling heartbeats and responses
            // after the screen is gone.
            RaceVisionGlobal.HeartbeatTimerElapsed -= RaceVisionGlobal_HeartbeatTimerElapsed;
            RaceVisionGlobal.GeneralSettingChanged -= RaceVisionGlobal_GeneralSettingChanged;
            RaceVisionGlobal.LiveSettingChange -= RaceVisionGlobal_LiveSettingChange;
            RaceVisionGlobal.PitTimingSettingChanged -= RaceVisionGlobal_PitTimingSettingChanged;
            RaceVisionGlobal.ClientWorker.LoginResponse -= ClientWorker_LoginResponse;
            RaceVisionGlobal.ClientWorker.LivePracticeStateResponse -= ClientWorker_LivePracticeStateResponse;
            RaceVisionGlobal.ClientWorker.LivePracticeSessionResponse -= ClientWorker_LivePracticeSessionResponse;
            RaceVisionGlobal.ClientWorker.LivePracticeTimeSyncResponse -= ClientWorker_LivePracticeTimeSyncResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceEntryResponse -= ClientWorker_LiveRaceEntryResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceStateResponse -= ClientWorker_LiveRaceStateResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceTimeSyncResponse -= ClientWorker_LiveRaceTimeSyncResponse;
        }

        public void RemovePitTimingSlotViewModel(PitTimingSlotViewModel pitTimingSlotViewModel)
        {
            // The removal is queued on the UI context, so this returns before the slot is actually
            // gone.
            _uiTaskFactory.StartNew(() =>
            {
                PitTimingSlotViewModels.Remove(pitTimingSlotViewModel);
            });
        }

        private void Initialize()
        {
            // Starting _lastTick now stops the first heartbeat from adding the time since an
            // earlier moment to a clock.
            _lastTick = DateTime.Now;
            _heartbeatProcessing = false;
            // The backing field is assigned directly, so no change notification is raised during
            // construction.
            _pitTimingSlotViewModels = new ObservableCollection<PitTimingSlotViewModel>();

            // Scale is computed before any binding reads it, and the status message is built from
            // the default race state with a Green flag.
            UpdateDisplayZoom();

            _flagType = FlagType.Green;
            UpdateRaceState();

            // Handlers are attached last, so no heartbeat or response can reach this instance
            // before its fields are ready.
            RaceVisionGlobal.HeartbeatTimerElapsed += RaceVisionGlobal_HeartbeatTimerElapsed;
            RaceVisionGlobal.GeneralSettingChanged += RaceVisionGlobal_GeneralSettingChanged;
            RaceVisionGlobal.LiveSettingChange += RaceVisionGlobal_LiveSettingChange;
            RaceVisionGlobal.PitTimingSettingChanged += RaceVisionGlobal_PitTimingSettingChanged;
            RaceVisionGlobal.ClientWorker.LoginResponse += ClientWorker_LoginResponse;
            RaceVisionGlobal.ClientWorker.LivePracticeStateResponse += ClientWorker_LivePracticeStateResponse;
            RaceVisionGlobal.ClientWorker.LivePracticeSessionResponse += ClientWorker_LivePracticeSessionResponse;
            RaceVisionGlobal.ClientWorker.LivePracticeTimeSyncResponse += ClientWorker_LivePracticeTimeSyncResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceEntryResponse += ClientWorker_LiveRaceEntryResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceStateResponse += ClientWorker_LiveRaceStateResponse;
            RaceVisionGlobal.ClientWorker.LiveRaceTimeSyncResponse += ClientWorker_LiveRaceTimeSyncResponse;
        }

        private void UpdateAll()
        {
            // Three separate requests; their responses arrive through the matching handlers in any
            // order, and each update method copes with the others not having run yet.
            RaceVisionGlobal.ClientWorker.SendLiveRaceStateRequest(new LiveRaceStateRequest());
            RaceVisionGlobal.ClientWorker.SendLiveRaceTimeSyncRequest(new LiveRaceTimeSyncRequest());
            RaceVisionGlobal.ClientWorker.SendLiveRaceEntryRequest(new LiveRaceEntryRequest());
        }

        private void UpdateLivePracticeState(LivePracticeStateResponse livePracticeStateResponse)
        {
        }

        private void UpdateLivePracticeSession(LivePracticeSessionResponse livePracticeSessionResponse)
        {
        }

        private void UpdateLivePracticeTimeSync(LivePracticeTimeSyncResponse livePracticeTimeSyncResponse)
        {
        }

        private void UpdateLiveRaceState(LiveRaceStateResponse liveRaceStateResponse)
        {
            // A response with no payload is ignored and leaves the current state shown.
            if (liveRaceStateResponse == null)
            {
                return;
            }

            // Permanent numbers are refreshed before anything else so the slots show the right
            // number scheme.
            IsPermanentNumberVisible = liveRaceStateResponse.IsUsingPermanentCarNumbers;

            // The state is converted and assigned before UpdateRaceState runs, so the message
            // built next matches the new state.
            RaceState raceState = ConvertServiceRaceDisplayStateToRaceState(liveRaceStateResponse.RaceDisplayState);
            if (_raceState != raceState)
            {
                RaceState = raceState;
            }

            UpdateRaceState();

            // This comparison must happen before RoundName and RaceName are overwritten below. A
            // different round or race name drops every slot so entries from the previous race are
            // not shown. The first response always does this, because both names start null.
            if (RoundName != liveRaceStateResponse.RoundLetterTypeOrderNumberDisplay ||
                RaceName != liveRaceStateResponse.RaceName)
            {
                PitTimingSlotViewModels = new ObservableCollection<PitTimingSlotViewModel>();
            }

            // The new race ID is checked after the names, and a new ID sends a request for entries
            // of the race before it.
            RoundName = liveRaceStateResponse.RoundLetterTypeOrderNumberDisplay;
            RaceName = liveRaceStateResponse.RaceName;
            RaceOrderNumber = liveRaceStateResponse.RaceOrderNumber.ToString();
            CheckForRaceChange(liveRaceStateResponse.RaceLID);

            // Class data and sorting type are stored here; the sorting type takes effect on the
            // next entry merge, not now.
            RaceClassName = liveRaceStateResponse.RaceClassName;
            RaceClassColor = liveRaceStateResponse.RaceClassColor;
            RaceClassInformation = liveRaceStateResponse.RaceClassInformation;
            _raceClassSortingType = liveRaceStateResponse.RaceClassSortingType;
            _startType = liveRaceStateResponse.StartType;
            _isDragRaceResultVisible = liveRaceStateResponse.IsDragRaceResultVisible;

            // State changes alter which time displays are visible, so all time properties are
            // re-notified.
            NotifyAllTime();
        }

        private void CheckForRaceChange(long raceLID)
        {
            // Only a change of race ID sends a request. Repeated responses for the same race send
            // nothing, and the first response always sends one because _raceLID starts at -1.
            if (_raceLID != raceLID)
            {
                // The new race ID is passed as LastRaceLID, and the stored ID is updated only
                // after the request is sent.
                RaceEntryByRacePriorRequest raceEntryByRacePriorRequest = new RaceEntryByRacePriorRequest();
                raceEntryByRacePriorRequest.LastRaceLID = raceLID;
                RaceVisionGlobal.ClientWorker.SendRaceEntryByRacePriorRequest(raceEntryByRacePriorRequest);

                _raceLID = raceLID;
            }
        }

        private void UpdateLiveRaceEntry(LiveRaceEntryResponse liveRaceEntryResponse)
        {
            if (liveRaceEntryResponse == null)
            {
                return;
            }

            // The null check runs on the caller's thread. The merge itself is queued on the UI
            // context and reads the field again, so it works on whichever collection is current
            // when it runs.
            if (_pitTimingSlotViewModels == null)
            {
                return;
            }

            _uiTaskFactory.StartNew(() =>
                {
                    // Pass one: update slots already present and add slots for new entries. An
                    // entry not yet shown gets a slot only when its pit lane is active, but an
                    // existing slot is still updated even if its entry is no longer active.
                    foreach (LiveRaceEntry liveRaceEntry in liveRaceEntryResponse.LiveRaceEntries)
                    {
                        // Slots are matched by RaceEntryLID. If the response lists one ID twice,
                        // the first copy creates the slot and the second updates it.
                        PitTimingSlotViewModel pitTimingSlotViewModel = _pitTimingSlotViewModels.Where(x => x.RaceEntryLID == liveRaceEntry.RaceEntryLID).FirstOrDefault();
                        if (pitTimingSlotViewModel != null)
                        {
                            pitTimingSlotViewModel.UpdateRaceDriverInformation(liveRaceEntry);
                        }
                        else
                        {
                            if (liveRaceEntry.PitLaneIsActive)
                            {
                                PitTimingSlotViewModels.Add(new PitTimingSlotViewModel(this, liveRaceEntry));
                            }
                        }
                    }

                    // Pass two iterates a copy, because removing from the collection while
                    // enumerating it would throw. Any slot whose RaceEntryLID is absent from the
                    // response is removed. For example, slots {A, B} and a response {B active, C
                    // inactive, D active} end as {B, D}.
                    foreach (PitTimingSlotViewModel pitTimingSlotViewModel in _pitTimingSlotViewModels.ToArray())
                    {
                        if (!liveRaceEntryResponse.LiveRaceEntries.Where(x => x.RaceEntryLID == pitTimingSlotViewModel.RaceEntryLID).Any())
                        {
                            PitTimingSlotViewModels.Remove(pitTimingSlotViewModel);
                        }
                    }

                    // Sorting happens after the merge so new slots take their place at once.
                    ResortPitTimingSlots();
                });
        }

        private void UpdateLiveRaceTimeSync(LiveRaceTimeSyncResponse liveRaceTimeSyncResponse)
        {
            if (liveRaceTimeSyncResponse == null)
            {
                return;
            }

            // The server values overwrite whatever the heartbeat has built up locally, so the
            // local clocks only fill the gaps between syncs.
            IsTimerRunning = liveRaceTimeSyncResponse.IsTimerRunning;
            _timeUntilStart = liveRaceTimeSyncResponse.TimeUntilStart;

            LengthType = liveRaceTimeSyncResponse.LengthType;
            _raceLength = liveRaceTimeSyncResponse.RaceLength;
            // Elapsed time and laps are taken whole from the response; a sync earlier than the
            // local estimate moves the display back.
            _timeElapsed = liveRaceTimeSyncResponse.TimeElapsed;
            LapsLeft = liveRaceTimeSyncResponse.LapsLeft;

            // The flag is stored before UpdateRaceState runs so the message matches the new flag.
            _flagType = liveRaceTimeSyncResponse.FlagType;
            IsInCaution = liveRaceTimeSyncResponse.IsInCaution;
            _cautionElapsed = liveRaceTimeSyncResponse.CautionElapsed;
            _isClockPausedUnderCaution = liveRaceTimeSyncResponse.IsClockPausedUnderCaution;

            // The status message is rebuilt because flag or caution may have changed without a
            // state change.
            UpdateRaceState();
            NotifyAllTime();
        }

        private RaceState ConvertServiceRaceDisplayStateToRaceState(DeviceEnums.RaceDisplayState raceDisplayState)
        {
            // Each service display state maps to the local state of the same name.
            switch (raceDisplayState)
            {
                case DeviceEnums.RaceDisplayState.Unknown:
                    {
                        return RaceState.Unknown;
                    }
                case DeviceEnums.RaceDisplayState.BumpUpSelection:
                    {
                        return RaceState.BumpUpSelection;
                    }
                case DeviceEnums.RaceDisplayState.DriversReady:
                    {
                        return RaceState.DriversReady;
                    }
                case DeviceEnums.RaceDisplayState.NoRaceLoaded:
                    {
                        return RaceState.NoRaceLoaded;
                    }
                case DeviceEnums.RaceDisplayState.RaceFinished:
                    {
                        return RaceState.RaceFinished;
                    }
                case DeviceEnums.RaceDisplayState.RaceTimerFinsihedWaitingForDrivers:
                    {
                        return RaceState.RaceTimerFinsihedWaitingForDrivers;
                    }
                case DeviceEnums.RaceDisplayState.Racing:
                    {
                        return RaceState.Racing;
                    }
                case DeviceEnums.RaceDisplayState.StaggeredStartAwaitingAllToPassLoop:
                    {
                        return RaceState.StaggeredStartAwaitingAllToPassLoop;
                    }
                case DeviceEnums.RaceDisplayState.WaitingForDriversCrossLoop:
                    {
                        return RaceState.WaitingForDriversCrossLoop;
                    }
            }

            // Any service value not listed above becomes Unknown, which shows the same red no-race
            // message as NoRaceLoaded.
            return RaceState.Unknown;
        }

        private void UpdateRaceState()
        {
            // Every branch sets the colour, exactly one visible icon and the message together, so
            // the view never shows a mix of two states.
            switch (_raceState)
            {
                // Unknown and NoRaceLoaded share one red message, with the driver wording taken
                // from DisplayHelper.DriverDisplay.
                case RaceState.Unknown:
                case RaceState.NoRaceLoaded:
                    {
                        RaceMessageColor = "Red";
                        RaceMessageIconGreenVisible = false;
                        RaceMessageIconYellowVisible = false;
                        RaceMessageIconRedVisible = true;
                        RaceMessageIconCheckeredFlagVisible = false;
                        RaceMessage = String.Format("No race or {0} in the race.  The race can not be loaded", DisplayHelper.DriverDisplay(false, true));
                        break;
                    }
                case RaceState.WaitingForDriversCrossLoop:
                    {
                        RaceMessageColor = "#AAAA00";
                        RaceMessageIconGreenVisible = false;
                        RaceMessageIconYellowVisible = true;
                        RaceMessageIconRedVisible = false;
                        RaceMessageIconCheckeredFlagVisible = false;
                        RaceMessage = String.Format("Waiting for {0} to cross the loop", DisplayHelper.DriverDisplay(false, true));
                        break;
                    }
                case RaceState.DriversReady:
                    {
                        RaceMessageColor = "Green";
                        RaceMessageIconGreenVisible = true;
                        RaceMessageIconYellowVisible = false;
                        RaceMessageIconRedVisible = false;
                        RaceMessageIconCheckeredFlagVisible = false;
                        RaceMessage = "Ready to start race";
                        break;
                    }
                case RaceState.StaggeredStartAwaitingAllToPassLoop:
                    {
                        // Inside the staggered start the flag picks the message. A flag other than
                        // Green, Yellow or Red matches no case and leaves the previous message in
                        // place.
                        switch (_flagType)
                        {
                            case FlagType.Green:
                                {
                                    RaceMessageColor = "#AAAA00";
                                    RaceMessageIconGreenVisible = false;
                                    RaceMessageIconYellowVisible = true;
                                    RaceMessageIconRedVisible = false;
                                    RaceMessageIconCheckeredFlagVisible = false;
                                    RaceMessage = String.Format("Waiting for the {0}(s) to all cross the loop for their staggered start", DisplayHelper.DriverDisplay(false, false));
                                    break;
                                }
                            case FlagType.Yellow:
                                {
                                    RaceMessageColor = "#999900";
                                    RaceMessageIconGreenVisible = false;
                                    RaceMessageIconYellowVisible = true;
                                    RaceMessageIconRedVisible = false;
                                    RaceMessageIconCheckeredFlagVisible = false;
                                    RaceMessage = "Yellow Flag - Caution on the track";
                                    break;
                                }
                            case FlagType.Red:
                                {
                                    RaceMessageColor = "Red";
                                    RaceMessageIconGreenVisible = false;
                                    RaceMessageIconYellowVisible = false;
                                    RaceMessageIconRedVisible = true;
                                    RaceMessageIconCheckeredFlagVisible = false;
                                    RaceMessage = "Red Flag - Caution on the track";
                                    break;
                                }
                        }
                        break;
                    }
                case RaceState.Racing:
                    {
                        // Racing uses the same flag rules, kept in a separate method.
                        UpdateRaceStateRacing();
                        break;
                    }
                case RaceState.RaceTimerFinsihedWaitingForDrivers:
                    {
                        // Same flag handling as the staggered start: Green waits for drivers to
                        // finish, Yellow and Red show the caution messages, and any other flag
                        // value changes nothing.
                        switch (_flagType)
                        {
                            case FlagType.Green:
                                {
                                    RaceMessageColor = "#AAAA00";
                                    RaceMessageIconGreenVisible = false;
                                    RaceMessageIconYellowVisible = true;
                                    RaceMessageIconRedVisible = false;
                                    RaceMessageIconCheckeredFlagVisible = false;
                                    RaceMessage = String.Format("Waiting for {0} to finish", DisplayHelper.DriverDisplay(false, true));
                                    break;
                                }
                            case FlagType.Yellow:
                                {
                                    RaceMessageColor = "#999900";
                                    RaceMessageIconGreenVisible = false;
                                    RaceMessageIconYellowVisible = true;
                                    RaceMessageIconRedVisible = false;
                                    RaceMessageIconCheckeredFlagVisible = false;
                                    RaceMessage = "Yellow Flag - Caution on the track";
                                    break;
                                }
                            case FlagType.Red:
                                {
                                    RaceMessageColor = "Red";
                                    RaceMessageIconGreenVisible = false;
                                    RaceMessageIconYellowVisible = false;
                                    RaceMessageIconRedVisible = true;
                                    RaceMessageIconCheckeredFlagVisible = false;
                                    RaceMessage = "Red Flag - Caution on the track";
                                    break;
                                }
                        }
                        break;
                    }
                // Bump-up selection always shows the yellow waiting message, whatever the flag.
                case RaceState.BumpUpSelection:
                    {
                        RaceMessageColor = "#AAAA00";
                        RaceMessageIconGreenVisible = false;
                        RaceMessageIconYellowVisible = true;
                        RaceMessageIconRedVisible = false;
                        RaceMessageIconCheckeredFlagVisible = false;
                        RaceMessage = "Waiting for selection of bump-ups To finish";
                        break;
                    }
                // A finished race shows only the checkered icon, in gray, whatever the flag.
                case RaceState.RaceFinished:
                    {
                        RaceMessageColor = "Gray";
                        RaceMessageIconGreenVisible = false;
                        RaceMessageIconYellowVisible = false;
                        RaceMessageIconRedVisible = false;
                        RaceMessageIconCheckeredFlagVisible = true;
                        RaceMessage = "Race is finished";
                        break;
                    }
            }
        }

        private void UpdateRaceStateRacing()
        {
            // A flag value other than the three handled leaves the last message showing.
            switch (_flagType)
            {
                case FlagType.Green:
                    {
                        RaceMessageColor = "Green";
                        RaceMessageIconGreenVisible = true;
                        RaceMessageIconYellowVisible = false;
                        RaceMessageIconRedVisible = false;
                        RaceMessageIconCheckeredFlagVisible = false;
                        RaceMessage = "Green Flag - Racing in progress";
                        break;
                    }
                case FlagType.Yellow:
                    {
                        RaceMessageColor = "#999900";
                        RaceMessageIconGreenVisible = false;
                        RaceMessageIconYellowVisible = true;
                        RaceMessageIconRedVisible = false;
                        RaceMessageIconCheckeredFlagVisible = false;
                        RaceMessage = "Yellow Flag - Caution on the track";
                        break;
                    }
                case FlagType.Red:
                    {
                        RaceMessageColor = "Red";
                        RaceMessageIconGreenVisible = false;
                        RaceMessageIconYellowVisible = false;
                        RaceMessageIconRedVisible = true;
                        RaceMessageIconCheckeredFlagVisible = false;
                        RaceMessage = "Red Flag - Caution on the track";
                        break;
                    }
            }
        }

        private void ResortPitTimingSlots()
        {
            // The default order is pit lane time, ascending. OrderBy is stable, so slots with
            // equal times keep their current relative order.
            var raceDriversListTemp = _pitTimingSlotViewModels.OrderBy(x => x.PitLaneTime).ToList();

            // For this sorting type slots are grouped by class ID first, then ordered by pit lane
            // time within each class, and the default list above is discarded.
            if (_raceClassSortingType == RaceClassSortingType.RaceClassLIDRaceDriverPoints)
            {
                raceDriversListTemp = _pitTimingSlotViewModels.OrderBy(x => x.RaceClassLID).ThenBy(x => x.PitLaneTime).ToList();
            }

            // Passing true makes the moves run through the application dispatcher even when
            // already on the UI thread; Dispatcher.Invoke on its own thread runs the work
            // immediately.
            SortRaceOnUIThread(raceDriversListTemp, true);

            // Extra notification after the in-place moves, so bindings on the whole property are
            // told too.
            NotifyPropertyChanged("PitTimingSlotViewModels");
        }

        private void SortRaceOnUIThread(System.Collections.Generic.List<PitTimingSlotViewModel> sortedPitTimingSlotViewModels, Boolean forceUIThread)
        {
            if (forceUIThread)
            {
                RaceVisionGlobal.App.Dispatcher.Invoke(() =>
                    {
                        // Each step moves the item that belongs at position count into that spot,
                        // so positions 0 to count always hold the sorted prefix. For example [C,
                        // A, B] becomes [A, C, B] at step 0, then [A, B, C] at step 1, with no
                        // move at step 2. Items already in place cost no Move, and the list must
                        // hold exactly the collection's items.
                        for (int count = 0; count < sortedPitTimingSlotViewModels.Count(); count++)
                        {
                            if (_pitTimingSlotViewModels.IndexOf(sortedPitTimingSlotViewModels[count]) != count)
                            {
                                _pitTimingSlotViewModels.Move(_pitTimingSlotViewModels.IndexOf(sortedPitTimingSlotViewModels[count]), count);
                            }
                        }
                    });
            }
            else
            {
                // Same in-place move loop, run on the caller's thread.
                for (int count = 0; count < sortedPitTimingSlotViewModels.Count(); count++)
                {
                    if (_pitTimingSlotViewModels.IndexOf(sortedPitTimingSlotViewModels[count]) != count)
                    {
                        _pitTimingSlotViewModels.Move(_pitTimingSlotViewModels.IndexOf(sortedPitTimingSlotViewModels[count]), count);
                    }
                }
            }
        }

        private Boolean IsRaceStateShowingTimeUntilStart()
        {
            // The countdown is shown only while drivers are gathering or ready, matching the
            // pre-start states in TickRaceInformation except NoRaceLoaded.
            if (_raceState == RaceState.WaitingForDriversCrossLoop ||
                _raceState == RaceState.DriversReady)
            {
                return true;
            }

            return false;
        }

        private void NotifyAllTime()
        {
            // All derived time properties are notified together, because each can depend on state,
            // countdown, elapsed and caution values.
            NotifyPropertyChanged("IsTimeUntilStartVisible");
            NotifyPropertyChanged("TimeUntilStartDisplay");
            NotifyPropertyChanged("TimeElapsedDisplay");
            NotifyPropertyChanged("TimeLeftDisplay");
            NotifyPropertyChanged("CautionElapsedDisplay");
        }

        private void TickRaceInformation()
        {
            try
            {
                // Each state decides which clock the span since _lastTick is added to. For
                // example, 250 ms after the last heartbeat, 250 ms comes off the countdown, or
                // goes onto elapsed or caution time.
                switch (_raceState)
                {
                    case RaceState.NoRaceLoaded:
                    case RaceState.WaitingForDriversCrossLoop:
                    case RaceState.DriversReady:
                        {
                            IsRaceRunning = false;
                            // The countdown runs down only while the server reports the timer
                            // running. It is not clamped at zero and can go negative until the
                            // next sync.
                            if (_timeUntilStart.HasValue && _isTimerRunning)
                            {
                                _timeUntilStart = _timeUntilStart.Value.Subtract(DateTime.Now.Subtract(_lastTick));
                            }
                            break;
                        }
                    // Once the race is underway the countdown is cleared. Caution and race time
                    // are exclusive: during a caution only the caution clock grows, so elapsed and
                    // time left stand still.
                    case RaceState.StaggeredStartAwaitingAllToPassLoop:
                    case RaceState.Racing:
                    case RaceState.RaceTimerFinsihedWaitingForDrivers:
                        {
                            IsRaceRunning = true;
                            _timeUntilStart = null;
                            if (IsInCaution)
                            {
                                _cautionElapsed = _cautionElapsed.Add(DateTime.Now.Subtract(_lastTick));
                            }
                            else
                            {
                                _timeElapsed = _timeElapsed.Add(DateTime.Now.Subtract(_lastTick));
                            }
                            break;
                        }
                    // Bump-up selection counts as running but advances no clock.
                    case RaceState.BumpUpSelection:
                        {
                            IsRaceRunning = true;
                            _timeUntilStart = null;
                            break;
                        }
                    // A finished race stops every clock and keeps the last values until a sync
                    // changes them.
                    case RaceState.RaceFinished:
                        {
                            IsRaceRunning = false;
                            _timeUntilStart = null;
                            break;
                        }
                }

                // Displays are re-notified on every heartbeat, even when no value changed.
                NotifyAllTime();
            }
            catch (Exception exception)
            {
                // An error is logged and swallowed so one bad tick does not stop the heartbeat
                // from updating slots.
                Logger.Log("TickRaceInformation Error", exception.ToString(), "ErrorLog.txt");
            }
        }

        private void TickRaceDriverInformation()
        {
            // The slots are ticked on the heartbeat's thread, not through the UI task factory.
            if (_pitTimingSlotViewModels == null)
            {
                return;
            }

            try
            {
                foreach (PitTimingSlotViewModel pitTimingSlotViewModel in _pitTimingSlotViewModels)
                {
                    // Each slot runs its own Tick. An exception in one slot is logged and ends the
                    // loop, so later slots miss this heartbeat.
                    pitTimingSlotViewModel.Tick();
                }
            }
            catch (Exception exception)
            {
                Logger.Log("TickRaceDriverInformation Error", exception.ToString(), "ErrorLog.txt");
            }
        }

        private void UpdateDisplayZoom()
        {
            // The zoom setting maps to a scale of 0.5 plus 0.05 per step: zoom 0 gives 0.5, 10
            // gives 1.0 and 20 gives 1.5.
            ScaleX = 0.5f + (0.05f * RaceVisionGlobal.PitTimingDisplayZoom);
            ScaleY = 0.5f + (0.05f * RaceVisionGlobal.PitTimingDisplayZoom);
        }

        private void UpdatePitTimingSetting()
        {
            // The zoom is currently the only pit timing setting read here.
            UpdateDisplayZoom();
        }

        private void RaceVisionGlobal_HeartbeatTimerElapsed(object sender, EventArgs e)
        {
            // A heartbeat that arrives while the previous one is still running is skipped, and its
            // time is not lost, because _lastTick is left unchanged and the next tick covers it.
            if (_heartbeatProcessing == true)
            {
                return;
            }
            _heartbeatProcessing = true;

            try
            {
                // Race clocks are ticked before the slots, and _lastTick is reset only after both,
                // so a tick that fails at this level leaves the span to be added on the next
                // heartbeat.
                TickRaceInformation();
                TickRaceDriverInformation();

                _lastTick = DateTime.Now;
            }
            catch (Exception exception)
            {
                Logger.Log("RaceVisionGlobal_HeartbeatTimerElapsed Error", exception.ToString(), "ErrorLog.txt");
            }

            // The flag is cleared after the catch, so a failed heartbeat does not block later
            // ones.
            _heartbeatProcessing = false;
            return;
        }

        private void RaceVisionGlobal_GeneralSettingChanged(object sender, EventArgs e)
        {
            // These colour properties read global settings directly, so notifying them is all that
            // is needed to refresh the view.
            NotifyPropertyChanged("PrimaryForegroundColor");
            NotifyPropertyChanged("PrimaryBackgroundColor");
            NotifyPropertyChanged("LiveContentBackgroundColor");
        }

        private void RaceVisionGlobal_LiveSettingChange(object sender, EventArgs e)
        {
            // Only the notification is needed, because the property reads the global value on each
            // get.
            NotifyPropertyChanged("DriverDisplayType");
        }

        private void RaceVisionGlobal_PitTimingSettingChanged(object sender, EventArgs e)
        {
            // Routed through UpdatePitTimingSetting so further pit timing settings can be applied
            // in one place.
            UpdatePitTimingSetting();
        }

        private void ClientWorker_LoginResponse(object sender, EventArgs e)
        {
            // The event args must be ClientResponseEventArgs of LoginResponse, or the cast throws
            // InvalidCastException.
            LoginResponse loginResponse = ((ClientResponseEventArgs<LoginResponse>)e).Response;
            // After an accepted login, the race state, time sync and entries are requested again,
            // as on navigation.
            if (loginResponse.IsLoginAccepted)
            {
                UpdateAll();
            }
        }

        private void ClientWorker_LivePracticeSessionResponse(object sender, EventArgs e)
        {
            LivePracticeSessionResponse livePracticeSessionResponse = ((ClientResponseEventArgs<LivePracticeSessionResponse>)e).Response;
            UpdateLivePracticeSession(livePracticeSessionResponse);
        }

        private void ClientWorker_LivePracticeStateResponse(object sender, EventArgs e)
        {
            LivePracticeStateResponse livePracticeStateResponse = ((ClientResponseEventArgs<LivePracticeStateResponse>)e).Response;
            UpdateLivePracticeState(livePracticeStateResponse);
        }

        private void ClientWorker_LivePracticeTimeSyncResponse(object sender, EventArgs e)
        {
            LivePracticeTimeSyncResponse livePracticeTimeSyncResponse = ((ClientResponseEventArgs<LivePracticeTimeSyncResponse>)e).Response;
            UpdateLivePracticeTimeSync(livePracticeTimeSyncResponse);
        }

        private void ClientWorker_LiveRaceStateResponse(object sender, EventArgs e)
        {
            // The payload may be null; UpdateLiveRaceState ignores a null response.
            LiveRaceStateResponse liveRaceStateResponse = ((ClientResponseEventArgs<LiveRaceStateResponse>)e).Response;
            UpdateLiveRaceState(liveRaceStateResponse);
        }

        private void ClientWorker_LiveRaceEntryResponse(object sender, EventArgs e)
        {
            // The merge queued by UpdateLiveRaceEntry runs later on the UI context, after this
            // handler returns.
            LiveRaceEntryResponse liveRaceEntryResponse = ((ClientResponseEventArgs<LiveRaceEntryResponse>)e).Response;
            UpdateLiveRaceEntry(liveRaceEntryResponse);
        }

        private void ClientWorker_LiveRaceTimeSyncResponse(object sender, EventArgs e)
        {
            // Time sync payloads also go through a null check in the update method before any
            // field is touched.
            LiveRaceTimeSyncResponse liveRaceTimeSyncResponse = ((ClientResponseEventArgs<LiveRaceTimeSyncResponse>)e).Response;
            UpdateLiveRaceTimeSync(liveRaceTimeSyncResponse);
        }
    }
}
