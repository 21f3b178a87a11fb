/*
 * Runs the race-day time table on screen. It loads the selected event's time table, counts a clock
 * down, keeps text and colour properties ready for binding, and at zero can advance, start or
 * finish races through ScoringEngineGlobal. The timer is the pair _lastTimeSpanLeftToZero and
 * _lastTimerTickDateTime. When the public Tick is called from outside and the timer is running,
 * LoopRefresh measures the elapsed time, passes it through the private Tick to the per-mode
 * handlers, and then commits the new remaining time. TypeID 2 runs one countdown at a time, chosen
 * by _countdownBetweenRacesTimerType, while TypeID 3 steps through today's ordered detailed items
 * and also shows how far the table is ahead of or behind the wall clock. Start must run before
 * race events are handled, every load resets all timer state, and race-selection and running-state
 * changes are ignored until RaceScreenNavigatedTo has been called after that load.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Documents;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel.TimeTable
{
    /// <summary>
    /// Every setter below compares before it assigns and raises NotifyPropertyChanged only on a
    /// real change. The tick handlers can therefore reassign the same label or colour on every pass
    /// without flooding bindings with notices.
    /// </summary>
    public class TimeTableWorker : ViewModelBase
    {
        /// <summary>
        /// Each flag lets the matching catch block in the public Tick log its failure once; later
        /// failures of the same kind are swallowed on every tick. Nothing in this class clears
        /// them, so only the first clock error and the first loop error of a worker are reported.
        /// </summary>
        private bool _isErrorWithClockLogged = false;
        private bool _isErrorWithLoopRefreshLogged = false;

        /// <summary>
        /// Set to true by LoadEventTimeTable only for TypeID 2 and 3; no table, a child instance
        /// and TypeID 1 all hide it.
        /// </summary>
        public bool IsTimeTableVisible
        {
            get { return _isTimeTableVisible; }
            set
            {
                if (_isTimeTableVisible != value)
                {
                    _isTimeTableVisible = value;
                    NotifyPropertyChanged("IsTimeTableVisible");
                }
            }
        }
        private bool _isTimeTableVisible = false;

        /// <summary>
        /// Shown when a countdown or detailed item has been armed, and hidden again when a
        /// countdown ends or nothing applies. IsPausedVisible also reads this value.
        /// </summary>
        public bool IsTimeTableVCRButtonsVisible
        {
            get { return _isTimeTableVCRButtonsVisible; }
            set
            {
                if (_isTimeTableVCRButtonsVisible != value)
                {
                    _isTimeTableVCRButtonsVisible = value;
                    NotifyPropertyChanged("IsTimeTableVCRButtonsVisible");
                }
            }
        }
        private bool _isTimeTableVCRButtonsVisible = false;

        /// <summary>
        /// True only while the loaded table has TypeID 2; set in the type branches of
        /// LoadEventTimeTable.
        /// </summary>
        public bool IsTimeTableCountdownsBetweenRaces
        {
            get { return _isTimeTableCountdownsBetweenRaces; }
            set
            {
                if (_isTimeTableCountdownsBetweenRaces != value)
                {
                    _isTimeTableCountdownsBetweenRaces = value;
                    NotifyPropertyChanged("IsTimeTableCountdownsBetweenRaces");
                }
            }
        }
        private bool _isTimeTableCountdownsBetweenRaces = false;

        /// <summary>
        /// True only while the loaded table has TypeID 3. RaceChange also reads it, to ignore
        /// selections of races that are already complete.
        /// </summary>
        public bool IsTimeTableDetailed
        {
            get { return _isTimeTableDetailed; }
            set
            {
                if (_isTimeTableDetailed != value)
                {
                    _isTimeTableDetailed = value;
                    NotifyPropertyChanged("IsTimeTableDetailed");
                }
            }
        }
        private bool _isTimeTableDetailed = false;

        /// <summary>
        /// The setter raises no change notice. The four race event handlers at the end of the class
        /// run their logic only while this is true; it starts true, and Initialize sets it back to
        /// true.
        /// </summary>
        public bool IsTimeTableLinkedToRaceScreen
        {
            get { return _isTimeTableLinkedToRaceScreen; }
            set
            {
                if (_isTimeTableLinkedToRaceScreen != value)
                {
                    _isTimeTableLinkedToRaceScreen = value;
                }
            }
        }
        private bool _isTimeTableLinkedToRaceScreen = true;

        /// <summary>
        /// Null when ScoringEngineGlobal.IsChild is set, when no event is selected, or when the
        /// data manager has no table for the event. Its TypeID selects the behaviour throughout: 1
        /// does nothing, 2 runs countdowns between races, 3 runs the detailed item list.
        /// </summary>
        private EventTimeTable _eventTimeTable = null;

        /// <summary>
        /// Latch set by RaceScreenNavigatedTo and cleared by every LoadEventTimeTable. While it is
        /// false, RaceChange and RaceRunningChange return without doing anything, so no countdown
        /// is armed from race events until the race screen has been shown after a load.
        /// </summary>
        private bool _isRaceScreenNavigatedTo = false;
        /// <summary>
        /// Last race LID and completion state seen by RaceChange, used to notice a real change;
        /// DetailedTimeTableGetNextItemRoundLIDRaceLID also writes the LID ahead of a forced race
        /// change.
        /// </summary>
        private long? _lastSelectedRaceLID = null;
        private bool _lastSelectedRaceIsComplete = false;
        /// <summary>
        /// Last value of ScoringEngineGlobal.IsRaceRunning seen by RaceRunningChange, so repeated
        /// notices with the same running state are ignored.
        /// </summary>
        private bool _lastIsRunningState = false;

        /// <summary>
        /// Also raises IsPausedVisible, because that property is derived from this flag.
        /// LoopRefresh only advances the clock while this is true.
        /// </summary>
        public bool IsTimerRunning
        {
            get { return _isTimerRunning; }
            set
            {
                if (_isTimerRunning != value)
                {
                    _isTimerRunning = value;
                    NotifyPropertyChanged("IsTimerRunning");
                    NotifyPropertyChanged("IsPausedVisible");
                }
            }
        }
        private bool _isTimerRunning = false;

        /// <summary>
        /// Recomputed on every running LoopRefresh pass. It is true for a TypeID 2 start-race
        /// countdown (timer type 2) or for a TypeID 3 warm-up item, and false for every other
        /// countdown.
        /// </summary>
        public bool IsTimerTimeUntilStart
        {
            get { return _isTimerTimeUntilStart; }
            set
            {
                if (_isTimerTimeUntilStart != value)
                {
                    _isTimerTimeUntilStart = value;
                    NotifyPropertyChanged("IsTimerTimeUntilStart");
                }
            }
        }
        private bool _isTimerTimeUntilStart = false;

        /// <summary>
        /// Derived from the table, the timer flag and the button flag. Example: with TypeID 2,
        /// timer stopped and buttons visible, it is false while a race is running and true once the
        /// race is no longer running; with the timer running it is always false.
        /// </summary>
        public bool IsPausedVisible
        {
            get 
            {
                if (_eventTimeTable == null)
                {
                    return false;
                }
                else
                {
                    if (!_isTimerRunning && _isTimeTableVCRButtonsVisible)
                    {
                        if (_eventTimeTable.TypeID == 2 && ScoringEngineGlobal.IsRaceRunning)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Remaining time as of _lastTimerTickDateTime. Rewind adds to it, fast forward subtracts,
        /// and it can go negative when a countdown passes zero without a zero action stopping it,
        /// which turns the clock red.
        /// </summary>
        private TimeSpan _lastTimeSpanLeftToZero = TimeSpan.Zero;
        /// <summary>
        /// DateTime.MinValue until the first load. Every place that arms or shifts the timer resets
        /// it to now, so the next elapsed measurement starts from that moment.
        /// </summary>
        private DateTime _lastTimerTickDateTime = DateTime.MinValue;

        /// <summary>
        /// Set from the selected race's IsComplete when the race changes, and set to true on load
        /// or when no race is selected. The next-race countdown refuses to run while it is true.
        /// Example: selecting a race that is already finished sets it to true, so finishing nothing
        /// new never advances automatically; selecting an unfinished race sets it to false, so
        /// finishing that race can count down to the next one.
        /// </summary>
        private bool _countdownBetweenRacesSelectedRaceAlreadyFinished;
        /// <summary>
        /// Which TypeID 2 countdown is armed: 0 none, 1 advance to the next race, 2 countdown to
        /// race start, 3 countdown to an automatic finish. LoadEventTimeTable resets it to 0.
        /// </summary>
        private long _countdownBetweenRacesTimerType;

        /// <summary>
        /// Today's items for the loaded TypeID 3 table, ordered by OrderNumber. Neighbours are
        /// found by OrderNumber plus or minus 1, not by index, so the numbers are expected to run
        /// consecutively. Index 0 and the last index mark the ends of the list. A synthetic
        /// countdown item may be inserted at index 0 when the first item has not started yet.
        /// </summary>
        private List<EventTimeTableDetailedItem> _eventTimeTableDetailedItems;
        /// <summary>
        /// The item whose duration the clock is counting; null until the race screen is navigated
        /// to after a load.
        /// </summary>
        private EventTimeTableDetailedItem? _currentEventTimeTableDetailedItem = null;
        /// <summary>
        /// The item after the current one, by OrderNumber + 1, shown as the "next" line; null at
        /// the end of the list.
        /// </summary>
        private EventTimeTableDetailedItem? _nextEventTimeTableDetailedItem = null;
        /// <summary>
        /// Signed distance between where the table should be by now and the wall clock; positive
        /// means ahead, negative means behind.
        /// </summary>
        private TimeSpan _detailedTimeTableTimeSpanOnSchedule;

        /// <summary>
        /// Label above the clock; LoadEventTimeTable and the arming methods also put guidance
        /// messages here when no countdown is running.
        /// </summary>
        public string TimeTableText
        {
            get { return _timeTableText; }
            set
            {
                if (_timeTableText != value)
                {
                    _timeTableText = value;
                    NotifyPropertyChanged("TimeTableText");
                }
            }
        }
        private string _timeTableText = null;

        /// <summary>
        /// Preview line for the next detailed item, built by DetailedTimeTableNextItemDisplay; it
        /// can be set to null when there is no next item.
        /// </summary>
        public string NextTimeTableText
        {
            get { return _nextTimeTableText; }
            set
            {
                if (_nextTimeTableText != value)
                {
                    _nextTimeTableText = value;
                    NotifyPropertyChanged("NextTimeTableText");
                }
            }
        }
        private string _nextTimeTableText = null;

        /// <summary>
        /// Null hides the clock, because ClockText then returns an empty string; the setter also
        /// raises ClockText so bindings on the text refresh.
        /// </summary>
        public TimeSpan? ClockTimeSpan
        {
            get { return _clockTimeSpan; }
            set
            {
                if (_clockTimeSpan != value)
                {
                    _clockTimeSpan = value;
                    NotifyPropertyChanged("ClockTimeSpan");
                    NotifyPropertyChanged("ClockText");
                }
            }
        }
        private TimeSpan? _clockTimeSpan = null;

        /// <summary>
        /// Computed on read from ClockTimeSpan, using the same DisplayHelper.ToSecondsString
        /// arguments as the schedule offset and the next-item durations.
        /// </summary>
        public string ClockText
        {
            get 
            {
                if (!_clockTimeSpan.HasValue)
                {
                    return String.Empty;
                }
                else
                {
                    return DisplayHelper.ToSecondsString(_clockTimeSpan.Value, 0, false, true, -0.5);
                }
            }
        }

        /// <summary>
        /// Holds a colour name for binding; SetClockTextColor switches it between "White" for zero
        /// or more and "Red" once the countdown is overdue.
        /// </summary>
        public string ClockTextColor
        {
            get { return _clockTextColor; }
            set
            {
                if (_clockTextColor != value)
                {
                    _clockTextColor = value;
                    NotifyPropertyChanged("ClockTextColor");
                }
            }
        }
        private string _clockTextColor = "White";

        /// <summary>
        /// Holds the schedule offset wrapped in parentheses for TypeID 3, or an empty string after
        /// a load.
        /// </summary>
        public string DetailedOffsetTimeText
        {
            get { return _detailedOffsetTimeText; }
            set
            {
                if (_detailedOffsetTimeText != value)
                {
                    _detailedOffsetTimeText = value;
                    NotifyPropertyChanged("DetailedOffsetTimeText");
                }
            }
        }
        private string _detailedOffsetTimeText = null;

        /// <summary>
        /// Colour name or hex string chosen by DetailedTimeTableColorTimer from the sign and size
        /// of the offset.
        /// </summary>
        public string DetailedOffsetTimeTextColor
        {
            get { return _detailedOffsetTimeTextColor; }
            set
            {
                if (_detailedOffsetTimeTextColor != value)
                {
                    _detailedOffsetTimeTextColor = value;
                    NotifyPropertyChanged("DetailedOffsetTimeTextColor");
                }
            }
        }
        private string _detailedOffsetTimeTextColor = null;

        /// <summary>
        /// Wall-clock text refreshed at the start of every public Tick call, whether or not the
        /// countdown is running.
        /// </summary>
        public string SystemClock
        {
            get { return _systemClock; }
            set
            {
                if (_systemClock != value)
                {
                    _systemClock = value;
                    NotifyPropertyChanged("SystemClock");
                }
            }
        }
        private string _systemClock = null;

        /// <summary>
        /// Read-only pass-through to the loaded table that raises no change notice; false when no
        /// table is loaded.
        /// </summary>
        public bool IsAutomaticNextRace
        {
            get
            {
                if (_eventTimeTable == null)
                {
                    return false;
                }
                return _eventTimeTable.IsAutomaticNextRace;
            }
        }

        #region Constructor

        /// <summary>
        /// Only resets fields; loading the table and subscribing to ScoringEngineGlobal events are
        /// left to Start.
        /// </summary>
        public TimeTableWorker()
        {
            Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The table is loaded before the event handlers are attached, so the first race event
        /// handled already sees the loaded table and the reset timer state.
        /// </summary>
        public void Start()
        {
            NotifyPropertyChanged("IsPausedVisible");

            LoadEventTimeTable();
            ConnectEvents();
        }

        /// <summary>
        /// The clock text and the countdown sit in separate try blocks, so a failure in one does
        /// not stop the other. For TypeID 3 the schedule offset is recomputed on every call even
        /// while paused. Example: paused for 30 seconds, the offset falls by about 30 seconds
        /// because the wall clock keeps moving and the remaining time does not.
        /// </summary>
        public void Tick()
        {
            try
            {
                SystemClock = DisplayHelper.TimeDisplay(DateTime.Now, true, false, false);
            }
            catch (Exception exc)
            {
                if (!_isErrorWithClockLogged)
                {
                    Logger.LogAndSend("Time Table Worker Clock Error", exc.ToString(), "ErrorLog.txt");
                    _isErrorWithClockLogged = true;
                }
            }

            try
            {
                if (_isTimerRunning)
                {
                    LoopRefresh();
                }
                if (_eventTimeTable != null && _eventTimeTable.TypeID == 3) //Detailed
                {
                    DetailedTimeTableCalculateAheadBehindSchedule();
                }
            }
            catch (Exception exc)
            {
                if (!_isErrorWithLoopRefreshLogged)
                {
                    Logger.LogAndSend("Time Table Worker Loop Refresh Error", exc.ToString(), "ErrorLog.txt");
                    _isErrorWithLoopRefreshLogged = true;
                }
            }
        }

        /// <summary>
        /// Same full reset as an event change. Afterwards the table waits for RaceScreenNavigatedTo
        /// again before it reacts to race changes.
        /// </summary>
        public void ReloadEventTimeTable()
        {
            LoadEventTimeTable();
        }

        /// <summary>
        /// Only for a TypeID 2 table with no race running. The reload clears
        /// _isRaceScreenNavigatedTo, so the next RaceScreenNavigatedTo arms a countdown from the
        /// race selected at that moment.
        /// </summary>
        public void ResetToWaitForRaceScreenNavigation()
        {
            if (_eventTimeTable != null && _eventTimeTable.TypeID == 2 && !ScoringEngineGlobal.IsRaceRunning)
            {
                LoadEventTimeTable();
            }
        }

        /// <summary>
        /// Runs once per load: the latch is set before dispatching, because the TypeID 2 path calls
        /// RaceChange or RaceRunningChange, which both return early while the latch is false.
        /// Tick(TimeSpan.Zero) draws the armed state without advancing time, and OnTimerChange
        /// draws again and raises TimerSyncChange.
        /// </summary>
        public void RaceScreenNavigatedTo()
        {
            if (!_isRaceScreenNavigatedTo)
            {
                _isRaceScreenNavigatedTo = true;

                if (_eventTimeTable != null)
                {
                    if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                    {
                        CountdownsBetweenRacesRaceScreenNavigatedTo();
                    }
                    else if (_eventTimeTable.TypeID == 3) //Detailed
                    {
                        DetailedTimeTableRaceScreenNavigatedTo();
                    }
                }

                Tick(TimeSpan.Zero);
                OnTimerChange();
            }
        }

        /// <summary>
        /// Replaces the remaining time and restamps it to now. A negative value is accepted and
        /// shows red, or sets off the zero action. When paused, a single zero-length Tick renders
        /// it; if that render reaches zero in TypeID 3 and loads the next item, which sets the
        /// timer running, the following line puts it back into the paused state.
        /// </summary>
        public void SetTimeLeftToZero(double seconds)
        {
            _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(seconds);
            _lastTimerTickDateTime = DateTime.Now;
            if (!_isTimerRunning)
            {
                Tick(TimeSpan.Zero);
                IsTimerRunning = false;
            }
        }

        /// <summary>
        /// Only detaches the event handlers; timer state, the loaded table and displayed texts stay
        /// as they are.
        /// </summary>
        public void Shutdown()
        {
            DisconnectEvents();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after every OnTimerChange with a null sender and EventArgs.Empty.
        /// </summary>
        public event EventHandler? TimerSyncChange;

        /// <summary>
        /// Redraws with a zero-length Tick before notifying, so listeners of TimerSyncChange read
        /// labels that already reflect the new timer state.
        /// </summary>
        public void OnTimerChange()
        {
            Tick(TimeSpan.Zero);
            if (TimerSyncChange != null)
            {
                TimerSyncChange(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// This command and the seven below are created on the first read and wired to their
        /// handler once, so repeated binding reads get the same CommandStub. The command parameter
        /// is ignored by every handler.
        /// </summary>
        public ICommand LastItemCommand
        {
            get
            {
                if (_lastItemCommand == null)
                {
                    _lastItemCommand = new CommandStub();
                    _lastItemCommand.OnExecuting += lastItemCommand_OnExecuting;
                }
                return _lastItemCommand;
            }
        }
        private CommandStub? _lastItemCommand = null;

        private void lastItemCommand_OnExecuting(object parameter)
        {
            LastItem();
        }

        public ICommand SuperRewindCommand
        {
            get
            {
                if (_superRewindCommand == null)
                {
                    _superRewindCommand = new CommandStub();
                    _superRewindCommand.OnExecuting += superRewindCommand_OnExecuting;
                }
                return _superRewindCommand;
            }
        }
        private CommandStub? _superRewindCommand = null;

        private void superRewindCommand_OnExecuting(object parameter)
        {
            SuperRewind();
        }

        public ICommand RewindCommand
        {
            get
            {
                if (_rewindCommand == null)
                {
                    _rewindCommand = new CommandStub();
                    _rewindCommand.OnExecuting += rewindCommand_OnExecuting;
                }
                return _rewindCommand;
            }
        }
        private CommandStub? _rewindCommand = null;

        private void rewindCommand_OnExecuting(object parameter)
        {
            Rewind();
        }

        public ICommand PlayPauseCommand
        {
            get
            {
                if (_playPauseCommand == null)
                {
                    _playPauseCommand = new CommandStub();
                    _playPauseCommand.OnExecuting += playPauseCommand_OnExecuting;
                }
                return _playPauseCommand;
            }
        }
        private CommandStub? _playPauseCommand = null;

        /// <summary>
        /// Toggles on the current field value. Pause and Play each call OnTimerChange themselves
        /// before the call here runs again.
        /// </summary>
        private void playPauseCommand_OnExecuting(object parameter)
        {
            if (_isTimerRunning)
            {
                Pause();
            }
            else
            {
                Play();
            }
            OnTimerChange();
        }

        public ICommand GoToRaceCommand
        {
            get
            {
                if (_goToRaceCommand == null)
                {
                    _goToRaceCommand = new CommandStub();
                    _goToRaceCommand.OnExecuting += goToRaceCommand_OnExecuting;
                }
                return _goToRaceCommand;
            }
        }
        private CommandStub? _goToRaceCommand = null;

        private void goToRaceCommand_OnExecuting(object parameter)
        {
            GoToRace();
        }

        public ICommand FastForwardCommand
        {
            get
            {
                if (_fastForwardCommand == null)
                {
                    _fastForwardCommand = new CommandStub();
                    _fastForwardCommand.OnExecuting += fastForwardCommand_OnExecuting;
                }
                return _fastForwardCommand;
            }
        }
        private CommandStub? _fastForwardCommand = null;

        private void fastForwardCommand_OnExecuting(object parameter)
        {
            FastForward();
        }

        public ICommand SuperFastForwardCommand
        {
            get
            {
                if (_superFastForwardCommand == null)
                {
                    _superFastForwardCommand = new CommandStub();
                    _superFastForwardCommand.OnExecuting += superFastForwardCommand_OnExecuting;
                }
                return _superFastForwardCommand;
            }
        }
        private CommandStub? _superFastForwardCommand = null;

        private void superFastForwardCommand_OnExecuting(object parameter)
        {
            SuperFastForward();
        }

        public ICommand NextItemCommand
        {
            get
            {
                if (_nextItemCommand == null)
                {
                    _nextItemCommand = new CommandStub();
                    _nextItemCommand.OnExecuting += nextItemCommand_OnExecuting;
                }
                return _nextItemCommand;
            }
        }
        private CommandStub? _nextItemCommand = null;

        private void nextItemCommand_OnExecuting(object parameter)
        {
            NextItem();
        }

        #endregion

        #region Initialize / Connect Events / Disconnect Events

        /// <summary>
        /// Most fields are assigned directly, so no change notices are raised except through the
        /// IsTimerRunning setter. The MinValue stamp is replaced by the first LoadEventTimeTable.
        /// </summary>
        private void Initialize()
        {
            _isTimeTableVisible = false;
            _isTimeTableVCRButtonsVisible = false;
            _isTimeTableDetailed = false;
            _lastSelectedRaceLID = null;
            _lastSelectedRaceIsComplete = false;
            _lastIsRunningState = false;
            IsTimerRunning = false;
            _lastTimeSpanLeftToZero = TimeSpan.Zero;
            _lastTimerTickDateTime = DateTime.MinValue;
            _isRaceScreenNavigatedTo = false;
            _clockTextColor = "White";
            _isTimeTableLinkedToRaceScreen = true;
        }

        /// <summary>
        /// Subscribes to events on ScoringEngineGlobal. DisconnectEvents removes each handler added
        /// here; the four race handlers check _isTimeTableLinkedToRaceScreen, while the event and
        /// time-table changes always reload.
        /// </summary>
        private void ConnectEvents()
        {
            ScoringEngineGlobal.KeyPressed += ScoringEngineGlobal_KeyPressed;
            ScoringEngineGlobal.AfterEventChange += ScoringEngineGlobal_AfterEventChange;
            ScoringEngineGlobal.EventTimeTableChange += ScoringEngineGlobal_EventTimeTableChange;
            ScoringEngineGlobal.RaceChange += ScoringEngineGlobal_RaceChange;
            ScoringEngineGlobal.RaceRunningChange += ScoringEngineGlobal_RaceRunningChange;
            ScoringEngineGlobal.RaceAllDriversFinished += ScoringEngineGlobal_RaceAllDriversFinished;
            ScoringEngineGlobal.RaceTimerExpired += ScoringEngineGlobal_RaceTimerExpired;
        }

        private void DisconnectEvents()
        {
            ScoringEngineGlobal.KeyPressed -= ScoringEngineGlobal_KeyPressed;
            ScoringEngineGlobal.AfterEventChange -= ScoringEngineGlobal_AfterEventChange;
            ScoringEngineGlobal.EventTimeTableChange -= ScoringEngineGlobal_EventTimeTableChange;
            ScoringEngineGlobal.RaceChange -= ScoringEngineGlobal_RaceChange;
            ScoringEngineGlobal.RaceRunningChange -= ScoringEngineGlobal_RaceRunningChange;
            ScoringEngineGlobal.RaceAllDriversFinished -= ScoringEngineGlobal_RaceAllDriversFinished;
            ScoringEngineGlobal.RaceTimerExpired -= ScoringEngineGlobal_RaceTimerExpired;
        }

        /// <summary>
        /// Advances a running timer by the wall time since the last stamp. Example: 30 s left
        /// stamped at 10:00:00.000 and now 10:00:00.250 gives 250 ms elapsed; the handlers draw
        /// 29.75 s, and then 29.75 s is stored with the new stamp.
        /// </summary>
        private void LoopRefresh()
        {
            if (_eventTimeTable == null)
            {
                return;
            }

            //Handle a subsecond elapsed Ticks
            TimeSpan timeElapsed = TimeSpan.Zero;
            // A single "now" is used both for the elapsed time and for the new stamp, so no time
            // is lost or counted twice between passes.
            DateTime now = DateTime.Now;
            timeElapsed = now - _lastTimerTickDateTime;

            // The handlers get the elapsed time while _lastTimeSpanLeftToZero still holds the
            // previous value. The announcement checks depend on this, because they compare the old
            // and new remaining time to detect a boundary being crossed; committing the
            // subtraction first would make the two equal, and nothing would be announced.
            Tick(timeElapsed);

            //Handle TimerRunning / IsTimerTimeUntilStart
            if (_eventTimeTable.TypeID == 2 && _countdownBetweenRacesTimerType == 2) //Countdowns Between Races - Report up to Start
            {
                IsTimerTimeUntilStart = true;
            }
            else if (_eventTimeTable.TypeID == 3 && _currentEventTimeTableDetailedItem != null && _currentEventTimeTableDetailedItem.EventTimeTableItemType == EventTimeTableItemType.RaceWarmUp) //Detailed - Report up to Start
            {
                IsTimerTimeUntilStart = true;
            }
            else
            {
                IsTimerTimeUntilStart = false;
            }

            //Handle future Ticks
            _lastTimeSpanLeftToZero = _lastTimeSpanLeftToZero.Subtract(timeElapsed);
            _lastTimerTickDateTime = now;
        }

        /// <summary>
        /// Routes a render to the handler for the armed countdown or the current item. The handlers
        /// compute remaining = _lastTimeSpanLeftToZero − elapsed without storing it, so calling
        /// with TimeSpan.Zero redraws the current state without moving the clock.
        /// </summary>
        private void Tick(TimeSpan currentTimerTickTimeElapsed)
        {
            if (_eventTimeTable == null)
            {
                return;
            }

            if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
            {
                switch (_countdownBetweenRacesTimerType)
                {
                    // Timer type 0 draws nothing, so the texts stay as the last arming or reset
                    // left them.
                    case 0: //No Timer
                        return;

                    // The next-race countdown draws only while the selected race is complete.
                    case 1: //Automatic Next Race Timer
                        if (ScoringEngineGlobal.SelectedRace != null && ScoringEngineGlobal.SelectedRace.IsComplete)
                        {
                            CountdownsBetweenRacesAutomaticNextRaceTick(currentTimerTickTimeElapsed);
                        }
                        return;

                    // The start countdown draws only while the selected race is still unfinished,
                    // so it stops updating once that race completes.
                    case 2: //Automatic Start Race Timer
                        if (ScoringEngineGlobal.SelectedRace != null && !ScoringEngineGlobal.SelectedRace.IsComplete)
                        {
                            CountdownsBetweenRacesAutomaticStartRaceTick(currentTimerTickTimeElapsed);
                        }
                        return;

                    // The finish countdown draws only while a race is running; after the finish it
                    // stops updating.
                    case 3: //Automatic Finish Race Timer would have Finished Race
                        if (ScoringEngineGlobal.IsRaceRunning)
                        {
                            CountdownsBetweenRacesAutomaticFinishRaceTick(currentTimerTickTimeElapsed);
                        }
                        return;

                    default:
                        return;
                }
            }
            else if (_eventTimeTable.TypeID == 3 && _currentEventTimeTableDetailedItem != null) //Detailed
            {
                // An item type missing from this switch is never drawn and never reaches zero, so
                // the list would stall on it.
                switch (_currentEventTimeTableDetailedItem.EventTimeTableItemType)
                {
                    case EventTimeTableItemType.Race:
                        DetailedTimeTableRaceTick(currentTimerTickTimeElapsed);
                        break;
                    case EventTimeTableItemType.RaceWarmUp:
                        DetailedTimeTableRaceWarmUpTick(currentTimerTickTimeElapsed);
                        break;
                    case EventTimeTableItemType.Delay:
                        DetailedTimeTableDelayTick(currentTimerTickTimeElapsed);
                        break;
                    case EventTimeTableItemType.MealBreak:
                        DetailedTimeTableMealBreakTick(currentTimerTickTimeElapsed);
                        break;
                    case EventTimeTableItemType.DriversMeeting:
                        DetailedTimeTableDriversMeetingTick(currentTimerTickTimeElapsed);
                        break;
                    case EventTimeTableItemType.TrophyPresentation:
                        DetailedTimeTableTrophyPresentationTick(currentTimerTickTimeElapsed);
                        break;
                    case EventTimeTableItemType.CountdownToStart:
                        DetailedTimeTableCountdownToStartTick(currentTimerTickTimeElapsed);
                        break;
                    case EventTimeTableItemType.Practice:
                        DetailedTimeTablePracticeTick(currentTimerTickTimeElapsed);
                        break;
                    case EventTimeTableItemType.ReSeeding:
                        DetailedTimeTableReSeedingTick(currentTimerTickTimeElapsed);
                        break;
                    case EventTimeTableItemType.DriverIntroductions:
                        DetailedTimeTableDriverIntroductionsTick(currentTimerTickTimeElapsed);
                        break;
                }
            }
        }

        #endregion

        #region Event Time Table Load / Events

        /// <summary>
        /// Reloads the table for the selected event, sets the visibility flags by TypeID, then
        /// resets every timer field, shows a guidance message and raises NotifyAll. Any countdown
        /// in progress is dropped, and nothing runs again until RaceScreenNavigatedTo.
        /// </summary>
        private void LoadEventTimeTable()
        {
            //EventTimeTable Load
            if (ScoringEngineGlobal.IsChild || ScoringEngineGlobal.SelectedEvent == null)
            {
                _eventTimeTable = null;
                IsTimeTableVisible = false;
                IsTimeTableCountdownsBetweenRaces = false;
                IsTimeTableDetailed = false;
            }
            else
            {
                // The lookup is by the selected event's LID; a null result is treated like having
                // no table.
                _eventTimeTable = ScoringEngineGlobal.DataManager.GetEventTimeTableByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
                if (_eventTimeTable == null)
                {
                    IsTimeTableVisible = false;
                    IsTimeTableCountdownsBetweenRaces = false;
                    IsTimeTableDetailed = false;
                }
                else
                {
                    if (_eventTimeTable.TypeID == 1) //None
                    {
                        IsTimeTableVisible = false;
                        IsTimeTableCountdownsBetweenRaces = false;
                        IsTimeTableDetailed = false;
                    }
                    else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                    {
                        // Starts as true so that no next-race countdown can run before a race
                        // change has recorded whether the selected race was unfinished.
                        _countdownBetweenRacesSelectedRaceAlreadyFinished = true;
                        IsTimeTableVisible = true;
                        IsTimeTableCountdownsBetweenRaces = true;
                        IsTimeTableDetailed = false;
                    }
                    else if (_eventTimeTable.TypeID == 3) //Detailed
                    {
                        IsTimeTableVisible = true;
                        // Only items starting on the current local date are loaded. Example: on
                        // any day the window runs from 00:00:00 to 23:59:59 of that day, so items
                        // from other days are never shown.
                        _eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLIDStartDateOrderByOrderNumber(_eventTimeTable.LID, DateTime.Today.Date, DateTime.Today.Date.AddDays(1).AddSeconds(-1));
                        IsTimeTableCountdownsBetweenRaces = false;
                        IsTimeTableDetailed = true;
                    }
                }
            }

            //Reset All Timer Related State
            _isRaceScreenNavigatedTo = false;
            _currentEventTimeTableDetailedItem = null;
            _nextEventTimeTableDetailedItem = null;
            _lastSelectedRaceLID = null;
            _lastSelectedRaceIsComplete = false;
            _lastIsRunningState = false;
            IsTimerRunning = false;
            _countdownBetweenRacesTimerType = 0;
            _lastTimeSpanLeftToZero = TimeSpan.Zero;
            // Stamped with now rather than MinValue, so a later elapsed measurement cannot span
            // the years since DateTime.MinValue.
            _lastTimerTickDateTime = DateTime.Now;
            ClockTimeSpan = null;
            ClockTextColor = "White";
            DetailedOffsetTimeText = String.Empty;
            DetailedOffsetTimeTextColor = "White";

            // The VCR buttons stay hidden until a countdown or item is armed.
            IsTimeTableVCRButtonsVisible = false;
            //Display Message when VCR Controls are Offline
            if (_eventTimeTable == null)
            {
                TimeTableText = String.Empty;
            }
            else
            {
                if (_eventTimeTable.TypeID == 1) //None
                {
                    TimeTableText = string.Empty;
                }
                else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                {
                    // A TypeID 2 table with at least one automatic option asks the user to click
                    // the race screen; with none of them, the message says countdowns are off.
                    if (_eventTimeTable.IsAutomaticNextRace || _eventTimeTable.IsAutomaticStartRaceCountdown || _eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire)
                    {
                        TimeTableText = "Click the race screen to start the time table";
                        NextTimeTableText = string.Empty;
                    }
                    else
                    {
                        TimeTableText = "No time table countdowns turned on";
                        NextTimeTableText = string.Empty;
                    }
                }
                else if (_eventTimeTable.TypeID == 3) //Detailed
                {
                    if (_eventTimeTableDetailedItems.Count > 0)
                    {
                        TimeTableText = "Click the race screen to begin the time table";
                        NextTimeTableText = string.Empty;
                    }
                    else
                    {
                        TimeTableText = "No time table items available today";
                        NextTimeTableText = string.Empty;
                    }
                }
            }

            // Re-raises the core bindable properties even where the values above were set through
            // setters that already raised their own notices.
            NotifyAll();
        }

        /// <summary>
        /// Reacts to a new selected race or a change in its completion once the race screen has
        /// been navigated to. Example: reselecting unfinished race LID 42 when 42 was last seen
        /// unfinished changes nothing; the same race turning complete counts as a change.
        /// </summary>
        private void RaceChange()
        {
            if (!_isRaceScreenNavigatedTo)
            {
                return;
            }

            if (ScoringEngineGlobal.SelectedRace == null)
            {
                return;
            }

            // In TypeID 3 a completed race never moves the item list, so browsing finished races
            // leaves the current item in place.
            if (IsTimeTableDetailed)
            {
                if (ScoringEngineGlobal.SelectedRace.IsComplete)
                {
                    return;
                }
            }
            
            // The branches compare the selection with the last LID and completion stored below;
            // only a difference leads to re-arming.
            bool isAnyChange = false;

            if (_lastSelectedRaceLID == null && ScoringEngineGlobal.SelectedRace != null) //Nothing to Something
            {
                isAnyChange = true;
            }
            else if (_lastSelectedRaceLID != null && ScoringEngineGlobal.SelectedRace == null) //Something to Nothing
            {
                isAnyChange = true;
            }
            else if (_lastSelectedRaceLID != null && ScoringEngineGlobal.SelectedRace != null) //Both still there
            {
                if (_lastSelectedRaceLID != ScoringEngineGlobal.SelectedRace.LID || _lastSelectedRaceIsComplete != ScoringEngineGlobal.SelectedRace.IsComplete) //Last to New
                {
                    isAnyChange = true;
                }
            }

            if (isAnyChange)
            {
                if (ScoringEngineGlobal.SelectedRace != null)
                {
                    _lastSelectedRaceLID = ScoringEngineGlobal.SelectedRace.LID;
                }
                if (ScoringEngineGlobal.SelectedRace == null)
                {
                    _lastSelectedRaceIsComplete = false;
                }
                else 
                {
                    _lastSelectedRaceIsComplete = ScoringEngineGlobal.SelectedRace.IsComplete;
                }

                // TypeID 2 re-arms or clears its countdown for the new race; TypeID 3 jumps to
                // that race's warm-up item.
                if (_eventTimeTable != null)
                {
                    if (_eventTimeTable.TypeID == 1) //None
                    {
                        //Do Nothing
                    }
                    else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                    {
                        CountdownsBetweenRacesRaceChange();
                    }
                    else if (_eventTimeTable.TypeID == 3) //Detailed
                    {
                        DetailedTimeTableGoToCurrentRaceWarmUp();
                    }
                }
                // Runs even when the timer is stopped, so the new state is drawn at once. A branch
                // that has just armed a timer has also just stamped it, so the elapsed time here
                // is near zero.
                LoopRefresh();
            }
        }

        /// <summary>
        /// Handles start and stop of a race after the race screen has been navigated to, ignoring
        /// repeated notices with the same running state.
        /// </summary>
        private void RaceRunningChange()
        {
            if (_isRaceScreenNavigatedTo && _lastIsRunningState != ScoringEngineGlobal.IsRaceRunning)
            {
                _lastIsRunningState = ScoringEngineGlobal.IsRaceRunning;
                if (ScoringEngineGlobal.SelectedRace == null)
                {
                    _lastSelectedRaceIsComplete = false;
                }
                else
                {
                    _lastSelectedRaceIsComplete = ScoringEngineGlobal.SelectedRace.IsComplete;
                }

                if (_eventTimeTable != null)
                {
                    if (_eventTimeTable.TypeID == 1) //None
                    {
                        //Do Nothing
                    }
                    else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                    {
                        CountdownsBetweenRacesRaceRunningChange();
                    }
                    else if (_eventTimeTable.TypeID == 3) //Detailed
                    {
                        DetailedTimeTableRaceRunningChange();
                    }
                }
            }
        }

        /// <summary>
        /// Not gated by the navigation latch. With TypeID 2 and the all-drivers-finished option,
        /// the race is finished at once instead of waiting for a countdown.
        /// </summary>
        private void RaceAllDriversFinished()
        {
            if (_eventTimeTable != null)
            {
                if (_eventTimeTable.TypeID == 1) //None
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                {
                    if (_eventTimeTable.IsAutomaticFinishRaceWhenAllDriversFinished)
                    {
                        CountdownsBetweenRacesAutomaticFinishRaceImmediately();
                    }
                }
                else if (_eventTimeTable.TypeID == 3) //Detailed
                {
                    //Do Nothing
                }
            }
        }

        /// <summary>
        /// Not gated by the navigation latch; only TypeID 2 reacts, by arming the finish countdown
        /// when that option is on.
        /// </summary>
        private void RaceTimerExpired()
        {
            if (_eventTimeTable != null)
            {
                if (_eventTimeTable.TypeID == 1) //None
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                {
                    CountdownsBetweenRacesRaceTimerExpired();
                }
                else if (_eventTimeTable.TypeID == 3) //Detailed
                {
                    //Do Nothing
                }
            }
        }

        #endregion

        #region Notify

        /// <summary>
        /// Used after LoadEventTimeTable so that every binding of the core display, including the
        /// computed ClockText, re-reads its value in one pass.
        /// </summary>
        private void NotifyAll()
        {
            NotifyPropertyChanged("IsTimeTableVisible");
            NotifyPropertyChanged("IsTimeTableVCRButtonsVisible");
            NotifyPropertyChanged("IsTimeTableDetailed");
            NotifyPropertyChanged("IsTimerRunning");
            NotifyPropertyChanged("IsPausedVisible");
            NotifyPropertyChanged("TimeTableText");
            NotifyPropertyChanged("ClockText");
            NotifyPropertyChanged("ClockTextColor");
            NotifyPropertyChanged("DetailedOffsetTimeText");
            NotifyPropertyChanged("DetailedOffsetTimeTextColor");
            NotifyPropertyChanged("SystemClock");
        }

        #endregion

        #region Countdowns Between Races Timer Handling

        /// <summary>
        /// Arms the start countdown for an unfinished race or clears the display with a message
        /// that says what will start the next countdown.
        /// </summary>
        private void CountdownsBetweenRacesRaceChange()
        {
            if (ScoringEngineGlobal.SelectedRace == null)
            {
                _countdownBetweenRacesSelectedRaceAlreadyFinished = true;

                IsTimeTableVCRButtonsVisible = false;
                ClockTimeSpan = null;
                IsTimerRunning = false;

                if (_eventTimeTable.IsAutomaticNextRace)
                {
                    TimeTableText = "No race selected";
                }
                else
                {
                    TimeTableText = "No time table countdowns turned on";
                }
            }
            else
            {
                // Records whether this race was already finished when it was selected; only a race
                // that was unfinished here can later set off the next-race countdown.
                _countdownBetweenRacesSelectedRaceAlreadyFinished = ScoringEngineGlobal.SelectedRace.IsComplete;

                if (ScoringEngineGlobal.SelectedRace.IsComplete)
                {
                    IsTimeTableVCRButtonsVisible = false;
                    ClockTimeSpan = null;
                    IsTimerRunning = false;

                    if (_eventTimeTable.IsAutomaticStartRaceCountdown || _eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire || _eventTimeTable.IsAutomaticNextRace)
                    {
                        TimeTableText = "Switch to a new race to start countdown";
                    }
                    else
                    {
                        TimeTableText = "No time table countdowns turned on";
                    }
                }
                else
                {
                    // Arms timer type 2 from the table's start-countdown seconds. The label itself
                    // is drawn by the first tick, for example the LoopRefresh that RaceChange
                    // calls right after this.
                    if (!ScoringEngineGlobal.SelectedRace.IsComplete && _eventTimeTable.IsAutomaticStartRaceCountdown)
                    {
                        _countdownBetweenRacesTimerType = 2;
                        _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(_eventTimeTable.AutomaticStartRaceCountdownSeconds);
                        _lastTimerTickDateTime = DateTime.Now;

                        //Initial Announcement
                        if (ScoringEngineGlobal.IsRaceStartInitialCountdownTimeAnnounced)
                        {
                            // Spoken text is built from the Minutes and Seconds components of the
                            // TimeSpan. Example: 150 s gives "2 minutes ,30 seconds to the start
                            // of the race", 60 s gives "1 minute to the start of the race", and 45
                            // s gives ",45 seconds to the start of the race". Whole hours are not
                            // spoken, because Minutes only covers 0 to 59.
                            TimeSpan timeSpan = TimeSpan.FromSeconds(_eventTimeTable.AutomaticStartRaceCountdownSeconds);
                            string timeSpanString = string.Empty;
                            if (timeSpan.Minutes > 1)
                            {
                                timeSpanString += timeSpan.Minutes.ToString() + " minutes ";
                            }
                            else if (timeSpan.Minutes == 1)
                            {
                                timeSpanString += "1 minute ";
                            }
                            if (timeSpan.Seconds > 0)
                            {
                                timeSpanString += "," + timeSpan.Seconds.ToString() + " seconds ";
                            }
                            timeSpanString += "to the start of the race";
                            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(timeSpanString);
                        }

                        IsTimerRunning = true;
                        ClockTimeSpan = null;
                        IsTimeTableVCRButtonsVisible = true;

                        // Blocks the thread that delivered the race change for 100 ms after
                        // arming.
                        Thread.Sleep(100);
                    }
                    else
                    {
                        IsTimeTableVCRButtonsVisible = false;
                        ClockTimeSpan = null;
                        IsTimerRunning = false;
                        // The first enabled option in this order decides which hint is shown.
                        if (_eventTimeTable.IsAutomaticStartRaceCountdown)
                        {
                            TimeTableText = "Switch to a new race to start countdown";
                        }
                        else if (_eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire)
                        {
                            TimeTableText = "Start the race and have the timer expire to start countdown";
                        }
                        else if (_eventTimeTable.IsAutomaticNextRace)
                        {
                            TimeTableText = "Finish a new race to start countdown";
                        }
                        else
                        {
                            TimeTableText = "No time table countdowns turned on";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches on the race state: a race that starts stops any countdown; one that finishes
        /// may arm the next-race countdown; a manual stop leaves everything stopped.
        /// </summary>
        private void CountdownsBetweenRacesRaceRunningChange()
        {
            if (ScoringEngineGlobal.IsRaceRunning) //Running
            {
                IsTimerRunning = false;
                IsTimeTableVCRButtonsVisible = false;
                ClockTimeSpan = null;
                if (_eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire)
                {
                    TimeTableText = "Start the race and have the timer expire to start countdown";
                }
                else if (_eventTimeTable.IsAutomaticNextRace)
                {
                    TimeTableText = "Finish a new race to start countdown";
                }
                else
                {
                    TimeTableText = "No time table countdowns turned on";
                }
            }
            else if (!ScoringEngineGlobal.IsRaceRunning && ScoringEngineGlobal.SelectedRace.IsComplete) //Finished Race
            {
                // Timer type 1 is armed here, but its tick still requires
                // _countdownBetweenRacesSelectedRaceAlreadyFinished to be false, that is, the race
                // was unfinished when it was selected.
                if (_eventTimeTable.IsAutomaticNextRace)
                {
                    _countdownBetweenRacesTimerType = 1;
                    _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(_eventTimeTable.AutomaticNextRaceDelaySeconds);
                    _lastTimerTickDateTime = DateTime.Now;
                    IsTimerRunning = true;
                    IsTimeTableVCRButtonsVisible = true;
                }
            }
            else if (!ScoringEngineGlobal.IsRaceRunning && !ScoringEngineGlobal.SelectedRace.IsComplete) //Manual STOP
            {
                IsTimerRunning = false;
                IsTimeTableVCRButtonsVisible = false;
                TimeTableText = "Race stopped manually - restart race or switch races to start countdown";
                ClockTimeSpan = null;
            }
        }

        /// <summary>
        /// Timer type 3 is only drawn while a race is running, so it counts down during the
        /// remaining race time after the race timer has expired.
        /// </summary>
        private void CountdownsBetweenRacesRaceTimerExpired()
        {
            if (!ScoringEngineGlobal.SelectedRace.IsComplete && _eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire)
            {
                _countdownBetweenRacesTimerType = 3;
                _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(_eventTimeTable.AutomaticFinishRaceWhenTimerLapsExpireSeconds);
                _lastTimerTickDateTime = DateTime.Now;
                IsTimerRunning = true;
                IsTimeTableVCRButtonsVisible = true;
            }
        }

        /// <summary>
        /// Called after the latch is set. Because a load leaves _lastIsRunningState false, a race
        /// already running passes the state-change check in RaceRunningChange; otherwise RaceChange
        /// arms from the current selection.
        /// </summary>
        private void CountdownsBetweenRacesRaceScreenNavigatedTo()
        {
            if (ScoringEngineGlobal.IsRaceRunning)
            {
                RaceRunningChange();
            }
            else
            {
                RaceChange();
            }
        }

        /// <summary>
        /// Does nothing for a race that was already complete when selected, so the display keeps
        /// the text set when the race finished.
        /// </summary>
        private void CountdownsBetweenRacesAutomaticNextRaceTick(TimeSpan timeElapsed)
        {
            if (_countdownBetweenRacesSelectedRaceAlreadyFinished)
            {
                return;
            }

            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);

            CountdownsBetweenRacesAutomaticNextRaceTickDisplayTimeLeft(currentTimerTickTimeLeft);
            CountdownsBetweenRacesAutomaticNextRaceTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void CountdownsBetweenRacesAutomaticNextRaceTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = "Countdown to advance to the next race:";
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
        }

        /// <summary>
        /// At zero, the timer stops and is reset for next time, and then the race whose OrderNumber
        /// is one higher in the selected round is selected. Example: in a round of 5 active races,
        /// finishing race 3 moves to race 4, while finishing race 5 stops here because 5 &gt;= 5.
        /// </summary>
        private void CountdownsBetweenRacesAutomaticNextRaceTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;

                //No More Races or No Non-Complete Race exists yet
                //Reset for Next Time
                _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(_eventTimeTable.AutomaticNextRaceDelaySeconds);
                TimeTableText = "Switch to a new race to start countdown";
                ClockTimeSpan = null;
                IsTimeTableVCRButtonsVisible = false;

                if (ScoringEngineGlobal.SelectedRound == null || ScoringEngineGlobal.SelectedRace == null)
                {
                    return;
                }
                //Do not do Automatic Next Race if SelectedRace is NOT IS_COMPLETE
                //Time Table should have guarded against this - extra safeguard in-case
                if (!ScoringEngineGlobal.SelectedRace.IsComplete)
                {
                    return;
                }

                // The check below compares OrderNumber with the count, so order numbers are
                // expected to run from 1 to the number of active races.
                List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(ScoringEngineGlobal.SelectedRound.LID);
                if (races.Count == 0)
                {
                    return;
                }
                //No More Races
                if (ScoringEngineGlobal.SelectedRace.OrderNumber >= races.Count)
                {
                    return;
                }
                Race? nextRace = races.Where(x => x.OrderNumber == ScoringEngineGlobal.SelectedRace.OrderNumber + 1).FirstOrDefault();
                if (nextRace == null)
                {
                    return;
                }

                ScoringEngineGlobal.OnForceRaceChange(ScoringEngineGlobal.SelectedRound.LID, nextRace.LID, false);
            }
        }

        /// <summary>
        /// Announcements run only on Windows; the display and the zero check run everywhere.
        /// </summary>
        private void CountdownsBetweenRacesAutomaticStartRaceTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);

            if (OperatingSystem.IsWindows())
            {
                CountdownsBetweenRacesAutomaticStartRaceTickAnnouncements(currentTimerTickTimeLeft);
            }
            CountdownsBetweenRacesAutomaticStartRaceTickDisplayTimeLeft(currentTimerTickTimeLeft);
            CountdownsBetweenRacesAutomaticStartRaceTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        /// <summary>
        /// Each rule compares the previous remaining time with the new one, so a spoken cue fires
        /// only on the pass that crosses its boundary. Jumps made by the VCR buttons set the
        /// previous value directly, so a boundary skipped by a jump is not announced.
        /// </summary>
        private void CountdownsBetweenRacesAutomaticStartRaceTickAnnouncements(TimeSpan currentTimerTickTimeLeft)
        {
            //Announce to Engines - Per Minute
            if (_lastTimeSpanLeftToZero.Minutes > 0 && _lastTimeSpanLeftToZero.Seconds >= 1 && 1 > currentTimerTickTimeLeft.Seconds)
            {
                if (ScoringEngineGlobal.IsRaceStartCountdownMinutesAnnounced && ScoringEngineGlobal.RaceStartCountdownMinutesAnnouncedStart >= currentTimerTickTimeLeft.Minutes)
                {
                    if (_lastTimeSpanLeftToZero.Minutes == 1)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("1 minute to the start of the race"));
                    }
                    else
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("{0} minutes to the start of the race", _lastTimeSpanLeftToZero.Minutes));
                    }
                }
            }

            if (ScoringEngineGlobal.IsRaceStartCountdownAnnounceFifteenSecondIntervals)
            {
                // An else-if chain, so at most one interval is spoken per pass. Example: 46.1 s
                // before and 45.8 s now gives the 45-second cue.
                if (_lastTimeSpanLeftToZero >= TimeSpan.FromSeconds(46) && TimeSpan.FromSeconds(46) > currentTimerTickTimeLeft)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("45 seconds to the start of the race"));
                }
                else if (_lastTimeSpanLeftToZero >= TimeSpan.FromSeconds(31) && TimeSpan.FromSeconds(31) > currentTimerTickTimeLeft)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("30 seconds to the start of the race"));
                }
                else if (_lastTimeSpanLeftToZero >= TimeSpan.FromSeconds(16) && TimeSpan.FromSeconds(16) > currentTimerTickTimeLeft)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("15 seconds to the start of the race"));
                }
            }

            //Announce to Engines - Per Second
            if (currentTimerTickTimeLeft.Minutes == 0 && _lastTimeSpanLeftToZero.Seconds > 0 && _lastTimeSpanLeftToZero.Seconds < 60 && _lastTimeSpanLeftToZero.Seconds > currentTimerTickTimeLeft.Seconds)
            {
                if (ScoringEngineGlobal.IsRaceStartCountdownSecondsAnnounced && ScoringEngineGlobal.RaceStartCountdownSecondsAnnouncedStart >= currentTimerTickTimeLeft.Seconds && ScoringEngineGlobal.RaceStartCountdownSecondsAnnouncedFinish <= currentTimerTickTimeLeft.Seconds)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately(string.Format("{0}", currentTimerTickTimeLeft.Seconds));
                }
            }

            //Announce to Engines - Less than 5
            if (ScoringEngineGlobal.IsRaceStartCountdownAnnounceLessThanFiveSeconds && _lastTimeSpanLeftToZero >= TimeSpan.FromSeconds(6) && TimeSpan.FromSeconds(6) > currentTimerTickTimeLeft)
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately(string.Format("Less than 5"));
            }
        }

        /// <summary>
        /// The label gains " (Auto-Start)" when the table starts the race by itself at zero.
        /// </summary>
        private void CountdownsBetweenRacesAutomaticStartRaceTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = string.Format("Countdown to the start of the race{0}:", _eventTimeTable.IsAutomaticStartRace ? " (Auto-Start)" : string.Empty);
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
        }

        /// <summary>
        /// Without automatic start the timer keeps running past zero, so the clock turns red and
        /// counts into negative time until something else stops it.
        /// </summary>
        private void CountdownsBetweenRacesAutomaticStartRaceTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0 && _eventTimeTable.IsAutomaticStartRace)
            {
                IsTimerRunning = false;
                TimeTableText = string.Empty;
                IsTimeTableVCRButtonsVisible = false;

                ScoringEngineGlobal.OnForceRaceStart();
            }
        }

        /// <summary>
        /// Same shape as the other countdowns: compute remaining time without storing it, draw it,
        /// then check for zero.
        /// </summary>
        private void CountdownsBetweenRacesAutomaticFinishRaceTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);

            CountdownsBetweenRacesAutomaticFinishRaceTickDisplayTimeLeft(currentTimerTickTimeLeft);
            CountdownsBetweenRacesAutomaticFinishRaceTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void CountdownsBetweenRacesAutomaticFinishRaceTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = "Countdown to finishing the race automatically:";
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
        }

        /// <summary>
        /// Stops the timer before forcing the finish, so a later pass does not finish the race a
        /// second time.
        /// </summary>
        private void CountdownsBetweenRacesAutomaticFinishRaceTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                CountdownsBetweenRacesAutomaticFinishRaceImmediately();
            }
        }

        /// <summary>
        /// Presets the remaining time to the next-race delay, clears the clock and hides the
        /// buttons, and then asks the engine to finish the race. Whether a next-race countdown
        /// follows depends on RaceRunningChange seeing a stopped, completed race.
        /// </summary>
        private void CountdownsBetweenRacesAutomaticFinishRaceImmediately()
        {
            //Reset for Next Time
            _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(_eventTimeTable.AutomaticNextRaceDelaySeconds);
            TimeTableText = "Switch to a new race to start countdown";
            ClockTimeSpan = null;
            IsTimeTableVCRButtonsVisible = false;

            ScoringEngineGlobal.OnForceRaceFinish();
        }

        /// <summary>
        /// Zero counts as on time: 0 s stays white, while −0.2 s turns red.
        /// </summary>
        private void SetClockTextColor(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds >= 0)
            {
                ClockTextColor = "White";
            }
            else
            {
                ClockTextColor = "Red";
            }
        }

        #endregion

        #region Detailed Timer Handling

        /// <summary>
        /// Keeps the item list in step with the real race. A race item resumes when its race runs;
        /// a race starting during its warm-up jumps to the race item; a manual stop pauses; a
        /// finished race moves to the next item.
        /// </summary>
        private void DetailedTimeTableRaceRunningChange()
        {
            if (_currentEventTimeTableDetailedItem == null)
            {
                IsTimerRunning = false;
                return;
            }

            if (_currentEventTimeTableDetailedItem.EventTimeTableItemType == EventTimeTableItemType.Race && ScoringEngineGlobal.IsRaceRunning && !_isTimerRunning)
            {
                Play();
            }
            else if (_currentEventTimeTableDetailedItem.EventTimeTableItemType == EventTimeTableItemType.RaceWarmUp && ScoringEngineGlobal.IsRaceRunning)
            {
                DetailedTimeTableGoToCurrentRace();
            }
            else if (!ScoringEngineGlobal.IsRaceRunning && !ScoringEngineGlobal.SelectedRace.IsComplete) //Race Stopped Manually
            {
                IsTimerRunning = false;
            }
            else if (!ScoringEngineGlobal.IsRaceRunning && ScoringEngineGlobal.SelectedRace.IsComplete) //Race Finished
            {
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        /// <summary>
        /// Only picks a starting item when none is current, so navigating back to the race screen
        /// keeps a table that is already moving.
        /// </summary>
        private void DetailedTimeTableRaceScreenNavigatedTo()
        {
            if (_currentEventTimeTableDetailedItem == null)
            {
                if (_eventTimeTableDetailedItems.Count > 0)
                {
                    _currentEventTimeTableDetailedItem = _eventTimeTableDetailedItems[0];
                }

                if (_currentEventTimeTableDetailedItem != null)
                {
                    // Before the first item's start time, a synthetic countdown item is put in
                    // front, with LID 0 and OrderNumber 0, starting now and lasting until that
                    // start. Example: first item at 09:00 and now 08:45:30 gives 870 s, and when
                    // it reaches zero the item with OrderNumber 1 follows.
                    if (_currentEventTimeTableDetailedItem == _eventTimeTableDetailedItems[0] && DateTime.Now < _currentEventTimeTableDetailedItem.StartDateTime)
                    {
                        //Special Handling for Starting First Item at the Beginning of the Day
                        TimeSpan timeSpanLeft = _currentEventTimeTableDetailedItem.StartDateTime - DateTime.Now;

                        //Skip to Item - with adjusted seconds
                        EventTimeTableDetailedItem newEventTimeTableDetailItem = new EventTimeTableDetailedItem();
                        newEventTimeTableDetailItem.LID = 0;
                        newEventTimeTableDetailItem.EventTimeTableLID = _currentEventTimeTableDetailedItem.EventTimeTableLID;
                        newEventTimeTableDetailItem.OrderNumber = 0;
                        newEventTimeTableDetailItem.StartDateTime = DateTime.Now;
                        newEventTimeTableDetailItem.EventTimeTableItemType = EventTimeTableItemType.CountdownToStart; //Must be of Certain Type to update appropriate lables
                        // The cast drops the fraction, so 870.7 s becomes 870 s.
                        newEventTimeTableDetailItem.DurationSeconds = (long)timeSpanLeft.TotalSeconds;
                        _eventTimeTableDetailedItems.Insert(0, newEventTimeTableDetailItem);
                        _currentEventTimeTableDetailedItem = newEventTimeTableDetailItem;
                        _nextEventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(x => x.OrderNumber == _currentEventTimeTableDetailedItem.OrderNumber + 1).FirstOrDefault();

                        DetailedTimeTableCalculateAheadBehindSchedule();

                        _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(_currentEventTimeTableDetailedItem.DurationSeconds);
                        _lastTimerTickDateTime = DateTime.Now;
                        IsTimerRunning = true;
                        IsTimeTableVCRButtonsVisible = true;
                    }
                    else
                    {
                        DetailedTimeTableGoToCurrentRaceWarmUp();
                    }
                }
                
            }
        }

        /// <summary>
        /// Finds the warm-up item for the selected round and race and restarts the clock at its
        /// full duration. A main round matches on round type and race order only; other rounds also
        /// need the round type order number. With no round or race selected, the current item is
        /// kept, and only when there is none is the first item used.
        /// </summary>
        private void DetailedTimeTableGoToCurrentRaceWarmUp()
        {
            if (ScoringEngineGlobal.SelectedRound != null && ScoringEngineGlobal.SelectedRace != null && _eventTimeTableDetailedItems.Count > 0)
            {
                //Main Round - by Round Type, Type Order Number, Race Order Number (since there are no 'Rounds' to pick)
                if (ScoringEngineGlobal.SelectedRound.Type == RoundType.Main) 
                {
                    _currentEventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(x => x.RoundType == ScoringEngineGlobal.SelectedRound.Type && x.RaceOrderNumber == ScoringEngineGlobal.SelectedRace.OrderNumber && x.EventTimeTableItemType == EventTimeTableItemType.RaceWarmUp).FirstOrDefault(); 
                }
                else //All Other Rounds - by Round Type, Round Type Order Number, Race Order Number
                {
                    _currentEventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(x => x.RoundType == ScoringEngineGlobal.SelectedRound.Type && x.RoundTypeOrderNumber == ScoringEngineGlobal.SelectedRound.TypeOrderNumber && x.RaceOrderNumber == ScoringEngineGlobal.SelectedRace.OrderNumber && x.EventTimeTableItemType == EventTimeTableItemType.RaceWarmUp).FirstOrDefault();
                }
            }

            //Select First Item
            if (_currentEventTimeTableDetailedItem == null && _eventTimeTableDetailedItems.Count > 0)
            {
                _currentEventTimeTableDetailedItem = _eventTimeTableDetailedItems[0]; 
            }

            if (_currentEventTimeTableDetailedItem != null)
            {
                _nextEventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(x => x.OrderNumber == _currentEventTimeTableDetailedItem.OrderNumber + 1).FirstOrDefault();

                DetailedTimeTableCalculateAheadBehindSchedule();

                _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(_currentEventTimeTableDetailedItem.DurationSeconds);
                _lastTimerTickDateTime = DateTime.Now;
                IsTimerRunning = true;
                IsTimeTableVCRButtonsVisible = true;

                //Initial Announcement
                if (ScoringEngineGlobal.IsRaceStartInitialCountdownTimeAnnounced)
                {
                    TimeSpan timeSpan = TimeSpan.FromSeconds(_currentEventTimeTableDetailedItem.DurationSeconds);
                    string timeSpanString = string.Empty;
                    if (timeSpan.Minutes > 1)
                    {
                        timeSpanString += timeSpan.Minutes.ToString() + " minutes ";
                    }
                    else if (timeSpan.Minutes == 1)
                    {
                        timeSpanString += "1 minute ";
                    }
                    if (timeSpan.Seconds > 0)
                    {
                        timeSpanString += "," + timeSpan.Seconds.ToString() + " seconds ";
                    }
                    timeSpanString += "to the start of the race";
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(timeSpanString);
                }
            }
            else
            {
                _nextEventTimeTableDetailedItem = null;
                IsTimeTableVCRButtonsVisible = false;
                TimeTableText = "No time table items available today";
            }
        }

        /// <summary>
        /// Like the warm-up search, but for the race item itself. When a round and race are
        /// selected and no race item matches, the current item becomes null and no timer field is
        /// changed.
        /// </summary>
        private void DetailedTimeTableGoToCurrentRace()
        {
            if (ScoringEngineGlobal.SelectedRound != null && ScoringEngineGlobal.SelectedRace != null && _eventTimeTableDetailedItems.Count > 0)
            {
                //Main Round - by Round Type, Type Order Number, Race Order Number (since there are no 'Rounds' to pick)
                if (ScoringEngineGlobal.SelectedRound.Type == RoundType.Main)
                {
                    _currentEventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(x => x.RoundType == ScoringEngineGlobal.SelectedRound.Type && x.RaceOrderNumber == ScoringEngineGlobal.SelectedRace.OrderNumber && x.EventTimeTableItemType == EventTimeTableItemType.Race).FirstOrDefault();
                }
                else //All Other Rounds - by Round Type, Round Type Order Number, Race Order Number
                {
                    _currentEventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(x => x.RoundType == ScoringEngineGlobal.SelectedRound.Type && x.RoundTypeOrderNumber == ScoringEngineGlobal.SelectedRound.TypeOrderNumber && x.RaceOrderNumber == ScoringEngineGlobal.SelectedRace.OrderNumber && x.EventTimeTableItemType == EventTimeTableItemType.Race).FirstOrDefault();
                }
            }

            if (_currentEventTimeTableDetailedItem != null)
            {
                _nextEventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(x => x.OrderNumber == _currentEventTimeTableDetailedItem.OrderNumber + 1).FirstOrDefault();

                DetailedTimeTableCalculateAheadBehindSchedule();

                _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(_currentEventTimeTableDetailedItem.DurationSeconds);
                _lastTimerTickDateTime = DateTime.Now;
                IsTimerRunning = true;
                IsTimeTableVCRButtonsVisible = true;
            }
        }

        /// <summary>
        /// Offset = (item start + time already spent on the item) − now, where time spent =
        /// duration − remaining. Example: an item starting at 10:00:00 lasting 600 s with 400 s
        /// left should be at 10:03:20; at 10:03:50 the offset is −30 s and shows red.
        /// </summary>
        private void DetailedTimeTableCalculateAheadBehindSchedule()
        {
            if (_currentEventTimeTableDetailedItem != null)
            {
                TimeSpan timeSpanElapsed = TimeSpan.FromSeconds(_currentEventTimeTableDetailedItem.DurationSeconds).Add(-_lastTimeSpanLeftToZero);
                _detailedTimeTableTimeSpanOnSchedule = (_currentEventTimeTableDetailedItem.StartDateTime.Add(timeSpanElapsed)) - DateTime.Now;
                DetailedTimeTableGenerateTimeSpanOnScheduleText();
            }
        }

        /// <summary>
        /// Steps back one item by OrderNumber and restarts it at its full duration; at the first
        /// item of the list nothing happens.
        /// </summary>
        private void DetailedTimeTableLoadLastDetailedItem()
        {
            if (_currentEventTimeTableDetailedItem != null)
            {
                //If not at the first row in the table...
                if (_currentEventTimeTableDetailedItem != _eventTimeTableDetailedItems[0])
                {
                    // The current item becomes the next item before the lookup, so the preview
                    // line shows where stepping back came from.
                    _nextEventTimeTableDetailedItem = _currentEventTimeTableDetailedItem;
                    EventTimeTableDetailedItem? eventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(x => x.OrderNumber == _currentEventTimeTableDetailedItem.OrderNumber - 1).FirstOrDefault();
                    if (eventTimeTableDetailedItem == null)
                    {
                        ClockTimeSpan = null;
                        DetailedOffsetTimeText = string.Empty;
                        return;
                    }
                    else
                    {
                        _currentEventTimeTableDetailedItem = eventTimeTableDetailedItem;
                    }

                    DetailedTimeTableCalculateAheadBehindSchedule();

                    // The previous item always starts over from its full duration rather than from
                    // where it was left.
                    _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(_currentEventTimeTableDetailedItem.DurationSeconds);
                    _lastTimerTickDateTime = DateTime.Now;
                    IsTimerRunning = true;
                }
            }
        }

        /// <summary>
        /// Called when an item's clock reaches zero, by NextItem, and when a race finishes. In
        /// order, it may finish the running race, may switch the selected race, may start the next
        /// race, and then makes the next item current with its full duration.
        /// </summary>
        private void DetailedTimeTableLoadNextDetailedItemAndTriggerEvents()
        {
            if (_currentEventTimeTableDetailedItem == null)
            {
                return;
            }
            if (_eventTimeTableDetailedItems == null)
            {
                return;
            }
            if (_eventTimeTableDetailedItems.Count == 0)
            {
                return;
            }

            // With auto-finish on, a race item that runs out ends the running race, but only when
            // the selected round and race match that item.
            if (_currentEventTimeTableDetailedItem.EventTimeTableItemType == EventTimeTableItemType.Race && ScoringEngineGlobal.IsRaceRunning && _eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire)
            {
                if (ScoringEngineGlobal.SelectedRound != null && ScoringEngineGlobal.SelectedRace != null)
                {
                    if (ScoringEngineGlobal.SelectedRound.Type == RoundType.Main)
                    {
                        if (ScoringEngineGlobal.SelectedRound.Type == _currentEventTimeTableDetailedItem.RoundType && ScoringEngineGlobal.SelectedRace.OrderNumber == _currentEventTimeTableDetailedItem.RaceOrderNumber)
                        {
                            ScoringEngineGlobal.OnForceRaceFinish();
                        }
                    }
                    else
                    {
                        if (ScoringEngineGlobal.SelectedRound.Type == _currentEventTimeTableDetailedItem.RoundType && ScoringEngineGlobal.SelectedRound.TypeOrderNumber == _currentEventTimeTableDetailedItem.RoundTypeOrderNumber && ScoringEngineGlobal.SelectedRace.OrderNumber == _currentEventTimeTableDetailedItem.RaceOrderNumber)
                        {
                            ScoringEngineGlobal.OnForceRaceFinish();
                        }
                    }
                }
            }

            //Check to see if there is no next item
            if (_currentEventTimeTableDetailedItem == _eventTimeTableDetailedItems[_eventTimeTableDetailedItems.Count-1])
            {
                return;
            }

            EventTimeTableDetailedItem? eventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(x => x.OrderNumber == _currentEventTimeTableDetailedItem.OrderNumber + 1).FirstOrDefault();
            if (eventTimeTableDetailedItem == null)
            {
                ClockTimeSpan = null;
                DetailedOffsetTimeText = string.Empty;
                return;
            }

            // Automatic next race needs full round information on the next item; it switches only
            // when that item names a different race from the one selected.
            if (_eventTimeTable.IsAutomaticNextRace && ScoringEngineGlobal.SelectedRound != null && ScoringEngineGlobal.SelectedRace != null && eventTimeTableDetailedItem.RoundType != null && eventTimeTableDetailedItem.RoundTypeOrderNumber != null && eventTimeTableDetailedItem.RaceOrderNumber != null)
            {
                if (ScoringEngineGlobal.SelectedRound.Type == RoundType.Main)
                {
                    // For a main round the switch happens only if the selected race is still the
                    // one last recorded, so a race the user picked by hand is not overridden.
                    if (ScoringEngineGlobal.SelectedRace.LID == _lastSelectedRaceLID)
                    {
                        if (ScoringEngineGlobal.SelectedRound.Type == eventTimeTableDetailedItem.RoundType && ScoringEngineGlobal.SelectedRace.OrderNumber == eventTimeTableDetailedItem.RaceOrderNumber)
                        {
                            //Do not switch to the Same Race and Same Round
                        }
                        else
                        {
                            long? newSelectedRoundLID;
                            long? newSelectedRaceLID;
                            DetailedTimeTableGetNextItemRoundLIDRaceLID(eventTimeTableDetailedItem, out newSelectedRoundLID, out newSelectedRaceLID);
                            if (newSelectedRoundLID != null && newSelectedRaceLID != null)
                            {
                                ScoringEngineGlobal.OnForceRaceChange(newSelectedRoundLID.Value, newSelectedRaceLID.Value, false);
                            }
                        }
                    }
                }
                else
                {
                    // Other rounds also switch when no race has been recorded yet.
                    if (ScoringEngineGlobal.SelectedRace.LID == _lastSelectedRaceLID || !_lastSelectedRaceLID.HasValue)
                    {
                        if (ScoringEngineGlobal.SelectedRound.Type == eventTimeTableDetailedItem.RoundType && ScoringEngineGlobal.SelectedRound.TypeOrderNumber == eventTimeTableDetailedItem.RoundTypeOrderNumber && ScoringEngineGlobal.SelectedRace.OrderNumber == eventTimeTableDetailedItem.RaceOrderNumber)
                        {
                            //Do not switch to the Same Race and Same Round
                        }
                        else
                        {
                            long? newSelectedRoundLID;
                            long? newSelectedRaceLID;
                            DetailedTimeTableGetNextItemRoundLIDRaceLID(eventTimeTableDetailedItem, out newSelectedRoundLID, out newSelectedRaceLID);
                            if (newSelectedRoundLID != null && newSelectedRaceLID != null)
                            {
                                ScoringEngineGlobal.OnForceRaceChange(newSelectedRoundLID.Value, newSelectedRaceLID.Value, false);
                            }
                        }
                    }
                }
            }

            // Set when the next item is a race that the table must not start by itself; it keeps
            // the timer stopped after the advance.
            bool isWarmUpTriggeredNoAutoRaceStart = false;

            // A next race item that matches the selected race is either started at once, with
            // auto-start on, or left paused until RaceRunningChange sees that race start and calls
            // Play.
            if (eventTimeTableDetailedItem.EventTimeTableItemType == EventTimeTableItemType.Race) // Special Handling for Race
            {
                if (_eventTimeTable.IsAutomaticStartRace)
                {
                    if (ScoringEngineGlobal.SelectedRound != null && ScoringEngineGlobal.SelectedRace != null && ScoringEngineGlobal.SelectedRound.Type == RoundType.Main)
                    {
                        if (eventTimeTableDetailedItem.RoundType != null && eventTimeTableDetailedItem.RaceOrderNumber != null && ScoringEngineGlobal.SelectedRound.Type == eventTimeTableDetailedItem.RoundType && ScoringEngineGlobal.SelectedRace.OrderNumber == eventTimeTableDetailedItem.RaceOrderNumber)
                        {
                            ScoringEngineGlobal.OnForceRaceStart();
                        }
                    }
                    else if (ScoringEngineGlobal.SelectedRound != null && ScoringEngineGlobal.SelectedRace != null)
                    {
                        if (eventTimeTableDetailedItem.RoundType != null && eventTimeTableDetailedItem.RoundTypeOrderNumber != null && eventTimeTableDetailedItem.RaceOrderNumber != null && ScoringEngineGlobal.SelectedRound.Type == eventTimeTableDetailedItem.RoundType && ScoringEngineGlobal.SelectedRound.TypeOrderNumber == eventTimeTableDetailedItem.RoundTypeOrderNumber && ScoringEngineGlobal.SelectedRace.OrderNumber == eventTimeTableDetailedItem.RaceOrderNumber)
                        {
                            ScoringEngineGlobal.OnForceRaceStart();
                        }
                    }
                }
                else //WarmUp will stop - tell Load method not to play
                {
                    if (ScoringEngineGlobal.SelectedRound != null && ScoringEngineGlobal.SelectedRace != null && ScoringEngineGlobal.SelectedRound.Type == RoundType.Main)
                    {
                        if (eventTimeTableDetailedItem.RoundType != null && eventTimeTableDetailedItem.RaceOrderNumber != null && ScoringEngineGlobal.SelectedRound.Type == eventTimeTableDetailedItem.RoundType && ScoringEngineGlobal.SelectedRace.OrderNumber == eventTimeTableDetailedItem.RaceOrderNumber)
                        {
                            IsTimerRunning = false; //Stop timer since next item is the Race item
                            isWarmUpTriggeredNoAutoRaceStart = true;
                        }
                    }
                    else if (ScoringEngineGlobal.SelectedRound != null && ScoringEngineGlobal.SelectedRace != null)
                    {
                        if (eventTimeTableDetailedItem.RoundType != null && eventTimeTableDetailedItem.RoundTypeOrderNumber != null && eventTimeTableDetailedItem.RaceOrderNumber != null && ScoringEngineGlobal.SelectedRound.Type == eventTimeTableDetailedItem.RoundType && ScoringEngineGlobal.SelectedRound.TypeOrderNumber == eventTimeTableDetailedItem.RoundTypeOrderNumber && ScoringEngineGlobal.SelectedRace.OrderNumber == eventTimeTableDetailedItem.RaceOrderNumber)
                        {
                            IsTimerRunning = false; //Stop timer since next item is the Race item
                            isWarmUpTriggeredNoAutoRaceStart = true;
                        }
                    }
                }
            }

            // The advance itself: the new current item, its successor as preview, a fresh offset
            // and the full duration stamped to now.
            _currentEventTimeTableDetailedItem = eventTimeTableDetailedItem;
            _nextEventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(x => x.OrderNumber == _currentEventTimeTableDetailedItem.OrderNumber + 1).FirstOrDefault();

            DetailedTimeTableCalculateAheadBehindSchedule();

            _lastTimeSpanLeftToZero = TimeSpan.FromSeconds(_currentEventTimeTableDetailedItem.DurationSeconds);
            _lastTimerTickDateTime = DateTime.Now;
            if (!isWarmUpTriggeredNoAutoRaceStart)
            {
                IsTimerRunning = true;
            }

            //Call Ticks to handle new cases - updating these properties
            if (eventTimeTableDetailedItem.EventTimeTableItemType == EventTimeTableItemType.Race || eventTimeTableDetailedItem.EventTimeTableItemType == EventTimeTableItemType.RaceWarmUp)
            {
                Tick(TimeSpan.Zero);
            }
        }

        /// <summary>
        /// Resolves the next item's round and race to LIDs through the data manager, and outputs
        /// nulls when any part is missing or inactive. A main round is found by event alone; other
        /// rounds by type and type order number.
        /// </summary>
        private void DetailedTimeTableGetNextItemRoundLIDRaceLID(EventTimeTableDetailedItem nextItem, out long? roundLID, out long? raceLID)
        {
            roundLID = null;
            raceLID = null;

            if (nextItem.RoundType != null && nextItem.RoundTypeOrderNumber != null && nextItem.RaceOrderNumber != null && ScoringEngineGlobal.SelectedEvent != null)
            {
                Round? newRound = null;
                if (nextItem.RoundType.Value == RoundType.Main)
                {
                    newRound = ScoringEngineGlobal.DataManager.GetRoundActiveMain(ScoringEngineGlobal.SelectedEvent.LID);
                }
                else
                {
                    newRound = ScoringEngineGlobal.DataManager.GetRoundActiveByRoundTypeTypeOrderNumber(ScoringEngineGlobal.SelectedEvent.LID, nextItem.RoundType.Value, nextItem.RoundTypeOrderNumber.Value);
                }
                if (newRound != null)
                {
                    Race? newRace = ScoringEngineGlobal.DataManager.GetRaceActiveByRoundLIDRaceOrderNumber(newRound.LID, nextItem.RaceOrderNumber.Value);
                    if (newRace != null)
                    {
                        // Recorded before the forced change, so RaceChange compares the new
                        // selection with this LID and sees a change only if IsComplete differs
                        // from the stored flag.
                        _lastSelectedRaceLID = newRace.LID;
                        roundLID = newRound.LID;
                        raceLID = newRace.LID;
                    }
                }
            }
        }

        private void DetailedTimeTableFindNextRoundRaceToSwitchTo(out long? roundLID, out long? raceLID)
        {
            roundLID = null;
            raceLID = null;
            if (_currentEventTimeTableDetailedItem == null)
            {
                return;
            }

            long currentOrderNumber = _currentEventTimeTableDetailedItem.OrderNumber;
            for (long x = currentOrderNumber; x <= _eventTimeTableDetailedItems.Count; x++)
            {
                EventTimeTableDetailedItem? eventTimeTableDetailedItem = _eventTimeTableDetailedItems.Where(item => item.OrderNumber == currentOrderNumber).FirstOrDefault();
                if (eventTimeTableDetailedItem != null)
                {
                    if (eventTimeTableDetailedItem.RoundType != null && eventTimeTableDetailedItem.RoundTypeOrderNumber != null && eventTimeTableDetailedItem.RaceOrderNumber != null && ScoringEngineGlobal.SelectedEvent != null)
                    {
                        Round? newRound = ScoringEngineGlobal.DataManager.GetRoundActiveByRoundTypeTypeOrderNumber(ScoringEngineGlobal.SelectedEvent.LID, eventTimeTableDetailedItem.RoundType.Value, eventTimeTableDetailedItem.RoundTypeOrderNumber.Value);
                        if (newRound != null)
                        {
                            Race? newRace = ScoringEngineGlobal.DataManager.GetRaceActiveByRoundLIDRaceOrderNumber(newRound.LID, eventTimeTableDetailedItem.RaceOrderNumber.Value);
                            if (newRace != null)
                            {
                                roundLID = newRound.LID;
                                raceLID = newRace.LID;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same shape as every item tick below: compute remaining time without storing it, draw it,
        /// and hand over to the next item at zero.
        /// </summary>
        private void DetailedTimeTableRaceTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);
            DetailedTimeTableRaceTickDisplayTimeLeft(currentTimerTickTimeLeft);
            DetailedTimeTableRaceTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void DetailedTimeTableRaceTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            if (_currentEventTimeTableDetailedItem == null)
            {
                return;
            }
            // Round and race come from the item; " (Auto-Finish)" marks that running out of time
            // will finish the race.
            TimeTableText = String.Format(
                "{0} Race {1}{2}: "
                , DisplayHelper.RoundLetterTypeOrderNumberDisplay(_currentEventTimeTableDetailedItem.RoundType, _currentEventTimeTableDetailedItem.RoundTypeOrderNumber)
                , _currentEventTimeTableDetailedItem.RaceOrderNumber
                , _eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire ? " (Auto-Finish)" : string.Empty);
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
            NextTimeTableText = DetailedTimeTableNextItemDisplay();
        }

        /// <summary>
        /// The timer stops before the hand-over; the next item sets it running again unless it is a
        /// race that waits for a manual start.
        /// </summary>
        private void DetailedTimeTableRaceTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        /// <summary>
        /// Announcements for warm-ups run only on Windows; drawing and hand-over run everywhere.
        /// </summary>
        private void DetailedTimeTableRaceWarmUpTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);

            if (OperatingSystem.IsWindows())
            {
                DetailedTimeTableRaceWarmUpTickAnnouncements(currentTimerTickTimeLeft);
            }
            DetailedTimeTableRaceWarmUpTickDisplayTimeLeft(currentTimerTickTimeLeft);
            DetailedTimeTableRaceWarmUpTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        /// <summary>
        /// Speaks countdown cues only while the selected unfinished race is the one this warm-up
        /// belongs to, so browsing other races silences them. The crossing rules match the TypeID 2
        /// start countdown, except that "Less than 5" is queued here instead of spoken immediately.
        /// </summary>
        private void DetailedTimeTableRaceWarmUpTickAnnouncements(TimeSpan currentTimerTickTimeLeft)
        {
            if (ScoringEngineGlobal.SelectedRound == null || ScoringEngineGlobal.SelectedRace == null || ScoringEngineGlobal.SelectedRace.IsComplete)
            {
                return;
            }

            // Main rounds match on round type and race order; other rounds also on the round type
            // order number.
            if (ScoringEngineGlobal.SelectedRound.Type == RoundType.Main)
            {
                if (ScoringEngineGlobal.SelectedRound.Type != _currentEventTimeTableDetailedItem.RoundType || ScoringEngineGlobal.SelectedRace.OrderNumber != _currentEventTimeTableDetailedItem.RaceOrderNumber)
                {
                    return;
                }
            }
            else
            {
                if (ScoringEngineGlobal.SelectedRound.Type != _currentEventTimeTableDetailedItem.RoundType || ScoringEngineGlobal.SelectedRound.TypeOrderNumber != _currentEventTimeTableDetailedItem.RoundTypeOrderNumber || ScoringEngineGlobal.SelectedRace.OrderNumber != _currentEventTimeTableDetailedItem.RaceOrderNumber)
                {
                    return;
                }
            }

            //Announce to Engines - Per Minute
            if (_lastTimeSpanLeftToZero.Minutes > 0 && _lastTimeSpanLeftToZero.Seconds >= 1 && 1 > currentTimerTickTimeLeft.Seconds)
            {
                if (ScoringEngineGlobal.IsRaceStartCountdownMinutesAnnounced && ScoringEngineGlobal.RaceStartCountdownMinutesAnnouncedStart >= currentTimerTickTimeLeft.Minutes)
                {
                    if (_lastTimeSpanLeftToZero.Minutes == 1)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("1 minute to the start of the race"));
                    }
                    else
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("{0} minutes to the start of the race", _lastTimeSpanLeftToZero.Minutes));
                    }
                }
            }

            if (ScoringEngineGlobal.IsRaceStartCountdownAnnounceFifteenSecondIntervals)
            {
                if (_lastTimeSpanLeftToZero >= TimeSpan.FromSeconds(46) && TimeSpan.FromSeconds(46) > currentTimerTickTimeLeft)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("45 seconds to the start of the race"));
                }
                else if (_lastTimeSpanLeftToZero >= TimeSpan.FromSeconds(31) && TimeSpan.FromSeconds(31) > currentTimerTickTimeLeft)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("30 seconds to the start of the race"));
                }
                else if (_lastTimeSpanLeftToZero >= TimeSpan.FromSeconds(16) && TimeSpan.FromSeconds(16) > currentTimerTickTimeLeft)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("15 seconds to the start of the race"));
                }
            }

            //Announce to Engines - Per Second
            if (currentTimerTickTimeLeft.Minutes == 0 && _lastTimeSpanLeftToZero.Seconds > 0 && _lastTimeSpanLeftToZero.Seconds < 60 && _lastTimeSpanLeftToZero.Seconds > currentTimerTickTimeLeft.Seconds)
            {
                if (ScoringEngineGlobal.IsRaceStartCountdownSecondsAnnounced && ScoringEngineGlobal.RaceStartCountdownSecondsAnnouncedStart >= currentTimerTickTimeLeft.Seconds && ScoringEngineGlobal.RaceStartCountdownSecondsAnnouncedFinish <= currentTimerTickTimeLeft.Seconds)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately(string.Format("{0}", currentTimerTickTimeLeft.Seconds));
                }
            }

            //Announce to Engines - Less than 5
            if (ScoringEngineGlobal.IsRaceStartCountdownAnnounceLessThanFiveSeconds && _lastTimeSpanLeftToZero >= TimeSpan.FromSeconds(6) && TimeSpan.FromSeconds(6) > currentTimerTickTimeLeft)
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("Less than 5"));
            }
        }

        /// <summary>
        /// " (Auto-Start)" marks that the race will be started by the table when the warm-up ends.
        /// </summary>
        private void DetailedTimeTableRaceWarmUpTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = String.Format(
               "{0} Race {1} Warm-Up{2}: "
               , DisplayHelper.RoundLetterTypeOrderNumberDisplay(_currentEventTimeTableDetailedItem.RoundType, _currentEventTimeTableDetailedItem.RoundTypeOrderNumber)
               , _currentEventTimeTableDetailedItem.RaceOrderNumber
               , _eventTimeTable.IsAutomaticStartRace ? " (Auto-Start)" : string.Empty);
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
            NextTimeTableText = DetailedTimeTableNextItemDisplay();
        }

        private void DetailedTimeTableRaceWarmUpTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        /// <summary>
        /// Delay, meal break, meeting, trophy, countdown, practice, re-seeding and introduction
        /// items all share this shape, differing only in their label.
        /// </summary>
        private void DetailedTimeTableDelayTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);
            DetailedTimeTableDelayTickDisplayTimeLeft(currentTimerTickTimeLeft);
            DetailedTimeTableDelayTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void DetailedTimeTableDelayTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = String.Format("Delay: ");
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
            NextTimeTableText = DetailedTimeTableNextItemDisplay();
        }

        /// <summary>
        /// The hand-over happens on the pass where remaining time reaches zero or less.
        /// </summary>
        private void DetailedTimeTableDelayTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        private void DetailedTimeTableMealBreakTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);
            DetailedTimeTableMealBreakTickDisplayTimeLeft(currentTimerTickTimeLeft);
            DetailedTimeTableMealBreakTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void DetailedTimeTableMealBreakTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = String.Format("Meal Break: ");
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
            NextTimeTableText = DetailedTimeTableNextItemDisplay();
        }

        private void DetailedTimeTableMealBreakTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        private void DetailedTimeTableDriversMeetingTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);
            DetailedTimeTableDriversMeetingTickDisplayTimeLeft(currentTimerTickTimeLeft);
            DetailedTimeTableDriversMeetingTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void DetailedTimeTableDriversMeetingTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = String.Format("Driver's Meeting: ");
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
            NextTimeTableText = DetailedTimeTableNextItemDisplay();
        }

        private void DetailedTimeTableDriversMeetingTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        private void DetailedTimeTableTrophyPresentationTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);
            DetailedTimeTableTrophyPresentationTickDisplayTimeLeft(currentTimerTickTimeLeft);
            DetailedTimeTableTrophyPresentationTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void DetailedTimeTableTrophyPresentationTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = String.Format("Trophy Presentation: ");
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
            NextTimeTableText = DetailedTimeTableNextItemDisplay();
        }

        private void DetailedTimeTableTrophyPresentationTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        /// <summary>
        /// Also drives the synthetic item that DetailedTimeTableRaceScreenNavigatedTo inserts
        /// before the first item of the day.
        /// </summary>
        private void DetailedTimeTableCountdownToStartTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);
            DetailedTimeTableCountdownToStartTickDisplayTimeLeft(currentTimerTickTimeLeft);
            DetailedTimeTableCountdownToStartTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void DetailedTimeTableCountdownToStartTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = String.Format("Countdown to Start: ");
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
            NextTimeTableText = DetailedTimeTableNextItemDisplay();
        }

        private void DetailedTimeTableCountdownToStartTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        private void DetailedTimeTablePracticeTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);
            DetailedTimeTablePracticeTickDisplayTimeLeft(currentTimerTickTimeLeft);
            DetailedTimeTablePracticeTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void DetailedTimeTablePracticeTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = String.Format("Practice: ");
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
            NextTimeTableText = DetailedTimeTableNextItemDisplay();
        }

        private void DetailedTimeTablePracticeTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        private void DetailedTimeTableReSeedingTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);
            DetailedTimeTableReSeedingTickDisplayTimeLeft(currentTimerTickTimeLeft);
            DetailedTimeTableReSeedingTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void DetailedTimeTableReSeedingTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = String.Format("Re-Seeding: ");
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
            NextTimeTableText = DetailedTimeTableNextItemDisplay();
        }

        private void DetailedTimeTableReSeedingTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        private void DetailedTimeTableDriverIntroductionsTick(TimeSpan timeElapsed)
        {
            TimeSpan currentTimerTickTimeLeft = _lastTimeSpanLeftToZero.Subtract(timeElapsed);
            DetailedTimeTableDriverIntroductionsTickDisplayTimeLeft(currentTimerTickTimeLeft);
            DetailedTimeTableDriverIntroductionsTickTimerReachesZero(currentTimerTickTimeLeft);
        }

        private void DetailedTimeTableDriverIntroductionsTickDisplayTimeLeft(TimeSpan currentTimerTickTimeLeft)
        {
            TimeTableText = String.Format("Driver Introductions: ");
            ClockTimeSpan = currentTimerTickTimeLeft;
            SetClockTextColor(currentTimerTickTimeLeft);
            NextTimeTableText = DetailedTimeTableNextItemDisplay();
        }

        private void DetailedTimeTableDriverIntroductionsTickTimerReachesZero(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds <= 0)
            {
                IsTimerRunning = false;
                DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
            }
        }

        /// <summary>
        /// For TypeID 3 the offset is formatted with the same DisplayHelper call as the clock and
        /// coloured; for any other type the clock and offset are cleared instead.
        /// </summary>
        private void DetailedTimeTableGenerateTimeSpanOnScheduleText()
        {
            if (_eventTimeTable != null && _eventTimeTable.TypeID == 3)
            {
                DetailedOffsetTimeText = string.Format("({0})", DisplayHelper.ToSecondsString(_detailedTimeTableTimeSpanOnSchedule, 0, false, true, -0.5));
                DetailedTimeTableColorTimer(_detailedTimeTableTimeSpanOnSchedule);
            }
            else
            {
                ClockTimeSpan = null;
                DetailedOffsetTimeText = string.Empty;
            }
        }

        /// <summary>
        /// Builds the preview line for the next item, returning null when there is none. Race and
        /// warm-up items use the decimal overload of ToSecondsString and the other types the
        /// TimeSpan overload; a type without a case, such as CountdownToStart, shows "&gt;
        /// (Unknown)".
        /// </summary>
        private string DetailedTimeTableNextItemDisplay()
        {
            if (_nextEventTimeTableDetailedItem == null)
            {
                return null;
            }

            switch (_nextEventTimeTableDetailedItem.EventTimeTableItemType)
            {
                case EventTimeTableItemType.Race:
                    {
                        return String.Format(
                            "> {0} Race {1}{2}: {3}"
                            , DisplayHelper.RoundLetterTypeOrderNumberDisplay(_nextEventTimeTableDetailedItem.RoundType, _nextEventTimeTableDetailedItem.RoundTypeOrderNumber)
                            , _nextEventTimeTableDetailedItem.RaceOrderNumber
                            , _eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire ? " (Auto-Finish)" : string.Empty
                            , DisplayHelper.ToSecondsString((decimal)_nextEventTimeTableDetailedItem.DurationSeconds, 0, false, true, -0.5)
                            );
                    }
                case EventTimeTableItemType.RaceWarmUp:
                    {
                        return String.Format(
                            "> {0} Race {1} Warm-Up{2}: {3}"
                            , DisplayHelper.RoundLetterTypeOrderNumberDisplay(_nextEventTimeTableDetailedItem.RoundType, _nextEventTimeTableDetailedItem.RoundTypeOrderNumber)
                            , _nextEventTimeTableDetailedItem.RaceOrderNumber
                            , _eventTimeTable.IsAutomaticStartRace ? " (Auto-Start)" : string.Empty
                            , DisplayHelper.ToSecondsString((decimal)_nextEventTimeTableDetailedItem.DurationSeconds, 0, false, true, -0.5)
                            );
                    }
                case EventTimeTableItemType.Delay:
                    {
                        return String.Format(
                            "> Delay: {0}"
                            , DisplayHelper.ToSecondsString(TimeSpan.FromSeconds(_nextEventTimeTableDetailedItem.DurationSeconds), 0, false, true, -0.5)
                            );
                    }
                case EventTimeTableItemType.MealBreak:
                    {
                        return String.Format(
                            "> Meal Break: {0}"
                            , DisplayHelper.ToSecondsString(TimeSpan.FromSeconds(_nextEventTimeTableDetailedItem.DurationSeconds), 0, false, true, -0.5)
                            );
                    }
                // The first word comes from DisplayHelper.DriverDisplay instead of a fixed string.
                case EventTimeTableItemType.DriversMeeting:
                    {
                        return String.Format(
                            "> {0}'s Meeting: {1}"
                            , DisplayHelper.DriverDisplay(true, false, false)
                            , DisplayHelper.ToSecondsString(TimeSpan.FromSeconds(_nextEventTimeTableDetailedItem.DurationSeconds), 0, false, true, -0.5)
                            );
                    }
                case EventTimeTableItemType.TrophyPresentation:
                    {
                        return String.Format(
                            "> Trophy Presentation: {0}"
                            , DisplayHelper.ToSecondsString(TimeSpan.FromSeconds(_nextEventTimeTableDetailedItem.DurationSeconds), 0, false, true, -0.5)
                            );
                    }
                case EventTimeTableItemType.Practice:
                    {
                        return String.Format(
                            "> Practice: {0}"
                            , DisplayHelper.ToSecondsString(TimeSpan.FromSeconds(_nextEventTimeTableDetailedItem.DurationSeconds), 0, false, true, -0.5)
                            );
                    }
                case EventTimeTableItemType.ReSeeding:
                    {
                        return String.Format(
                            "> Re-Seeding: {0}"
                            , DisplayHelper.ToSecondsString(TimeSpan.FromSeconds(_nextEventTimeTableDetailedItem.DurationSeconds), 0, false, true, -0.5)
                            );
                    }
                case EventTimeTableItemType.DriverIntroductions:
                    {
                        return String.Format(
                            "> Driver Introductions: {0}"
                            , DisplayHelper.ToSecondsString(TimeSpan.FromSeconds(_nextEventTimeTableDetailedItem.DurationSeconds), 0, false, true, -0.5)
                            );
                    }
                default:
                    {
                        return "> (Unknown)";
                    }
            }
        }

        /// <summary>
        /// A dead band of ±0.5 s stays white. Example: +0.3 s is white, +0.6 s green, −0.7 s red.
        /// </summary>
        private void DetailedTimeTableColorTimer(TimeSpan currentTimerTickTimeLeft)
        {
            if (currentTimerTickTimeLeft.TotalSeconds > 0.5) //Extra leniancy to 0.49 when triggered at 315 will Start Race at 1:14
            {
                DetailedOffsetTimeTextColor = "#33FF00"; //Green
            }
            else if (currentTimerTickTimeLeft.TotalSeconds < -0.5) //Extra leniancy to 0.49 when triggered at 315 will Start Race at 1:14
            {
                DetailedOffsetTimeTextColor = "Red";
            }
            else
            {
                DetailedOffsetTimeTextColor = "White";
            }
        }

        #endregion

        #region Category - Basic Methods

        /// <summary>
        /// Only TypeID 3 steps back an item. Every VCR action below ends the same way: when paused,
        /// one zero-length Tick redraws, and the timer is forced back to stopped in case that
        /// redraw reached zero and loaded an item that set it running; OnTimerChange then redraws
        /// and notifies.
        /// </summary>
        private void LastItem()
        {
            if (_eventTimeTable == null)
            {
                // Do Nothing
            }
            else
            {
                if (_eventTimeTable.TypeID == 1) //None / null
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 3) //VCR
                {
                    LastItemDetailedTimeTable();
                }
            }

            // A jump to zero or below while paused still fires the zero action in this redraw: in
            // TypeID 2 it can change, start or finish a race, and in TypeID 3 it moves to the next
            // item.
            if (!_isTimerRunning)
            {
                Tick(TimeSpan.Zero);
                IsTimerRunning = false;
            }
            OnTimerChange();
        }

        private void LastItemDetailedTimeTable()
        {
            DetailedTimeTableLoadLastDetailedItem();
        }

        /// <summary>
        /// Adds 60 s of remaining time in either mode.
        /// </summary>
        private void SuperRewind()
        {
            if (_eventTimeTable == null)
            {
                // Do Nothing
            }
            else
            {
                if (_eventTimeTable.TypeID == 1) //None / null
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                {
                    SuperRewindCountdownsBetweenRaces();
                }
                else if (_eventTimeTable.TypeID == 3) //VCR
                {
                    SuperRewindDetailedTimeTable();
                }
            }

            if (!_isTimerRunning)
            {
                Tick(TimeSpan.Zero);
                IsTimerRunning = false;
            }

            OnTimerChange();
        }

        private void SuperRewindCountdownsBetweenRaces()
        {
            _lastTimeSpanLeftToZero = _lastTimeSpanLeftToZero.Add(TimeSpan.FromSeconds(60)); //update Timer Values
            _lastTimerTickDateTime = DateTime.Now;
        }

        /// <summary>
        /// Adding 60 s to the remaining time means 60 s less progress, so the offset falls by 60 s,
        /// which matches the formula in DetailedTimeTableCalculateAheadBehindSchedule until the
        /// next public Tick recomputes it.
        /// </summary>
        private void SuperRewindDetailedTimeTable()
        {
            _lastTimeSpanLeftToZero = _lastTimeSpanLeftToZero.Add(TimeSpan.FromSeconds(60));
            _lastTimerTickDateTime = DateTime.Now;
            _detailedTimeTableTimeSpanOnSchedule = _detailedTimeTableTimeSpanOnSchedule.Add(TimeSpan.FromSeconds(-60));
        }

        /// <summary>
        /// Adds 10 s of remaining time; for TypeID 3 the offset falls by the same 10 s.
        /// </summary>
        private void Rewind()
        {
            if (_eventTimeTable == null)
            {
                // Do Nothing
            }
            else
            {
                if (_eventTimeTable.TypeID == 1) //None / null
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                {
                    RewindCountdownsBetweenRaces();
                }
                else if (_eventTimeTable.TypeID == 3) //Detailed Table
                {
                    RewindDetailedTimeTable();
                }
            }

            if (!_isTimerRunning)
            {
                Tick(TimeSpan.Zero);
                IsTimerRunning = false;
            }

            OnTimerChange();
        }

        private void RewindCountdownsBetweenRaces()
        {
            _lastTimeSpanLeftToZero = _lastTimeSpanLeftToZero.Add(TimeSpan.FromSeconds(10)); //update Timer Values
            _lastTimerTickDateTime = DateTime.Now;
        }

        private void RewindDetailedTimeTable()
        {
            _lastTimeSpanLeftToZero = _lastTimeSpanLeftToZero.Add(TimeSpan.FromSeconds(10));
            _lastTimerTickDateTime = DateTime.Now;
            _detailedTimeTableTimeSpanOnSchedule = _detailedTimeTableTimeSpanOnSchedule.Add(TimeSpan.FromSeconds(-10));
        }

        /// <summary>
        /// Stops counting without touching the remaining time; Play restamps before resuming.
        /// </summary>
        private void Pause()
        {
            if (_isTimerRunning)
            {
                IsTimerRunning = false;
            }
            OnTimerChange();
        }

        /// <summary>
        /// The restamp keeps paused time out of the next elapsed value. Example: paused at 30 s for
        /// 2 minutes, resuming still shows 30 s; without the restamp the first pass would subtract
        /// 120 s and reach zero.
        /// </summary>
        private void Play()
        {
            if (!IsTimerRunning)
            {
                _lastTimerTickDateTime = DateTime.Now;
                IsTimerRunning = true;
            }
            OnTimerChange();
        }

        /// <summary>
        /// Removes 10 s of remaining time; for TypeID 3 the offset rises by 10 s. From 25 s one
        /// press gives 15 s.
        /// </summary>
        private void FastForward()
        {
            if (_eventTimeTable == null)
            {
                // Do Nothing
            }
            else
            {
                if (_eventTimeTable.TypeID == 1) //None / null
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                {
                    FastForwardCountdownsBetweenRaces();
                }
                else if (_eventTimeTable.TypeID == 3) //VCR
                {
                    FastForwardDetailedTimeTable();
                }
            }


            if (!_isTimerRunning)
            {
                Tick(TimeSpan.Zero);
                IsTimerRunning = false;
            }
            OnTimerChange();
        }

        private void FastForwardCountdownsBetweenRaces()
        {
            _lastTimeSpanLeftToZero = _lastTimeSpanLeftToZero.Add(TimeSpan.FromSeconds(-10)); //update Timer Values
            _lastTimerTickDateTime = DateTime.Now;
        }

        private void FastForwardDetailedTimeTable()
        {
            _lastTimeSpanLeftToZero = _lastTimeSpanLeftToZero.Add(TimeSpan.FromSeconds(-10));
            _lastTimerTickDateTime = DateTime.Now;
            _detailedTimeTableTimeSpanOnSchedule = _detailedTimeTableTimeSpanOnSchedule.Add(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Removes 60 s; from 25 s the clock jumps to −35 s, turns red and the zero action runs on
        /// the next pass.
        /// </summary>
        private void SuperFastForward()
        {
            if (_eventTimeTable == null)
            {
                // Do Nothing
            }
            else
            {
                if (_eventTimeTable.TypeID == 1) //None / null
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                {
                    SuperFastForwardCountdownsBetweenRaces();
                }
                else if (_eventTimeTable.TypeID == 3) //VCR
                {
                    SuperFastForwardDetailedTimeTable();
                }
            }

            if (!_isTimerRunning)
            {
                Tick(TimeSpan.Zero);
                IsTimerRunning = false;
            }
            OnTimerChange();
        }

        private void SuperFastForwardCountdownsBetweenRaces()
        {
            _lastTimeSpanLeftToZero = _lastTimeSpanLeftToZero.Add(TimeSpan.FromSeconds(-60)); //update Timer Values
            _lastTimerTickDateTime = DateTime.Now;
        }

        private void SuperFastForwardDetailedTimeTable()
        {
            _lastTimeSpanLeftToZero = _lastTimeSpanLeftToZero.Add(TimeSpan.FromSeconds(-60));
            _lastTimerTickDateTime = DateTime.Now;
            _detailedTimeTableTimeSpanOnSchedule = _detailedTimeTableTimeSpanOnSchedule.Add(TimeSpan.FromSeconds(60));
        }

        /// <summary>
        /// Only TypeID 3 reacts, by jumping to the selected race's warm-up item and restarting it
        /// at its full duration.
        /// </summary>
        private void GoToRace()
        {
            if (_eventTimeTable == null)
            {
                // Do Nothing
            }
            else
            {
                if (_eventTimeTable.TypeID == 1) //None / null
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 3) //Detailed
                {
                    GoToRaceDetailedTimeTable();
                }
            }

            if (!_isTimerRunning)
            {
                Tick(TimeSpan.Zero);
                IsTimerRunning = false;
            }
            OnTimerChange();
        }

        private void GoToRaceDetailedTimeTable()
        {
            DetailedTimeTableGoToCurrentRaceWarmUp();
        }

        /// <summary>
        /// Only TypeID 3 reacts, with the same advance an item's clock reaching zero would cause,
        /// including forced race starts, finishes and changes.
        /// </summary>
        private void NextItem()
        {
            if (_eventTimeTable == null)
            {
                // Do Nothing
            }
            else
            {
                if (_eventTimeTable.TypeID == 1) //None / null
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 2) //Countdowns Between Races
                {
                    //Do Nothing
                }
                else if (_eventTimeTable.TypeID == 3) //Detailed
                {
                    NextItemDetailedTimeTable();
                }
            }

            if (!_isTimerRunning)
            {
                Tick(TimeSpan.Zero);
                IsTimerRunning = false;
            }
            OnTimerChange();
        }

        private void NextItemDetailedTimeTable()
        {
            DetailedTimeTableLoadNextDetailedItemAndTriggerEvents();
        }

        #endregion

        #region Scoring Engine Events

        /// <summary>
        /// The event arguments must be KeyEventArgs, or the cast throws InvalidCastException. The
        /// checks read the live keyboard state through Keyboard.IsKeyDown, and each is a separate
        /// if, so holding several keys with Ctrl runs several actions in this order.
        /// </summary>
        private void ScoringEngineGlobal_KeyPressed(object sender, EventArgs e)
        {
            KeyEventArgs ev = (KeyEventArgs)e;

            // With Ctrl held: K goes back 60 s, L back 10 s, the question-mark key toggles play,
            // the semicolon key forward 10 s, and the quote or tilde key forward 60 s.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) //Control Key
            {
                if (Keyboard.IsKeyDown(Key.K)) //SuperRewind
                {
                    superRewindCommand_OnExecuting(null);
                }
                if (Keyboard.IsKeyDown(Key.L)) //Rewind
                {
                    rewindCommand_OnExecuting(null);
                }
                if (Keyboard.IsKeyDown(Key.OemQuestion)) //PlayPause
                {
                    playPauseCommand_OnExecuting(null);
                }
                if (Keyboard.IsKeyDown(Key.OemSemicolon)) //FastForward
                {
                    fastForwardCommand_OnExecuting(null);
                }
                if (Keyboard.IsKeyDown(Key.OemQuotes) || Keyboard.IsKeyDown(Key.OemTilde)) //SuperFastForward
                {
                    superFastForwardCommand_OnExecuting(null);
                }
            }
        }

        /// <summary>
        /// An event change always reloads, whether or not the table follows the race screen.
        /// </summary>
        private void ScoringEngineGlobal_AfterEventChange(object sender, EventArgs e)
        {
            LoadEventTimeTable();
        }

        /// <summary>
        /// Edits to the time table reload it at once, dropping any countdown in progress.
        /// </summary>
        private void ScoringEngineGlobal_EventTimeTableChange(object? sender, EventArgs e)
        {
            LoadEventTimeTable();
        }

        /// <summary>
        /// The race handlers below do nothing while IsTimeTableLinkedToRaceScreen is false.
        /// </summary>
        private void ScoringEngineGlobal_RaceChange(object? sender, EventArgs e)
        {
            if (_isTimeTableLinkedToRaceScreen)
            {
                RaceChange();
            }
        }

        private void ScoringEngineGlobal_RaceRunningChange(object? sender, EventArgs e)
        {
            if (_isTimeTableLinkedToRaceScreen)
            {
                RaceRunningChange();
            }
        }

        private void ScoringEngineGlobal_RaceAllDriversFinished(object? sender, EventArgs e)
        {
            if (_isTimeTableLinkedToRaceScreen)
            {
                RaceAllDriversFinished();
            }
        }

        private void ScoringEngineGlobal_RaceTimerExpired(object? sender, EventArgs e)
        {
            if (_isTimeTableLinkedToRaceScreen)
            {
                RaceTimerExpired();
            }
        }

        #endregion
    }
}
