/*
 * Drives the event time table screen. It loads or creates the time table record for the selected
 * event and exposes its automation settings as bound properties that are saved on every change. It
 * also manages the per-day list of detailed rows, which can be added, edited, moved, deleted and
 * recalculated. Control runs from LoadEventTimeTable, which picks the screen state, through
 * LoadEventTimeTableDetailed for the viewed date, into LoadEventTimeTableDetailedItemViewModels,
 * which rebuilds the rows from the data manager. Each command changes stored rows through the data
 * manager or EventHelper, reloads the day, clears the selection and raises
 * ScoringEngineGlobal.OnEventTimeTableChange.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// _eventTimeTable is replaced on each LoadEventTimeTable call, so every property that reads it
    /// refers to the table loaded last. Row view models are created with this instance as their
    /// parent. ValidateProperty serves both the IDataErrorInfo indexer and the checks each command
    /// runs before it changes anything.
    /// </summary>
    public class EventTimeTableViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        /// <summary>
        /// LoadEventTimeTable sets this flag together with NeedEventWarningVisible and
        /// TimeTableOptionsVisible. After each load exactly one of the three is true: child, no
        /// event selected, or options shown.
        /// </summary>
        private bool _noTimeTableIfChildWarningVisible;
        public bool NoTimeTableIfChildWarningVisible
        {
            get { return _noTimeTableIfChildWarningVisible; }
            set
            {
                if (_noTimeTableIfChildWarningVisible != value)
                {
                    _noTimeTableIfChildWarningVisible = value;
                    NotifyPropertyChanged("NoTimeTableIfChildWarningVisible");
                }
            }
        }

        private bool _needEventWarningVisible;
        public bool NeedEventWarningVisible
        {
            get { return _needEventWarningVisible; }
            set
            {
                if (_needEventWarningVisible != value)
                {
                    _needEventWarningVisible = value;
                    NotifyPropertyChanged("NeedEventWarningVisible");
                }
            }
        }

        /// <summary>
        /// Target clock time for UpdateCountdownTimeCommand. Only its difference from DateTime.Now
        /// at the moment the command runs is used. Initialize seeds it with the construction
        /// moment, which is already in the past when the command runs.
        /// </summary>
        private DateTime _updateCountdownTime;
        public DateTime UpdateCountdownTime
        {
            get { return _updateCountdownTime; }
            set
            {
                if (_updateCountdownTime != value)
                {
                    _updateCountdownTime = value;
                    NotifyPropertyChanged("UpdateCountdownTime");
                }
            }
        }

        /// <summary>
        /// True only in the third branch of LoadEventTimeTable, where a real event is selected and
        /// its stored table has been loaded or created.
        /// </summary>
        private bool _timeTableOptionsVisible;
        public bool TimeTableOptionsVisible
        {
            get { return _timeTableOptionsVisible; }
            set
            {
                if (_timeTableOptionsVisible != value)
                {
                    _timeTableOptionsVisible = value;
                    NotifyPropertyChanged("TimeTableOptionsVisible");
                }
            }
        }

        /// <summary>
        /// Backing record for the persisted settings below. Each setter that writes to it calls
        /// UpdateEventTimeTable straight away, so there is no separate save step and no pending
        /// state to discard.
        /// </summary>
        private EventTimeTable _eventTimeTable;
        /// <summary>
        /// Order matters here: save, then reload, then broadcast. LoadEventTimeTable reads the
        /// table again from the data manager, replacing this instance. It loads the day rows only
        /// when TypeID is 3, so listeners notified afterwards see the rows for the new type.
        /// </summary>
        public long TypeID
        {
            get { return _eventTimeTable.TypeID; }
            set
            {
                if (_eventTimeTable.TypeID != value)
                {
                    _eventTimeTable.TypeID = value;
                    NotifyPropertyChanged("TypeID");

                    ScoringEngineGlobal.DataManager.UpdateEventTimeTable(_eventTimeTable);
                    LoadEventTimeTable();
                    ScoringEngineGlobal.OnEventTimeTableChange();
                }
            }
        }

        /// <summary>
        /// This and the following automation and finish settings share one pattern. A changed value
        /// is written to the model, saved at once through UpdateEventTimeTable and announced with
        /// OnEventTimeTableChange. An equal value does nothing, so rebinding the same value causes
        /// no write.
        /// </summary>
        public bool IsAutomaticNextRace
        {
            get { return _eventTimeTable.IsAutomaticNextRace; }
            set
            {
                if (_eventTimeTable.IsAutomaticNextRace != value)
                {
                    _eventTimeTable.IsAutomaticNextRace = value;
                    NotifyPropertyChanged("IsAutomaticNextRace");

                    ScoringEngineGlobal.DataManager.UpdateEventTimeTable(_eventTimeTable);
                    ScoringEngineGlobal.OnEventTimeTableChange();
                }
            }
        }

        /// <summary>
        /// Delay in seconds. ValidateProperty rejects negatives for this name, but the setter saves
        /// any value without calling it.
        /// </summary>
        public long AutomaticNextRaceDelaySeconds
        {
            get { return _eventTimeTable.AutomaticNextRaceDelaySeconds; }
            set
            {
                if (_eventTimeTable.AutomaticNextRaceDelaySeconds != value)
                {
                    _eventTimeTable.AutomaticNextRaceDelaySeconds = value;
                    NotifyPropertyChanged("AutomaticNextRaceDelaySeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventTimeTable(_eventTimeTable);
                    ScoringEngineGlobal.OnEventTimeTableChange();
                }
            }
        }

        /// <summary>
        /// Any change to this flag clears IsAutomaticStartRace if it was on, and raises that
        /// property's notification too. Together with the IsAutomaticStartRace setter, which forces
        /// this flag on, the pair never leaves start race on with the countdown off. Both flags go
        /// out in the single UpdateEventTimeTable call that follows.
        /// </summary>
        public bool IsAutomaticStartRaceCountdown
        {
            get { return _eventTimeTable.IsAutomaticStartRaceCountdown; }
            set
            {
                if (_eventTimeTable.IsAutomaticStartRaceCountdown != value)
                {
                    _eventTimeTable.IsAutomaticStartRaceCountdown = value;
                    NotifyPropertyChanged("IsAutomaticStartRaceCountdown");

                    // if automatic start race, automatic start race countdown
                    // can not be false
                    if (_eventTimeTable.IsAutomaticStartRace)
                    {
                        _eventTimeTable.IsAutomaticStartRace = false;
                        NotifyPropertyChanged("IsAutomaticStartRace");
                    }

                    ScoringEngineGlobal.DataManager.UpdateEventTimeTable(_eventTimeTable);
                    ScoringEngineGlobal.OnEventTimeTableChange();
                }
            }
        }

        /// <summary>
        /// Countdown length in seconds, saved like the other settings. A negative value is reported
        /// by the indexer, not blocked here.
        /// </summary>
        public long AutomaticStartRaceCountdownSeconds
        {
            get { return _eventTimeTable.AutomaticStartRaceCountdownSeconds; }
            set
            {
                if (_eventTimeTable.AutomaticStartRaceCountdownSeconds != value)
                {
                    _eventTimeTable.AutomaticStartRaceCountdownSeconds = value;
                    NotifyPropertyChanged("AutomaticStartRaceCountdownSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventTimeTable(_eventTimeTable);
                    ScoringEngineGlobal.OnEventTimeTableChange();
                }
            }
        }

        /// <summary>
        /// Any change forces the countdown flag on if it was off. Example: with the countdown off,
        /// setting start race true ends with both true, and one update saves both.
        /// </summary>
        public bool IsAutomaticStartRace
        {
            get { return _eventTimeTable.IsAutomaticStartRace; }
            set
            {
                if (_eventTimeTable.IsAutomaticStartRace != value)
                {
                    _eventTimeTable.IsAutomaticStartRace = value;
                    NotifyPropertyChanged("IsAutomaticStartRace");

                    // if automatic start race, automatic start race countdown
                    // can not be false
                    if (!_eventTimeTable.IsAutomaticStartRaceCountdown)
                    {
                        _eventTimeTable.IsAutomaticStartRaceCountdown = true;
                        NotifyPropertyChanged("IsAutomaticStartRaceCountdown");
                    }

                    ScoringEngineGlobal.DataManager.UpdateEventTimeTable(_eventTimeTable);
                    ScoringEngineGlobal.OnEventTimeTableChange();
                }
            }
        }

        public bool IsAutomaticFinishRaceWhenAllDriversFinished
        {
            get { return _eventTimeTable.IsAutomaticFinishRaceWhenAllDriversFinished; }
            set
            {
                if (_eventTimeTable.IsAutomaticFinishRaceWhenAllDriversFinished != value)
                {
                    _eventTimeTable.IsAutomaticFinishRaceWhenAllDriversFinished = value;
                    NotifyPropertyChanged("IsAutomaticFinishRaceWhenAllDriversFinished");

                    ScoringEngineGlobal.DataManager.UpdateEventTimeTable(_eventTimeTable);
                    ScoringEngineGlobal.OnEventTimeTableChange();
                }
            }
        }

        public bool IsAutomaticFinishRaceWhenTimerLapsExpire
        {
            get { return _eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire; }
            set
            {
                if (_eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire != value)
                {
                    _eventTimeTable.IsAutomaticFinishRaceWhenTimerLapsExpire = value;
                    NotifyPropertyChanged("IsAutomaticFinishRaceWhenTimerLapsExpire");

                    ScoringEngineGlobal.DataManager.UpdateEventTimeTable(_eventTimeTable);
                    ScoringEngineGlobal.OnEventTimeTableChange();
                }
            }
        }

        /// <summary>
        /// Finish timer seconds, saved and announced the same way as the settings above.
        /// </summary>
        public long AutomaticFinishRaceWhenTimerLapsExpireSeconds
        {
            get { return _eventTimeTable.AutomaticFinishRaceWhenTimerLapsExpireSeconds; }
            set
            {
                if (_eventTimeTable.AutomaticFinishRaceWhenTimerLapsExpireSeconds != value)
                {
                    _eventTimeTable.AutomaticFinishRaceWhenTimerLapsExpireSeconds = value;
                    NotifyPropertyChanged("AutomaticFinishRaceWhenTimerLapsExpireSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventTimeTable(_eventTimeTable);
                    ScoringEngineGlobal.OnEventTimeTableChange();
                }
            }
        }

        /// <summary>
        /// Saved like the settings above but without OnEventTimeTableChange, so a caption edit does
        /// not alert other listeners to a time table change.
        /// </summary>
        public string PrintCaption
        {
            get { return _eventTimeTable.PrintCaption; }
            set
            {
                if (_eventTimeTable.PrintCaption != value)
                {
                    _eventTimeTable.PrintCaption = value;
                    NotifyPropertyChanged("PrintCaption");

                    ScoringEngineGlobal.DataManager.UpdateEventTimeTable(_eventTimeTable);
                }
            }
        }

        /// <summary>
        /// The day being viewed. A change reloads the start time, the rows and the rounds for that
        /// day through LoadEventTimeTableDetailed. Initialize writes the field directly to today
        /// without loading anything.
        /// </summary>
        private DateTime _eventTimeTableDate;
        public DateTime EventTimeTableDate
        {
            get { return _eventTimeTableDate; }
            set
            {
                if (_eventTimeTableDate != value)
                {
                    _eventTimeTableDate = value;
                    NotifyPropertyChanged("EventTimeTableDate");

                    LoadEventTimeTableDetailed();
                }
            }
        }

        /// <summary>
        /// Editable only while the viewed day has no rows. Both the reload and the append path of
        /// AddItem switch it off once a row exists, because from then on new rows take their start
        /// from the row before them.
        /// </summary>
        private bool _isEventTimeTableStartTimeEnabled;
        public bool IsEventTimeTableStartTimeEnabled
        {
            get { return _isEventTimeTableStartTimeEnabled; }
            set
            {
                if (_isEventTimeTableStartTimeEnabled != value)
                {
                    _isEventTimeTableStartTimeEnabled = value;
                    NotifyPropertyChanged("IsEventTimeTableStartTimeEnabled");
                }
            }
        }

        /// <summary>
        /// Every new start time is copied into UpdateStartTime, so the recalculate field shows the
        /// current day start until the user edits it. Changes to UpdateStartTime do not flow back
        /// here.
        /// </summary>
        private DateTime _eventTimeTableStartTime;
        public DateTime EventTimeTableStartTime
        {
            get { return _eventTimeTableStartTime; }
            set
            {
                if (_eventTimeTableStartTime != value)
                {
                    _eventTimeTableStartTime = value;
                    NotifyPropertyChanged("EventTimeTableStartTime");

                    UpdateStartTime = value;
                }
            }
        }

        /// <summary>
        /// A change reapplies race class information to the rows already loaded, through
        /// EventHelper, using ScoringEngineGlobal.SelectedEvent.LID, so an event must be selected
        /// when this is set. Both report commands also receive this flag.
        /// </summary>
        private bool _predictRaceInfoRaceClasses;
        public bool PredictRaceInfoRaceClasses
        {
            get { return _predictRaceInfoRaceClasses; }
            set
            {
                if (_predictRaceInfoRaceClasses != value)
                {
                    _predictRaceInfoRaceClasses = value;
                    NotifyPropertyChanged("PredictRaceInfoRaceClasses");

                    EventHelper.UpdateEventTimeTableRaceInformationRaceClass(
                        ScoringEngineGlobal.SelectedEvent.LID, 
                        _eventTimeTableDetailedItemViewModels, 
                        value);
                }
            }
        }

        /// <summary>
        /// Rows for the viewed day. LoadEventTimeTableDetailedItemViewModels replaces the whole
        /// collection, while the append path of AddItem adds to it in place. A holder of an old
        /// collection reference does not see reloads.
        /// </summary>
        private ObservableCollection<EventTimeTableDetailedItemViewModel> _eventTimeTableDetailedItemViewModels;
        public ObservableCollection<EventTimeTableDetailedItemViewModel> EventTimeTableDetailedItemViewModels
        {
            get { return _eventTimeTableDetailedItemViewModels; }
            set
            {
                if (_eventTimeTableDetailedItemViewModels != value)
                {
                    _eventTimeTableDetailedItemViewModels = value;
                    NotifyPropertyChanged("EventTimeTableDetailedItemViewModels");
                }
            }
        }

        /// <summary>
        /// The selection decides where new items are inserted and what update, move and delete act
        /// on. Setting it to null, as each command does after reloading, leaves the update fields
        /// holding their previous values.
        /// </summary>
        private EventTimeTableDetailedItemViewModel _selectedEventTimeTableDetailedItemViewModel;
        public EventTimeTableDetailedItemViewModel SelectedEventTimeTableDetailedItemViewModel
        {
            get { return _selectedEventTimeTableDetailedItemViewModel; }
            set
            {
                if (_selectedEventTimeTableDetailedItemViewModel != value)
                {
                    _selectedEventTimeTableDetailedItemViewModel = value;
                    NotifyPropertyChanged("SelectedEventTimeTableDetailedItemViewModel");

                    // Only a real row overwrites the pending update values. Clearing the selection
                    // keeps whatever the user typed last.
                    if (_selectedEventTimeTableDetailedItemViewModel != null)
                    {
                        // the update duration seconds is tied to the selection
                        // but needs to be validated by user action on the
                        // form (update button click)
                        UpdateItemDurationSeconds = _selectedEventTimeTableDetailedItemViewModel.DurationSeconds;

                        // the update duration notes is tied to the selection
                        // but needs to be validated by user action on the
                        // form (update button click)
                        UpdateItemNotes = _selectedEventTimeTableDetailedItemViewModel.Notes;
                    }
                }
            }
        }

        /// <summary>
        /// Set from RefreshSelectionCount, which counts rows whose IsSelected is true. Commands
        /// also set it false directly after they clear the selection.
        /// </summary>
        private bool _isSingleItemSelected;
        public bool IsSingleItemSelected
        {
            get { return _isSingleItemSelected; }
            set
            {
                if (_isSingleItemSelected != value)
                {
                    _isSingleItemSelected = value;
                    NotifyPropertyChanged("IsSingleItemSelected");
                }
            }
        }

        private bool _isMultipleItemsSelected;
        public bool IsMultipleItemsSelected
        {
            get { return _isMultipleItemsSelected; }
            set
            {
                if (_isMultipleItemsSelected != value)
                {
                    _isMultipleItemsSelected = value;
                    NotifyPropertyChanged("IsMultipleItemsSelected");
                }
            }
        }

        /// <summary>
        /// The value UpdateStartTimeCommand passes to RecalculateEventTimeTable. It follows
        /// EventTimeTableStartTime but can be edited on its own, so the day can be shifted from a
        /// different start.
        /// </summary>
        private DateTime _updateStartTime;
        public DateTime UpdateStartTime
        {
            get { return _updateStartTime; }
            set
            {
                if (_updateStartTime != value)
                {
                    _updateStartTime = value;
                    NotifyPropertyChanged("UpdateStartTime");
                }
            }
        }

        /// <summary>
        /// Active rounds of the selected event in round order, filled by
        /// LoadEventTimeTableDetailed. AddRoundItems needs one selected, because its LID is passed
        /// on.
        /// </summary>
        private ObservableCollection<Round> _rounds;
        public ObservableCollection<Round> Rounds
        {
            get { return _rounds; }
            set
            {
                if (_rounds != value)
                {
                    _rounds = value;
                    NotifyPropertyChanged("Rounds");
                }
            }
        }

        /// <summary>
        /// Defaults to the first round after each day load, or to the first Mains round for an
        /// Enduro event that has an active main.
        /// </summary>
        private Round _selectedRound;
        public Round SelectedRound
        {
            get { return _selectedRound; }
            set
            {
                if (_selectedRound != value)
                {
                    _selectedRound = value;
                    NotifyPropertyChanged("SelectedRound");
                }
            }
        }

        #region Round Timing Properties

        /// <summary>
        /// Each availability flag below is false when no event is selected. Otherwise it asks
        /// EventHelper whether the event's type includes that round type. None of them is cached,
        /// so each read queries again.
        /// </summary>
        public bool IsPracticeRoundTypeAvailable
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                {
                    return false;
                }

                return EventHelper.IsRoundTypeAvailableInEvent(
                    ScoringEngineGlobal.SelectedEvent.Type,
                    RoundType.Practice);
            }
        }

        public bool IsSeedingRoundTypeAvailable
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                {
                    return false;
                }

                return EventHelper.IsRoundTypeAvailableInEvent(
                    ScoringEngineGlobal.SelectedEvent.Type,
                    RoundType.Seeding);
            }
        }

        public bool IsQualifyingRoundTypeAvailable
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                {
                    return false;
                }

                return EventHelper.IsRoundTypeAvailableInEvent(
                    ScoringEngineGlobal.SelectedEvent.Type,
                    RoundType.Qualifying);
            }
        }

        public bool IsSuperPoleRoundTypeAvailable
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                {
                    return false;
                }

                return EventHelper.IsRoundTypeAvailableInEvent(
                    ScoringEngineGlobal.SelectedEvent.Type,
                    RoundType.SuperPole);
            }
        }

        public bool IsLastChanceQualifierRoundTypeAvailable
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                {
                    return false;
                }

                return EventHelper.IsRoundTypeAvailableInEvent(
                    ScoringEngineGlobal.SelectedEvent.Type,
                    RoundType.LastChanceQualifier);
            }
        }

        public bool IsMainsRoundTypeAvailable
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                {
                    return false;
                }

                return EventHelper.IsRoundTypeAvailableInEvent(
                    ScoringEngineGlobal.SelectedEvent.Type,
                    RoundType.Mains);
            }
        }

        private RoundType _roundType;
        /// <summary>
        /// The order number field is shown only for Practice, Seeding and Qualifying. For every
        /// other type it is hidden and reset to 1, so a hidden old value is not passed to
        /// AddRoundItemsToTimeTable. Visibility is worked out only when the type changes.
        /// Initialize writes _roundType directly, so the field starts hidden until the first
        /// change.
        /// </summary>
        public RoundType RoundType
        {
            get { return _roundType; }
            set
            {
                if (_roundType != value)
                {
                    _roundType = value;
                    NotifyPropertyChanged("RoundType");

                    // Round Type Number Visible?
                    if (_roundType == RoundType.Practice
                        || _roundType == RoundType.Seeding
                        || _roundType == RoundType.Qualifying)
                    {
                        IsRoundTypeOrderNumberVisible = true;
                    }
                    else
                    {
                        IsRoundTypeOrderNumberVisible = false;
                        RoundTypeOrderNumber = 1;
                    }
                }
            }
        }

        private bool _isRoundTypeOrderNumberVisible;
        public bool IsRoundTypeOrderNumberVisible
        {
            get { return _isRoundTypeOrderNumberVisible; }
            set
            {
                if (_isRoundTypeOrderNumberVisible != value)
                {
                    _isRoundTypeOrderNumberVisible = value;
                    NotifyPropertyChanged("IsRoundTypeOrderNumberVisible");
                }
            }
        }

        /// <summary>
        /// Must be at least 1. ValidateProperty checks this before AddRoundItems runs.
        /// </summary>
        private long _roundTypeOrderNumber;
        public long RoundTypeOrderNumber
        {
            get { return _roundTypeOrderNumber; }
            set
            {
                if (_roundTypeOrderNumber != value)
                {
                    _roundTypeOrderNumber = value;
                    NotifyPropertyChanged("RoundTypeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Padding and warm-up seconds go straight to AddRoundItemsToTimeTable. Both must be zero
        /// or more. Initialize sets them to 60 and 120.
        /// </summary>
        private long _roundRacePaddingSeconds;
        public long RoundRacePaddingSeconds
        {
            get { return _roundRacePaddingSeconds; }
            set
            {
                if (_roundRacePaddingSeconds != value)
                {
                    _roundRacePaddingSeconds = value;
                    NotifyPropertyChanged("RoundRacePaddingSeconds");
                }
            }
        }

        /// <summary>
        /// First race number to take from the selected round. It must be at least 1 and starts at
        /// 1.
        /// </summary>
        private long _startWithRaceOrderNumber;
        public long StartWithRaceOrderNumber
        {
            get { return _startWithRaceOrderNumber; }
            set
            {
                if (_startWithRaceOrderNumber != value)
                {
                    _startWithRaceOrderNumber = value;
                    NotifyPropertyChanged("StartWithRaceOrderNumber");
                }
            }
        }

        private long _roundRaceWarmUpSeconds;
        public long RoundRaceWarmUpSeconds
        {
            get { return _roundRaceWarmUpSeconds; }
            set
            {
                if (_roundRaceWarmUpSeconds != value)
                {
                    _roundRaceWarmUpSeconds = value;
                    NotifyPropertyChanged("RoundRaceWarmUpSeconds");
                }
            }
        }

        #endregion Round Timing Properties

        #region Add EventTimeTableDetailedItem Properties

        /// <summary>
        /// A change recomputes AddItemIsRoundRaceMarkVisible, which is true only for Round and
        /// Race. In AddItem those two types also get extra validation, a duplicate check and stored
        /// round fields, while other types store nulls for them.
        /// </summary>
        private EventTimeTableItemType _addEventTimeTableItemType;
        public EventTimeTableItemType AddEventTimeTableItemType
        {
            get { return _addEventTimeTableItemType; }
            set
            {
                if (_addEventTimeTableItemType != value)
                {
                    _addEventTimeTableItemType = value;
                    NotifyPropertyChanged("AddEventTimeTableItemType");

                    // toggle round race options
                    AddItemToggleRoundRaceOptions();
                }
            }
        }

        /// <summary>
        /// Duration in seconds for the new item. It sets when the next appended row starts, and
        /// zero is allowed.
        /// </summary>
        private long _addItemDurationSeconds;
        public long AddItemDurationSeconds
        {
            get { return _addItemDurationSeconds; }
            set
            {
                if (_addItemDurationSeconds != value)
                {
                    _addItemDurationSeconds = value;
                    NotifyPropertyChanged("AddItemDurationSeconds");
                }
            }
        }

        /// <summary>
        /// Shows the round type, round number and race number inputs. It is true only for Round and
        /// Race items.
        /// </summary>
        private bool _addItemIsRoundRaceMarkVisible;
        public bool AddItemIsRoundRaceMarkVisible
        {
            get { return _addItemIsRoundRaceMarkVisible; }
            set
            {
                if (_addItemIsRoundRaceMarkVisible != value)
                {
                    _addItemIsRoundRaceMarkVisible = value;
                    NotifyPropertyChanged("AddItemIsRoundRaceMarkVisible");
                }
            }
        }

        private RoundType _addItemRoundType;
        /// <summary>
        /// Same rule as RoundType, applied to the add form. The number is shown for Practice,
        /// Seeding and Qualifying; otherwise it is hidden and reset to 1.
        /// </summary>
        public RoundType AddItemRoundType
        {
            get { return _addItemRoundType; }
            set
            {
                if (_addItemRoundType != value)
                {
                    _addItemRoundType = value;
                    NotifyPropertyChanged("AddItemRoundType");

                    // Add Item Round Type Number Visible?
                    if (_addItemRoundType == RoundType.Practice
                        || _addItemRoundType == RoundType.Seeding
                        || _addItemRoundType == RoundType.Qualifying)
                    {
                        AddItemIsRoundTypeOrderNumberVisible = true;
                    }
                    else
                    {
                        AddItemIsRoundTypeOrderNumberVisible = false;
                        AddItemRoundTypeOrderNumber = 1;
                    }
                }
            }
        }

        private bool _addItemIsRoundTypeOrderNumberVisible;
        public bool AddItemIsRoundTypeOrderNumberVisible
        {
            get { return _addItemIsRoundTypeOrderNumberVisible; }
            set
            {
                if (_addItemIsRoundTypeOrderNumberVisible != value)
                {
                    _addItemIsRoundTypeOrderNumberVisible = value;
                    NotifyPropertyChanged("AddItemIsRoundTypeOrderNumberVisible");
                }
            }
        }

        private long _addItemRoundTypeOrderNumber;
        public long AddItemRoundTypeOrderNumber
        {
            get { return _addItemRoundTypeOrderNumber; }
            set
            {
                if (_addItemRoundTypeOrderNumber != value)
                {
                    _addItemRoundTypeOrderNumber = value;
                    NotifyPropertyChanged("AddItemRoundTypeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Race number that forms part of the key the duplicate check in AddItem uses for Round and
        /// Race items.
        /// </summary>
        private long _addItemRaceOrderNumber;
        public long AddItemRaceOrderNumber
        {
            get { return _addItemRaceOrderNumber; }
            set
            {
                if (_addItemRaceOrderNumber != value)
                {
                    _addItemRaceOrderNumber = value;
                    NotifyPropertyChanged("AddItemRaceOrderNumber");
                }
            }
        }

        /// <summary>
        /// Stored as the new item's notes for every item type. It is never cleared after an add.
        /// </summary>
        private string _addItemNotes;
        public string AddItemNotes
        {
            get { return _addItemNotes; }
            set
            {
                if (_addItemNotes != value)
                {
                    _addItemNotes = value;
                    NotifyPropertyChanged("AddItemNotes");
                }
            }
        }

        #endregion Add EventTimeTableDetailedItem Properties

        #region Update EventTimeTableDetailedItem Properties

        /// <summary>
        /// Copied from the row when it is selected. Edits reach the row only when UpdateItemCommand
        /// runs.
        /// </summary>
        private long _updateItemDurationSeconds;
        public long UpdateItemDurationSeconds
        {
            get { return _updateItemDurationSeconds; }
            set
            {
                if (_updateItemDurationSeconds != value)
                {
                    _updateItemDurationSeconds = value;
                    NotifyPropertyChanged("UpdateItemDurationSeconds");
                }
            }
        }

        private string _updateItemNotes;
        public string UpdateItemNotes
        {
            get { return _updateItemNotes; }
            set
            {
                if (_updateItemNotes != value)
                {
                    _updateItemNotes = value;
                    NotifyPropertyChanged("UpdateItemNotes");
                }
            }
        }

        #endregion Update EventTimeTableDetailedItem Properties

        #region View Time Table Condensed Properties

        /// <summary>
        /// Passed only to the condensed report, together with the prediction flag.
        /// </summary>
        private bool _viewTimeTableCondensedIsIncludingRaceWarmUps;
        public bool ViewTimeTableCondensedIsIncludingRaceWarmUps
        {
            get { return _viewTimeTableCondensedIsIncludingRaceWarmUps; }
            set
            {
                if (_viewTimeTableCondensedIsIncludingRaceWarmUps != value)
                {
                    _viewTimeTableCondensedIsIncludingRaceWarmUps = value;
                    NotifyPropertyChanged("ViewTimeTableCondensedIsIncludingRaceWarmUps");
                }
            }
        }

        #endregion View Time Table Condensed Properties

        /// <summary>
        /// Initialize must run first. LoadEventTimeTable reads and replaces the fields it seeds and
        /// then announces them through NotifyAll.
        /// </summary>
        public EventTimeTableViewModel()
        {
            Initialize();

            LoadEventTimeTable();
        }

        /// <summary>
        /// The navigation hooks have empty bodies. Loading happens in the constructor and in the
        /// TypeID and EventTimeTableDate setters.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            // not implemented
        }

        public void RefreshTo()
        {
            // not implemented
        }

        public void NavigateAway()
        {
            // not implemented
        }

        /// <summary>
        /// Counts rows with IsSelected set. More than one sets multiple, exactly one sets single,
        /// and none clears both. Example: ticking rows 2 and 5 gives single false and multiple
        /// true. The filter runs again for the second test.
        /// </summary>
        public void RefreshSelectionCount()
        {
            if (_eventTimeTableDetailedItemViewModels.Where(x => x.IsSelected == true).ToList().Count > 1)
            {
                IsSingleItemSelected = false;
                IsMultipleItemsSelected = true;
            }
            else if (_eventTimeTableDetailedItemViewModels.Where(x => x.IsSelected == true).ToList().Count == 1)
            {
                IsSingleItemSelected = true;
                IsMultipleItemsSelected = false;
            }
            else
            {
                IsSingleItemSelected = false;
                IsMultipleItemsSelected = false;
            }
        }

        private CommandStub _updateStartTimeCommand;
        /// <summary>
        /// Each command is built the first time it is read, and its handler is attached once. Every
        /// binding gets the same CommandStub instance.
        /// </summary>
        public ICommand UpdateStartTimeCommand
        {
            get
            {
                if (_updateStartTimeCommand == null)
                {
                    _updateStartTimeCommand = new CommandStub();
                    _updateStartTimeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(updateStartTimeCommand_OnExecuting);
                }
                return _updateStartTimeCommand;
            }
        }
        /// <summary>
        /// Recalculates every row start of the viewed day from UpdateStartTime, then reloads. The
        /// reload builds new row view models, so the selection is cleared and the single-selection
        /// flag is reset to match.
        /// </summary>
        private void updateStartTimeCommand_OnExecuting(object parameter)
        {
            EventHelper.RecalculateEventTimeTable(
                _eventTimeTable.LID,
                _eventTimeTableDate,
                _updateStartTime);
            LoadEventTimeTableDetailedItemViewModels(_eventTimeTableDate);
            SelectedEventTimeTableDetailedItemViewModel = null;
            IsSingleItemSelected = false;

            ScoringEngineGlobal.OnEventTimeTableChange();
        }

        private CommandStub _addRoundItemsCommand;
        public ICommand AddRoundItemsCommand
        {
            get
            {
                if (_addRoundItemsCommand == null)
                {
                    _addRoundItemsCommand = new CommandStub();
                    _addRoundItemsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addRoundItemsCommand_OnExecuting);
                }
                return _addRoundItemsCommand;
            }
        }
        /// <summary>
        /// The checks run in order and stop at the first failure, which shows its message.
        /// ValidateProperty is called a second time to get the text. The round check comes first
        /// because _selectedRound.LID is read below.
        /// </summary>
        private void addRoundItemsCommand_OnExecuting(object parameter)
        {
            if (ValidateProperty("SelectedRound") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage(
                    "Add Round Items",
                    ValidateProperty("SelectedRound"));
                return;
            }

            if (ValidateProperty("RoundTypeOrderNumber") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage(
                    "Add Round Items",
                    ValidateProperty("RoundTypeOrderNumber"));
                return;
            }

            if (ValidateProperty("StartWithRaceOrderNumber") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage(
                    "Add Round Items",
                    ValidateProperty("StartWithRaceOrderNumber"));
                return;
            }

            if (ValidateProperty("RoundRacePaddingSeconds") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage(
                    "Add Round Items",
                    ValidateProperty("RoundRacePaddingSeconds"));
                return;
            }

            if (ValidateProperty("RoundRaceWarmUpSeconds") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage(
                    "Add Round Items",
                    ValidateProperty("RoundRaceWarmUpSeconds"));
                return;
            }

            // Insert position. With no rows it is order 1, starting at the viewed date plus the
            // day start's time of day. With rows and no selection it goes after the highest order
            // number; with a selection it goes straight after the selected row. Example: a
            // selected row with order 4, starting 10:00:00 and lasting 90 seconds, gives order 5
            // starting 10:01:30.
            long orderNumber = 1;
            DateTime startDateTime = _eventTimeTableDate.Date.Add(_eventTimeTableStartTime.TimeOfDay);

            if (EventTimeTableDetailedItemViewModels.Count > 0)
            {
                if (_selectedEventTimeTableDetailedItemViewModel == null)
                {
                    EventTimeTableDetailedItemViewModel lastRow =
                        EventTimeTableDetailedItemViewModels
                            .OrderBy(x => x.OrderNumber)
                            .Last();

                    orderNumber = lastRow.OrderNumber + 1;
                    startDateTime = lastRow.StartDateTime.Add(TimeSpan.FromSeconds(lastRow.DurationSeconds));
                }
                else
                {
                    orderNumber = _selectedEventTimeTableDetailedItemViewModel.OrderNumber + 1;
                    startDateTime = _selectedEventTimeTableDetailedItemViewModel.StartDateTime.Add(TimeSpan.FromSeconds(_selectedEventTimeTableDetailedItemViewModel.DurationSeconds));
                }
            }

            // EventHelper creates the round's race items from these values. The view then reloads
            // from storage instead of adding rows itself.
            EventHelper.AddRoundItemsToTimeTable(
                ScoringEngineGlobal.SelectedEvent.LID,
                _selectedRound.LID,
                _eventTimeTable.LID,
                orderNumber,
                startDateTime,
                _roundType,
                _roundTypeOrderNumber,
                _startWithRaceOrderNumber,
                _roundRacePaddingSeconds,
                _roundRaceWarmUpSeconds);
            LoadEventTimeTableDetailedItemViewModels(_eventTimeTableDate);
            SelectedEventTimeTableDetailedItemViewModel = null;
            IsSingleItemSelected = false;

            ScoringEngineGlobal.OnEventTimeTableChange();
        }

        private CommandStub _addItemCommand;
        public ICommand AddItemCommand
        {
            get
            {
                if (_addItemCommand == null)
                {
                    _addItemCommand = new CommandStub();
                    _addItemCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addItemCommand_OnExecuting);
                }
                return _addItemCommand;
            }
        }
        private void addItemCommand_OnExecuting(object parameter)
        {
            // Duration is checked for every item type. Round and race numbers are checked only for
            // Round and Race items, since other types store none.
            if (ValidateProperty("AddItemDurationSeconds") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage(
                    "Add Item",
                    ValidateProperty("AddItemDurationSeconds"));
                return;
            }

            if (_addEventTimeTableItemType == EventTimeTableItemType.Round
                || _addEventTimeTableItemType == EventTimeTableItemType.Race)
            {
                if (ValidateProperty("AddItemRoundTypeOrderNumber") != string.Empty)
                {
                    ScoringEngineGlobal.ShowErrorMessage(
                        "Add Item",
                        ValidateProperty("AddItemRoundTypeOrderNumber"));
                    return;
                }

                if (ValidateProperty("AddItemRaceOrderNumber") != string.Empty)
                {
                    ScoringEngineGlobal.ShowErrorMessage(
                        "Add Item",
                        ValidateProperty("AddItemRaceOrderNumber"));
                    return;
                }

                // A Round or Race entry with the same item type, round type, round type number and
                // race number is refused if it already exists in this time table, on any date. The
                // out item gives the existing start date for the message.
                EventTimeTableDetailedItem roundRaceEventTimeTableDetailedItem = null;
                if (EventHelper.IsRoundRaceAlreadyInTimeTable(
                    _eventTimeTable.LID,
                    _addEventTimeTableItemType,
                    _addItemRoundType,
                    _addItemRoundTypeOrderNumber,
                    _addItemRaceOrderNumber,
                    out roundRaceEventTimeTableDetailedItem) == true)
                {
                    ScoringEngineGlobal.ShowErrorMessage(
                        "Add Item",
                        $"This time table item for the round and race number is already set on {DisplayHelper.DateDisplay(roundRaceEventTimeTableDetailedItem.StartDateTime)} and can not be added again.");
                    return;
                }
            }

            // Defaults for an empty day: orderNumber 0, so the new item gets 1, starting at the
            // viewed date combined with the day start's time of day. Example: a day start of 08:30
            // puts the first item at 08:30 on the viewed date.
            long orderNumber = 0;
            DateTime startDateTime = _eventTimeTableDate.Date.Add(_eventTimeTableStartTime.TimeOfDay);
            EventTimeTableDetailedItem eventTimeTableDetailedItem = null;

            // if a selected row, insert the new row below
            if (_selectedEventTimeTableDetailedItemViewModel != null)
            {
                // move all current rows down a row
                using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    // All shifts share one context and are saved once. Rows after the selection
                    // move down by one to free the slot after it. Example: with row 2 of 5
                    // selected, rows 3, 4 and 5 become 4, 5 and 6 and the new item takes 3. ToList
                    // takes a snapshot before any number changes.
                    foreach (EventTimeTableDetailedItemViewModel viewModel in
                        EventTimeTableDetailedItemViewModels
                            .Where(x => x.OrderNumber > _selectedEventTimeTableDetailedItemViewModel.OrderNumber)
                            .ToList())
                    {
                        viewModel.SetOrderNumber(viewModel.OrderNumber + 1, dbContext);
                    }
                    dbContext.SaveChanges();
                }

                // orderNumber holds the selected row's number. The item is created at orderNumber
                // + 1 and starts when the selected row ends.
                orderNumber = _selectedEventTimeTableDetailedItemViewModel.OrderNumber;
                startDateTime = _selectedEventTimeTableDetailedItemViewModel.StartDateTime.Add(TimeSpan.FromSeconds(_selectedEventTimeTableDetailedItemViewModel.DurationSeconds));

                if (_addEventTimeTableItemType == EventTimeTableItemType.Round
                    || _addEventTimeTableItemType == EventTimeTableItemType.Race)
                {
                    eventTimeTableDetailedItem = ScoringEngineGlobal.DataManager.CreateEventTimeTableDetailedItem(
                        _eventTimeTable.LID,
                        orderNumber + 1,
                        startDateTime,
                        _addEventTimeTableItemType,
                        _addItemDurationSeconds,
                        _addItemRoundType,
                        _addItemRoundTypeOrderNumber,
                        _addItemRaceOrderNumber,
                        _addItemNotes);
                }
                else
                {
                    eventTimeTableDetailedItem = ScoringEngineGlobal.DataManager.CreateEventTimeTableDetailedItem(
                        _eventTimeTable.LID,
                        orderNumber + 1,
                        startDateTime,
                        _addEventTimeTableItemType,
                        _addItemDurationSeconds,
                        null,
                        null,
                        null,
                        _addItemNotes);
                }

                // order number has been changed to sequential order
                EventHelper.RecalculateEventTimeTableFromOrderNumberOnward(
                    _eventTimeTable.LID,
                    _eventTimeTableDate,
                    eventTimeTableDetailedItem.OrderNumber);

                // Once starts from the new item's order onward have been recalculated, the reload
                // shows the shifted numbers and times and replaces every row view model.
                LoadEventTimeTableDetailedItemViewModels(_eventTimeTableDate);
            }
            // if no row selected, add new row at the bottom or they bottom
            // of the time table if not rows
            else
            {
                if (EventTimeTableDetailedItemViewModels.Count > 0)
                {
                    EventTimeTableDetailedItemViewModel lastRow =
                        EventTimeTableDetailedItemViewModels
                            .OrderBy(x => x.OrderNumber)
                            .Last();

                    // Append path. orderNumber takes the last row's number so the new item gets
                    // the next one and starts when the last row ends. Example: a last row with
                    // order 3, starting 09:10:00 and lasting 300 seconds, gives order 4 at
                    // 09:15:00.
                    orderNumber = lastRow.OrderNumber;
                    startDateTime = lastRow.StartDateTime.Add(TimeSpan.FromSeconds(lastRow.DurationSeconds));
                }

                if (_addEventTimeTableItemType == EventTimeTableItemType.Round
                    || _addEventTimeTableItemType == EventTimeTableItemType.Race)
                {
                    eventTimeTableDetailedItem = ScoringEngineGlobal.DataManager.CreateEventTimeTableDetailedItem(
                        _eventTimeTable.LID,
                        orderNumber + 1,
                        startDateTime,
                        _addEventTimeTableItemType,
                        _addItemDurationSeconds,
                        _addItemRoundType,
                        _addItemRoundTypeOrderNumber,
                        _addItemRaceOrderNumber,
                        _addItemNotes);
                }
                else
                {
                    eventTimeTableDetailedItem = ScoringEngineGlobal.DataManager.CreateEventTimeTableDetailedItem(
                        _eventTimeTable.LID,
                        orderNumber + 1,
                        startDateTime,
                        _addEventTimeTableItemType,
                        _addItemDurationSeconds,
                        null,
                        null,
                        null,
                        _addItemNotes);
                }

                // The new row is wrapped and added in place instead of reloading the day. The day
                // start is locked because the day now has a row.
                EventTimeTableDetailedItemViewModels.Add(
                    new EventTimeTableDetailedItemViewModel(this, eventTimeTableDetailedItem));

                IsEventTimeTableStartTimeEnabled = false;
            }

            // Raised for both paths. On the append path the collection reference stays the same,
            // and the Add itself also notifies the bound list.
            NotifyPropertyChanged("EventTimeTableDetailedItemViewModels");
            SelectedEventTimeTableDetailedItemViewModel = null;
            IsSingleItemSelected = false;

            ScoringEngineGlobal.OnEventTimeTableChange();
        }

        private CommandStub _updateItemCommand;
        public ICommand UpdateItemCommand
        {
            get
            {
                if (_updateItemCommand == null)
                {
                    _updateItemCommand = new CommandStub();
                    _updateItemCommand.OnExecuting += new CommandStub.ExecutingEventHandler(updateItemCommand_OnExecuting);
                }
                return _updateItemCommand;
            }
        }
        /// <summary>
        /// Nothing happens without a selected row. Otherwise the edited duration and notes go to
        /// that row, and starts are recalculated from its order number onward so later rows can
        /// follow the new duration.
        /// </summary>
        private void updateItemCommand_OnExecuting(object parameter)
        {
            if (ValidateProperty("UpdateItemDurationSeconds") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage(
                    "Update Item",
                    ValidateProperty("UpdateItemDurationSeconds"));
                return;
            }

            if (_selectedEventTimeTableDetailedItemViewModel != null)
            {
                _selectedEventTimeTableDetailedItemViewModel.DurationSeconds = _updateItemDurationSeconds;
                _selectedEventTimeTableDetailedItemViewModel.Notes = _updateItemNotes;

                EventHelper.RecalculateEventTimeTableFromOrderNumberOnward(
                    _eventTimeTable.LID,
                    _eventTimeTableDate,
                    _selectedEventTimeTableDetailedItemViewModel.OrderNumber);

                LoadEventTimeTableDetailedItemViewModels(_eventTimeTableDate);
                SelectedEventTimeTableDetailedItemViewModel = null;
                IsSingleItemSelected = false;

                ScoringEngineGlobal.OnEventTimeTableChange();
            }
        }

        private CommandStub _updateCountdownTimeCommand;
        public ICommand UpdateCountdownTimeCommand
        {
            get
            {
                if (_updateCountdownTimeCommand == null)
                {
                    _updateCountdownTimeCommand = new CommandStub();
                    _updateCountdownTimeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(updateCountdownTimeCommand_OnExecuting);
                }
                return _updateCountdownTimeCommand;
            }
        }
        /// <summary>
        /// Seconds left until the chosen time. A time already past returns without effect; zero or
        /// more goes to the time table worker. Example: a target of 14:05:00 at 14:00:00 passes
        /// 300. DateTime.Now is read again for the passed value, so it can be slightly lower than
        /// the checked one.
        /// </summary>
        private void updateCountdownTimeCommand_OnExecuting(object parameter)
        {
            // set to zero if a valid date/time selected and greater than 
            // current date/time
            if (_updateCountdownTime.Subtract(DateTime.Now).TotalSeconds < 0)
            {
                return;
            }

            ScoringEngineGlobal.TimeTableWorker.SetTimeLeftToZero(
                _updateCountdownTime.Subtract(DateTime.Now).TotalSeconds);
        }

        private CommandStub _deleteSelectedTimeTableItemsCommand;
        public ICommand DeleteSelectedTimeTableItemsCommand
        {
            get
            {
                if (_deleteSelectedTimeTableItemsCommand == null)
                {
                    _deleteSelectedTimeTableItemsCommand = new CommandStub();
                    _deleteSelectedTimeTableItemsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteSelectedTimeTableItemsCommand_OnExecuting);
                }
                return _deleteSelectedTimeTableItemsCommand;
            }
        }
        private void deleteSelectedTimeTableItemsCommand_OnExecuting(object parameter)
        {
            // The prompt needs a current row, but the rows deleted are all rows with IsSelected
            // set. Ticking several rows deletes each of them.
            if (this.SelectedEventTimeTableDetailedItemViewModel != null)
            {
                if (!ScoringEngineGlobal.ShowYesNoWarningMessage(
                    "Delete Selected Item",
                    "Are you sure you want to delete the selected time table entries?"))
                {
                    return;
                }

                List<EventTimeTableDetailedItem> eventTimeTableDetailedItems = new List<EventTimeTableDetailedItem>();
                foreach (EventTimeTableDetailedItemViewModel eventTimeTableDetailedItemViewModel in
                    _eventTimeTableDetailedItemViewModels
                        .Where(x => x.IsSelected == true)
                        .ToArray())
                {
                    // Collects the model item behind each ticked row, so one bulk call deletes
                    // them all.
                    eventTimeTableDetailedItems.Add(eventTimeTableDetailedItemViewModel.GetEventTimeTableDetailedItem());
                }

                // remove all the time table items
                ScoringEngineGlobal.DataManager.BulkDeleteEventTimeTableDetailedItems(eventTimeTableDetailedItems);

                // reset order numbers and row start times and reload
                EventHelper.RecalculateEventTimeTable(
                    _eventTimeTable.LID,
                    _eventTimeTableDate,
                    _eventTimeTableStartTime);

                // Numbers and starts are rebuilt from the day start in EventTimeTableStartTime.
                // The reload and RefreshSelectionCount then bring the selection flags in line with
                // the new rows.
                LoadEventTimeTableDetailedItemViewModels(_eventTimeTableDate);
                RefreshSelectionCount();
                SelectedEventTimeTableDetailedItemViewModel = null;
                IsSingleItemSelected = false;

                ScoringEngineGlobal.OnEventTimeTableChange();
            }
        }

        private CommandStub _deleteAllTimeTableItemsCommand;
        public ICommand DeleteAllTimeTableItemsCommand
        {
            get
            {
                if (_deleteAllTimeTableItemsCommand == null)
                {
                    _deleteAllTimeTableItemsCommand = new CommandStub();
                    _deleteAllTimeTableItemsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteAllTimeTableItemsCommand_OnExecuting);
                }
                return _deleteAllTimeTableItemsCommand;
            }
        }
        /// <summary>
        /// The prompt shows how many rows the viewed day has. Deletion covers this table and this
        /// date through EventHelper.DeleteEventTimeTable, and the day is then reloaded.
        /// </summary>
        private void deleteAllTimeTableItemsCommand_OnExecuting(object parameter)
        {
            if (!ScoringEngineGlobal.ShowYesNoWarningMessage(
                "Delete All",
                $"Are you sure you want to delete all {EventTimeTableDetailedItemViewModels.Count} time table entries for this date?"))
            {
                return;
            }

            // convention is to delete all and not required to recalculate dates
            EventHelper.DeleteEventTimeTable(
                _eventTimeTable.LID,
                _eventTimeTableDate);
            LoadEventTimeTableDetailedItemViewModels(_eventTimeTableDate);
            RefreshSelectionCount();
            SelectedEventTimeTableDetailedItemViewModel = null;
            IsSingleItemSelected = false;

            ScoringEngineGlobal.OnEventTimeTableChange();
        }

        private CommandStub _moveUpTimeTableItemCommand;
        public ICommand MoveUpTimeTableItemCommand
        {
            get
            {
                if (_moveUpTimeTableItemCommand == null)
                {
                    _moveUpTimeTableItemCommand = new CommandStub();
                    _moveUpTimeTableItemCommand.OnExecuting += new CommandStub.ExecutingEventHandler(moveUpTimeTableItemCommand_OnExecuting);
                }
                return _moveUpTimeTableItemCommand;
            }
        }
        private void moveUpTimeTableItemCommand_OnExecuting(object parameter)
        {
            // Row 1 cannot move up. The row above is found by order number minus one, so this
            // depends on consecutive numbers. If no such row exists, nothing changes.
            if (SelectedEventTimeTableDetailedItemViewModel != null && SelectedEventTimeTableDetailedItemViewModel.OrderNumber != 1)
            {
                // record the LID of the current item so after it is refreshed 
                // we can re-select it
                long selectedItemLID = SelectedEventTimeTableDetailedItemViewModel.LID;

                // find the row before the current item
                EventTimeTableDetailedItemViewModel upEventTimeTableItem =
                    _eventTimeTableDetailedItemViewModels
                        .Where(x => x.OrderNumber == SelectedEventTimeTableDetailedItemViewModel.OrderNumber - 1)
                        .FirstOrDefault();
                if (upEventTimeTableItem == null)
                {
                    return;
                }

                // swap the order numbers
                upEventTimeTableItem.OrderNumber = SelectedEventTimeTableDetailedItemViewModel.OrderNumber;
                // Swap example: the selected row 3 and its neighbour 2 become 2 and 3. The swap
                // comes before the recalculation so starts follow the new order from the day
                // start.
                SelectedEventTimeTableDetailedItemViewModel.OrderNumber = SelectedEventTimeTableDetailedItemViewModel.OrderNumber - 1;

                // re-calculate start times
                EventHelper.RecalculateEventTimeTable(
                    _eventTimeTable.LID,
                    _eventTimeTableDate,
                    _eventTimeTableStartTime);

                LoadEventTimeTableDetailedItemViewModels(_eventTimeTableDate);
                // The reload replaces every row view model, so the moved row is found again by its
                // LID. If it is missing, nothing is selected.
                SelectedEventTimeTableDetailedItemViewModel = _eventTimeTableDetailedItemViewModels.Where(x => x.LID == selectedItemLID).FirstOrDefault();

                ScoringEngineGlobal.OnEventTimeTableChange();
            }
        }

        private CommandStub _moveDownTimeTableItemCommand;
        public ICommand MoveDownTimeTableItemCommand
        {
            get
            {
                if (_moveDownTimeTableItemCommand == null)
                {
                    _moveDownTimeTableItemCommand = new CommandStub();
                    _moveDownTimeTableItemCommand.OnExecuting += new CommandStub.ExecutingEventHandler(moveDownTimeTableItemCommand_OnExecuting);
                }
                return _moveDownTimeTableItemCommand;
            }
        }
        private void moveDownTimeTableItemCommand_OnExecuting(object parameter)
        {
            // The last row cannot move down. This compares the order number with the row count,
            // which matches the last row only while numbers run from 1 with no gaps.
            if (SelectedEventTimeTableDetailedItemViewModel != null && SelectedEventTimeTableDetailedItemViewModel.OrderNumber != EventTimeTableDetailedItemViewModels.Count)
            {
                // record the LID of the current item so after it is refreshed 
                // we can re-select it
                long selectedItemLID = SelectedEventTimeTableDetailedItemViewModel.LID;

                // find the row after the current item
                EventTimeTableDetailedItemViewModel downEventTimeTableItem =
                    _eventTimeTableDetailedItemViewModels
                        .Where(x => x.OrderNumber == SelectedEventTimeTableDetailedItemViewModel.OrderNumber + 1)
                        .FirstOrDefault();
                if (downEventTimeTableItem == null)
                {
                    return;
                }

                // swap the order numbers
                downEventTimeTableItem.OrderNumber = SelectedEventTimeTableDetailedItemViewModel.OrderNumber;
                // Mirror of the move-up swap: the selected row 3 and its neighbour 4 become 4 and
                // 3. The day is then recalculated, reloaded, and the row reselected by LID.
                SelectedEventTimeTableDetailedItemViewModel.OrderNumber = SelectedEventTimeTableDetailedItemViewModel.OrderNumber + 1;

                // re-calculate start times
                EventHelper.RecalculateEventTimeTable(
                    _eventTimeTable.LID,
                    _eventTimeTableDate,
                    _eventTimeTableStartTime);

                LoadEventTimeTableDetailedItemViewModels(_eventTimeTableDate);
                SelectedEventTimeTableDetailedItemViewModel = _eventTimeTableDetailedItemViewModels.Where(x => x.LID == selectedItemLID).FirstOrDefault();

                ScoringEngineGlobal.OnEventTimeTableChange();
            }
        }

        private CommandStub _pushTimeTableCommand;
        public ICommand PushTimeTableCommand
        {
            get
            {
                if (_pushTimeTableCommand == null)
                {
                    _pushTimeTableCommand = new CommandStub();
                    _pushTimeTableCommand.OnExecuting += new CommandStub.ExecutingEventHandler(pushTimeTableCommand_OnExecuting);
                }
                return _pushTimeTableCommand;
            }
        }

        /// <summary>
        /// Does nothing without a selected event. Otherwise queueing runs on a thread pool task
        /// that is not awaited, so the command returns at once. SelectedEvent is read again inside
        /// the task when it runs.
        /// </summary>
        private void pushTimeTableCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
                return;

            Task.Run(() =>
            {
                CloudHelper.QueueTimeTable(ScoringEngineGlobal.SelectedEvent.LID);
            });

        }

        private CommandStub _viewTimeTableDetailCommand;
        public ICommand ViewTimeTableDetailCommand
        {
            get
            {
                if (_viewTimeTableDetailCommand == null)
                {
                    _viewTimeTableDetailCommand = new CommandStub();
                    _viewTimeTableDetailCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewTimeTableDetailCommand_OnExecuting);
                }
                return _viewTimeTableDetailCommand;
            }
        }
        /// <summary>
        /// Opens the detailed report for the viewed date with the race class prediction flag. It
        /// reads SelectedEvent.LID, so an event must be selected.
        /// </summary>
        private void viewTimeTableDetailCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.ReportViewModel.DisplayEventTimeTableDetailReport(
                ScoringEngineGlobal.SelectedEvent.LID,
                _eventTimeTableDate,
                _predictRaceInfoRaceClasses);
        }

        private CommandStub _viewTimeTableCondensedCommand;
        public ICommand ViewTimeTableCondensedCommand
        {
            get
            {
                if (_viewTimeTableCondensedCommand == null)
                {
                    _viewTimeTableCondensedCommand = new CommandStub();
                    _viewTimeTableCondensedCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewTimeTableCondensedCommand_OnExecuting);
                }
                return _viewTimeTableCondensedCommand;
            }
        }
        /// <summary>
        /// Same as the detailed report, plus the warm-up inclusion flag, for the viewed date.
        /// </summary>
        private void viewTimeTableCondensedCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.ReportViewModel.DisplayEventTimeTableCondensedReport(
                ScoringEngineGlobal.SelectedEvent.LID,
                _eventTimeTableDate,
                _viewTimeTableCondensedIsIncludingRaceWarmUps,
                _predictRaceInfoRaceClasses);
        }

        /// <summary>
        /// Seeds the backing fields directly, so no setter effects run: nothing is saved, nothing
        /// is announced, and round type visibility and the add item toggle are not recomputed.
        /// Defaults are a warm-up of 120 seconds, padding of 60, an add duration of 60 and a new
        /// item type of Comment.
        /// </summary>
        private void Initialize()
        {
            _noTimeTableIfChildWarningVisible = false;
            _needEventWarningVisible = false;

            _updateCountdownTime = DateTime.Now;
            _timeTableOptionsVisible = false;
            _eventTimeTable = new EventTimeTable();
            _eventTimeTableDate = DateTime.Today;
            _isEventTimeTableStartTimeEnabled = true;
            _eventTimeTableStartTime = DateTime.Today;
            _predictRaceInfoRaceClasses = true;
            _eventTimeTableDetailedItemViewModels = new ObservableCollection<EventTimeTableDetailedItemViewModel>();

            _rounds = new ObservableCollection<Round>();
            _selectedRound = null;

            _roundType = RoundType.Practice;
            _roundTypeOrderNumber = 1;
            _startWithRaceOrderNumber = 1;
            _roundRaceWarmUpSeconds = 120;
            _roundRacePaddingSeconds = 60;

            _addEventTimeTableItemType = EventTimeTableItemType.Comment;
            _addItemDurationSeconds = 60;
            _addItemRoundTypeOrderNumber = 1;
            _addItemRaceOrderNumber = 1;

            _updateItemDurationSeconds = 0;
        }

        /// <summary>
        /// Picks one of three screen states. A child gets a warning and a blank table; with no
        /// selected event the user gets a different warning and a blank table. Otherwise the
        /// event's table is loaded, or created with fixed defaults and a welcome caption. NotifyAll
        /// runs in each case.
        /// </summary>
        private void LoadEventTimeTable()
        {
            // only parents create a time table, otherwise read only if the 
            // parent has
            if (ScoringEngineGlobal.IsChild)
            {
                NoTimeTableIfChildWarningVisible = true;
                NeedEventWarningVisible = false;
                TimeTableOptionsVisible = false;
                _eventTimeTable = new EventTimeTable();
            }
            // tell the user to select an event before creating a time table
            else if (ScoringEngineGlobal.SelectedEvent == null)
            {
                NoTimeTableIfChildWarningVisible = false;
                NeedEventWarningVisible = true;
                TimeTableOptionsVisible = false;
                _eventTimeTable = new EventTimeTable();
            }
            // create or load an existing time table
            else
            {
                NoTimeTableIfChildWarningVisible = false;
                NeedEventWarningVisible = false;
                TimeTableOptionsVisible = true;

                _eventTimeTable = ScoringEngineGlobal.DataManager.GetEventTimeTableByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
                if (_eventTimeTable == null)
                {
                    // Created on the first visit for an event, so later visits find the same
                    // record by event LID.
                    _eventTimeTable = ScoringEngineGlobal.DataManager.CreateEventTimeTable(
                        ScoringEngineGlobal.SelectedEvent.LID,
                        1,
                        true,
                        20,
                        true,
                        120,
                        true,
                        false,
                        false,
                        120L,
                        "Welcome to the event");
                }

                // Only this table type loads the detailed day view. For other types the rows,
                // rounds and start time are not loaded here.
                if (_eventTimeTable.TypeID == 3)
                {
                    LoadEventTimeTableDetailed();
                }
            }

            NotifyAll();
        }

        private void LoadEventTimeTableDetailed()
        {
            // The day window runs from midnight to 23:59:59 of the viewed date and is used to find
            // that day's earliest row. Example: a first row at 07:45 sets the start time to 07:45,
            // which also sets UpdateStartTime.
            DateTime eventTimeTableStartDate = _eventTimeTableDate.Date;
            DateTime eventTimeTableEndDate = _eventTimeTableDate.Date.AddDays(1).AddSeconds(-1);
            EventTimeTableDetailedItem eventTimeTableDetailedItem =
                ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemFirstOnStartDate(
                    _eventTimeTable.LID,
                    eventTimeTableStartDate,
                    eventTimeTableEndDate);
            if (eventTimeTableDetailedItem != null)
            {
                EventTimeTableStartTime = eventTimeTableDetailedItem.StartDateTime;
            }
            else
            {
                // With no rows yet, the start defaults to the event's start time of day on today's
                // date. Only the time of day matters later, since new rows combine the viewed date
                // with it.
                EventTimeTableStartTime = DateTime.Today.Add(
                    ScoringEngineGlobal.SelectedEvent.StartDateTime.TimeOfDay);
            }

            LoadEventTimeTableDetailedItemViewModels(_eventTimeTableDate);

            // Rounds reload with the day. The first round is selected, or none when the event has
            // no active rounds.
            Rounds = new ObservableCollection<Round>(
                ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(
                    ScoringEngineGlobal.SelectedEvent.LID));
            if (Rounds.Count > 0)
            {
                SelectedRound = Rounds[0];
            }
            else
            {
                SelectedRound = null;
            }

            // Default round types depend on the event type. Series and SuperSeries leave both
            // types as they were; Circuit and Drag use Qualifying. Enduro uses Mains, with a Mains
            // round selected, once an active main exists, and Qualifying before that.
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                RoundType = RoundType.Practice;
                AddItemRoundType = RoundType.Practice;
            }
            else if (ScoringEngineGlobal.SelectedEvent.Type == EventType.Series)
            {
                // Series has no rounds or races
            }
            else if (ScoringEngineGlobal.SelectedEvent.Type == EventType.SuperSeries)
            {
                // SuperSeries has no rounds or races
            }
            else if (ScoringEngineGlobal.SelectedEvent.Type == EventType.Enduro)
            {
                if (ScoringEngineGlobal.DataManager.GetRoundActiveMain(
                    ScoringEngineGlobal.SelectedEvent.LID) == null)
                {
                    RoundType = RoundType.Qualifying;
                    AddItemRoundType = RoundType.Qualifying;
                }
                else
                {
                    RoundType = RoundType.Mains;
                    AddItemRoundType = RoundType.Mains;

                    // FirstOrDefault gives null if the loaded rounds hold no Mains round, leaving
                    // nothing selected.
                    SelectedRound = Rounds
                        .Where(x => x.Type == RoundType.Mains)
                        .FirstOrDefault();
                }
            }
            else if (ScoringEngineGlobal.SelectedEvent.Type == EventType.Circuit)
            {
                RoundType = RoundType.Qualifying;
                AddItemRoundType = RoundType.Qualifying;
            }
            else if (ScoringEngineGlobal.SelectedEvent.Type == EventType.Drag)
            {
                RoundType = RoundType.Qualifying;
                AddItemRoundType = RoundType.Qualifying;
            }

            // Resets the add form to Comment. The setter runs the round and race toggle only when
            // the type actually changes.
            AddEventTimeTableItemType = EventTimeTableItemType.Comment;
        }

        /// <summary>
        /// Replacing the collection notifies bindings, then rows for the whole day of startDate are
        /// read in order number order. The start time stays editable only for an empty day. Each
        /// row view model gets this instance as parent, the selection is cleared, and race class
        /// prediction is applied using the selected event.
        /// </summary>
        private void LoadEventTimeTableDetailedItemViewModels(DateTime startDate)
        {
            EventTimeTableDetailedItemViewModels = new ObservableCollection<EventTimeTableDetailedItemViewModel>();

            List<EventTimeTableDetailedItem> eventTimeTableDetailedItems =
                ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLIDStartDateOrderByOrderNumber(
                    _eventTimeTable.LID,
                    startDate.Date,
                    startDate.Date.AddDays(1).AddSeconds(-1));

            if (eventTimeTableDetailedItems.Count > 0)
            {
                IsEventTimeTableStartTimeEnabled = false;
            }
            else
            {
                IsEventTimeTableStartTimeEnabled = true;
            }

            foreach (EventTimeTableDetailedItem eventTimeTableDetailedItem
                in eventTimeTableDetailedItems)
            {
                EventTimeTableDetailedItemViewModel viewModel =
                    new EventTimeTableDetailedItemViewModel(
                        this,
                        eventTimeTableDetailedItem);
                EventTimeTableDetailedItemViewModels.Add(viewModel);
            }

            SelectedEventTimeTableDetailedItemViewModel = null;

            EventHelper.UpdateEventTimeTableRaceInformationRaceClass(
                ScoringEngineGlobal.SelectedEvent.LID,
                EventTimeTableDetailedItemViewModels,
                PredictRaceInfoRaceClasses);
        }

        /// <summary>
        /// Round and Race are the only types that need the round type, round number and race number
        /// inputs.
        /// </summary>
        private void AddItemToggleRoundRaceOptions()
        {
            if (_addEventTimeTableItemType == 
                    EventTimeTableItemType.Round
                || _addEventTimeTableItemType == 
                    EventTimeTableItemType.Race)
            {
                AddItemIsRoundRaceMarkVisible = true;
            }
            else
            {
                AddItemIsRoundRaceMarkVisible = false;
            }
        }

        /// <summary>
        /// Announces the saved settings and the main day state after a load has replaced
        /// _eventTimeTable behind the setters. Properties not named here are not announced by it.
        /// </summary>
        private void NotifyAll()
        {
            NotifyPropertyChanged("TypeID");

            NotifyPropertyChanged("IsAutomaticNextRace");
            NotifyPropertyChanged("AutomaticNextRaceDelaySeconds");
            NotifyPropertyChanged("IsAutomaticStartRaceCountdown");
            NotifyPropertyChanged("AutomaticStartRaceCountdownSeconds");
            NotifyPropertyChanged("IsAutomaticStartRace");

            NotifyPropertyChanged("EventTimeTableDate");
            NotifyPropertyChanged("IsEventTimeTableStartTimeEnabled");
            NotifyPropertyChanged("EventTimeTableStartTime");
            NotifyPropertyChanged("EventTimeTableDetailedItemViewModels");
            NotifyPropertyChanged("SelectedEventTimeTableDetailedItemViewModel");

            NotifyPropertyChanged("Rounds");
            NotifyPropertyChanged("SelectedRound");
            NotifyPropertyChanged("RoundRaceWarmUpSeconds");
            NotifyPropertyChanged("RoundRacePaddingSeconds");

            NotifyPropertyChanged("AddEventTimeTableItemType");
            NotifyPropertyChanged("AddItemDurationSeconds");

            NotifyPropertyChanged("UpdateItemDurationSeconds");
        }

        /// <summary>
        /// No object-level error is reported. Per-property errors come from ValidateProperty
        /// through the indexer.
        /// </summary>
        public string Error { get { return string.Empty; } }

        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Returns an empty string for valid values and for any name not listed. Seconds fields
        /// allow zero and fail only below zero; order numbers must be 1 or more. Commands compare
        /// the result with string.Empty to decide whether to stop.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string result = string.Empty;

            switch (propertyName)
            {
                case "SelectedRound":
                    if (SelectedRound == null)
                    {
                        result = "A round must be available and selected";
                    }
                    break;

                case "AutomaticNextRaceDelaySeconds":
                    if (AutomaticNextRaceDelaySeconds < 0)
                    {
                        result = "Automatically advance to the next race delay must be a positive number";
                    }
                    break;

                case "AutomaticStartRaceCountdownSeconds":
                    if (AutomaticStartRaceCountdownSeconds < 0)
                    {
                        result = "Automatically start race countdown must be a positive number";
                    }
                    break;

                case "RoundTypeOrderNumber":
                    if (RoundTypeOrderNumber < 1)
                    {
                        result = "Round type number must be at least 1 or greater";
                    }
                    break;

                case "StartWithRaceOrderNumber":
                    if (StartWithRaceOrderNumber < 1)
                    {
                        result = "Start with race order number must be at least 1 or greater";
                    }
                    break;

                case "RoundRacePaddingSeconds":
                    if (RoundRacePaddingSeconds < 0)
                    {
                        result = "Round race seconds padding must be a positive number";
                    }
                    break;

                case "RoundRaceWarmUpSeconds":
                    if (RoundRaceWarmUpSeconds < 0)
                    {
                        result = "Round race seconds warm-up must be a positive number";
                    }
                    break;

                case "AddItemDurationSeconds":
                    if (AddItemDurationSeconds < 0)
                    {
                        result = "Add item duration seconds must be a positive number";
                    }
                    break;

                case "AddItemRoundTypeOrderNumber":
                    if (AddItemRoundTypeOrderNumber < 1)
                    {
                        result = "Add item round type number must be at least 1 or greater";
                    }
                    break;

                case "AddItemRaceOrderNumber":
                    if (AddItemRaceOrderNumber < 1)
                    {
                        result = "Add item race number must be at least 1 or greater";
                    }
                    break;

                case "UpdateItemDurationSeconds":
                    if(UpdateItemDurationSeconds < 0)
                    {
                        result = "Update item duration seconds must be a positive number";
                    }
                    break;
            }

            return result;
        }
    }
}
