/*
 * Holds the bindable state behind the race editor's flyouts and the steps that load the editor's
 * data. The flyouts cover entries, laps and splits, adjustments, timeline, tracking devices and
 * passings. Load starts from the globally selected event and requires at least one completed race.
 * It fills the rounds, selects the first one, sets the lap/split view defaults and subscribes to
 * the decoder's resend event, which Unload detaches again. LoadCompletedRacesForRound builds race
 * view models for the selected round, and LoadSelectedRace copies the chosen race's time window
 * into local fields and fills or clears the per-race collections. Several setters trigger reloads
 * when their value changes: entry selection, lap/split type and filter, and the passing time
 * window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Editor;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EditorRaceEditorViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        #region Properties
        #region IsPointsColumnVisible
        /// <summary>
        /// gets if the Points column is visible in the entries data grid.
        /// </summary>
        public bool IsPointsColumnVisible
        {
            // Computed on every read from the cached event and round fields, so it has no backing
            // field of its own.
            get
            {
                // The column stays hidden until both an event and a round are selected; either
                // being null returns false before any seeding check.
                if (_selectedEvent == null)
                {
                    return false;
                }
                if (_selectedRound == null)
                {
                    return false;
                }
                // The column shows for points-based seeding in either direction, or for any Final
                // round whatever the seeding. For example, a Points-seeded event with a qualifying
                // round gives true, and a non-points event gives true only when the selected
                // round's type is Final.
                if (_selectedEvent.MainSeedingType == MainSeedingType.Points || _selectedEvent.MainSeedingType == MainSeedingType.PointsAscending || _selectedRound.Type == RoundType.Final)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region TotalCautionMicroseconds
        /// <summary>
        /// Gets or sets the total caution microseconds.
        /// </summary>
        public long TotalCautionMicroseconds
        {
            get { return _totalCautionMicroseconds; }
            // Like the other setters in this class, it assigns and raises the change notification
            // only when the value actually differs, so rebinding the same value causes no
            // notification.
            set
            {
                if (_totalCautionMicroseconds != value)
                {
                    _totalCautionMicroseconds = value;
                    NotifyPropertyChanged("TotalCautionMicroseconds");
                }
            }
        }
        #endregion

        #region EditorRaceEntryViewModels
        /// <summary>
        /// gets or sets the editor race entry view models.
        /// </summary>
        public ObservableCollection<EditorRaceEntryViewModel> EditorRaceEntryViewModels
        {
            get { return _editorRaceEntryViewModels; }
            set
            {
                if (_editorRaceEntryViewModels != value)
                {
                    _editorRaceEntryViewModels = value;
                    NotifyPropertyChanged("EditorRaceEntryViewModels");
                }
            }
        }
        #endregion

        #region SelectedEditorRaceEntryViewModel
        /// <summary>
        /// gets or sets the selected editor race entry view model.
        /// </summary>
        public EditorRaceEntryViewModel SelectedEditorRaceEntryViewModel
        {
            get { return _selectedEditorRaceEntryViewModel; }
            // Changing the selected entry refreshes the three entry-dependent lists. Assigning the
            // same entry again does nothing, while assigning null still runs all three loaders.
            set
            {
                if (_selectedEditorRaceEntryViewModel != value)
                {
                    // The field is assigned before the loaders run so that each loader sees the
                    // newly selected entry.
                    _selectedEditorRaceEntryViewModel = value;
                    NotifyPropertyChanged("SelectedEditorRaceEntryViewModel");

                    LoadEditorRaceLapSplitViewModels();
                    LoadEditorRaceAdjustmentViewModels();
                    LoadPassingRecords();
                }
            }
        }
        #endregion

        #region IsUsingPermanentCarNumbers
        /// <summary>
        /// gets if using permanent car ids.
        /// </summary>
        public bool IsUsingPermanentCarNumbers
        {
            get
            {
                // Reads straight from the global selected event rather than the cached field, and
                // falls back to false when no event is selected.
                return ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers ?? false;
            }
        }
        #endregion

        #region RaceEntryFlyoutSortingType
        /// <summary>
        /// gets or sets the race entry flyout sorting.
        /// </summary>
        public RaceEntryFlyoutSortingType RaceEntryFlyoutSortingType
        {
            get { return _raceEntryFlyoutSortingType; }
            set
            {
                // A new sorting choice is applied to the flyout's collection view source right
                // away. An unchanged value skips the re-sort.
                if (_raceEntryFlyoutSortingType != value)
                {
                    _raceEntryFlyoutSortingType = value;
                    NotifyPropertyChanged("RaceEntryFlyoutSortingType");

                    // A change made by writing the field directly, as LoadSelectedRace does,
                    // bypasses this call, and that path then refreshes the view source itself.
                    ChangeSortingForEditorRaceEntryViewModelsFlyoutCollectionViewSource();
                }
            }
        }
        #endregion

        #region EditorRaceEntryViewModelsFlyoutCollectionViewSource
        /// <summary>
        /// gets or sets the editor race entry view model flyout collection view source.
        /// </summary>
        public CollectionViewSource EditorRaceEntryViewModelsFlyoutCollectionViewSource
        {
            get { return _editorRaceEntryViewModelsFlyoutCollectionViewSource; }
            set
            {
                if (_editorRaceEntryViewModelsFlyoutCollectionViewSource != value)
                {
                    _editorRaceEntryViewModelsFlyoutCollectionViewSource = value;
                    NotifyPropertyChanged("EditorRaceEntryViewModelsFlyoutCollectionViewSource");
                }
            }
        }
        #endregion

        #region IsLapsSplitsFlyoutVisible
        /// <summary>
        /// Gets or sets if the Laps/Splits Flyout is visible,
        /// </summary>
        public bool IsLapsSplitsFlyoutVisible
        {
            get { return _isLapsSplitsFlyoutVisible; }
            set
            {
                // Only toggles visibility; the lap/split data is loaded by the type, filter and
                // entry setters, not by opening the flyout.
                if (_isLapsSplitsFlyoutVisible != value)
                {
                    _isLapsSplitsFlyoutVisible = value;
                    NotifyPropertyChanged("IsLapsSplitsFlyoutVisible");
                }
            }
        }
        #endregion

        #region LapSplitFilter
        /// <summary>
        /// gets or sets the race entry filter.
        /// </summary>
        public LapSplitFilter LapSplitFilter
        {
            get { return _lapSplitFilter; }
            set
            {
                // A filter change reloads the lap/split lists for the current type and entry;
                // setting the same filter again does not reload.
                if (_lapSplitFilter != value)
                {
                    _lapSplitFilter = value;
                    NotifyPropertyChanged("LapSplitFilter");

                    LoadEditorRaceLapSplitViewModels();
                }
            }
        }
        #endregion

        #region LapSplitType
        /// <summary>
        /// gets or sets the race entry type.
        /// </summary>
        public LapSplitType LapSplitType
        {
            get { return _lapSplitType; }
            set
            {
                // A type change always ends with a reload of the lap/split lists, whatever the
                // filter was.
                if (_lapSplitType != value)
                {
                    _lapSplitType = value;
                    NotifyPropertyChanged("LapSplitType");

                    // The IsBreakout filter is not carried across a type change: it is replaced by
                    // IsValid before the reload below. Other filters are kept.
                    if (_lapSplitFilter == LapSplitFilter.IsBreakout)
                    {
                        // Assigned through the property rather than the field so that the filter
                        // control receives its change notification; that setter also runs its own
                        // lap/split load.
                        LapSplitFilter = LapSplitFilter.IsValid;
                    }
                    
                    // Runs in every type change, covering the common case where the filter was
                    // left as it was and the filter setter above did not fire.
                    LoadEditorRaceLapSplitViewModels();
                }
            }
        }
        #endregion

        #region EditorRaceLapViewModels
        /// <summary>
        /// gets or sets the editor race lap view models.
        /// </summary>
        public ObservableCollection<EditorRaceLapViewModel> EditorRaceLapViewModels
        {
            get { return _editorRaceLapViewModels; }
            set
            {
                if (_editorRaceLapViewModels != value)
                {
                    _editorRaceLapViewModels = value;
                    NotifyPropertyChanged("EditorRaceLapViewModels");
                }
            }
        }
        #endregion

        #region EditorRaceSectorViewModels
        /// <summary>
        /// gets or sets the editor race sector view models.
        /// </summary>
        public ObservableCollection<EditorRaceSectorViewModel> EditorRaceSectorViewModels
        {
            get { return _editorRaceSectorViewModels; }
            set
            {
                if (_editorRaceSectorViewModels != value)
                {
                    _editorRaceSectorViewModels = value;
                    NotifyPropertyChanged("EditorRaceSectorViewModels");
                }
            }
        }
        #endregion

        #region EditorRaceSegmentViewModels
        /// <summary>
        /// gets or sets the editor race segment view models.
        /// </summary>
        public ObservableCollection<EditorRaceSegmentViewModel> EditorRaceSegmentViewModels
        {
            get { return _editorRaceSegmentViewModels; }
            set
            {
                if (_editorRaceSegmentViewModels != value)
                {
                    _editorRaceSegmentViewModels = value;
                    NotifyPropertyChanged("EditorRaceSegmentViewModels");
                }
            }
        }
        #endregion

        #region RacePitStopViewModels
        /// <summary>
        /// Gets or sets the race pitstop view models.
        /// </summary>
        public ObservableCollection<RacePitStopViewModel> RacePitStopViewModels
        {
            get { return _racePitStopViewModels; }
            set
            {
                if (_racePitStopViewModels != value)
                {
                    _racePitStopViewModels = value;
                    NotifyPropertyChanged("RacePitStopViewModels");
                }
            }
        }
        #endregion

        #region RaceSpeedTrapViewModels
        /// <summary>
        /// Gets or sets the race speed trap view models.
        /// </summary>
        public ObservableCollection<RaceSpeedTrapViewModel> RaceSpeedTrapViewModels
        {
            get { return _raceSpeedTrapViewModels; }
            set
            {
                if (_raceSpeedTrapViewModels != value)
                {
                    _raceSpeedTrapViewModels = value;
                    NotifyPropertyChanged("RaceSpeedTrapViewModels");
                }
            }
        }
        #endregion

        #region RaceJokerLaneViewModels
        /// <summary>
        /// gets or sets the race joker lane view models.
        /// </summary>
        public ObservableCollection<RaceJokerLaneViewModel> RaceJokerLaneViewModels
        {
            get { return _raceJokerLaneViewModels; }
            set
            {
                if (_raceJokerLaneViewModels != value)
                {
                    _raceJokerLaneViewModels = value;
                    NotifyPropertyChanged("RaceJokerLaneViewModels");
                }
            }
        }
        #endregion

        #region IsRaceStaggeredStart
        /// <summary>
        /// Gets or sets if the race is a staggered race.
        /// </summary>
        public bool IsRaceStaggeredStart
        {
            get { return _isRaceStaggeredStart; }
            set
            {
                // LoadSelectedRace sets this from the race's start type, so it reflects the loaded
                // race unless changed afterwards.
                if (_isRaceStaggeredStart != value)
                {
                    _isRaceStaggeredStart = value;
                    NotifyPropertyChanged("IsRaceStaggeredStart");
                }
            }
        }
        #endregion

        #region IsRaceAdjustmentsFlyoutVisible
        /// <summary>
        /// Gets or sets if the Race Adjustments Flyout is visible.
        /// </summary>
        public bool IsRaceAdjustmentsFlyoutVisible
        {
            get { return _isRaceAdjustmentsFlyoutVisible; }
            set
            {
                if (_isRaceAdjustmentsFlyoutVisible != value)
                {
                    _isRaceAdjustmentsFlyoutVisible = value;
                    NotifyPropertyChanged("IsRaceAdjustmentsFlyoutVisible");
                }
            }
        }
        #endregion

        #region AdjustmentFieldType
        /// <summary>
        /// Gets or sets the adjustment field type.
        /// </summary>
        public AdjustmentFieldType AdjustmentFieldType
        {
            get { return _adjustmentFieldType; }
            set
            {
                // Only a real change of field type reaches the default-setting step, so
                // re-selecting the current field type keeps whatever adjustment type is already
                // chosen.
                if (_adjustmentFieldType != value)
                {
                    _adjustmentFieldType = value;
                    NotifyPropertyChanged("AdjustmentFieldType");

                    // Passes the new field type to SetDefaultAdjustmentType after the
                    // notification, so bound controls see the field change before the adjustment
                    // type is updated.
                    SetDefaultAdjustmentType(value);
                }
            }
        }
        #endregion

        #region AdjustmentType
        /// <summary>
        /// Gets or sets the adjustment type.
        /// </summary>
        public AdjustmentType AdjustmentType
        {
            get { return _adjustmentType; }
            set
            {
                if (_adjustmentType != value)
                {
                    _adjustmentType = value;
                    NotifyPropertyChanged("AdjustmentType");
                }
            }
        }
        #endregion

        #region AdjustmentLongNumber
        /// <summary>
        /// Gets or sets the adjustment long number.
        /// </summary>
        public long AdjustmentLongNumber
        {
            // Whole-number and decimal adjustment inputs keep separate backing values; Initialize
            // starts both at zero.
            get { return _adjustmentLongNumber; }
            set
            {
                if (_adjustmentLongNumber != value)
                {
                    _adjustmentLongNumber = value;
                    NotifyPropertyChanged("AdjustmentLongNumber");
                }
            }
        }
        #endregion

        #region AdjustmentDecimalNumber
        /// <summary>
        /// Gets or sets the adjustment decimal number.
        /// </summary>
        public decimal AdjustmentDecimalNumber
        {
            get { return _adjustmentDecimalNumber; }
            set
            {
                if (_adjustmentDecimalNumber != value)
                {
                    _adjustmentDecimalNumber = value;
                    NotifyPropertyChanged("AdjustmentDecimalNumber");
                }
            }
        }
        #endregion

        #region IsAdjustmentDecimalNumberCleared
        /// <summary>
        /// gets or sets if the is adjustment decimal number cleared.
        /// </summary>
        public bool IsAdjustmentDecimalNumberCleared
        {
            // Stored and notified independently of AdjustmentDecimalNumber; this setter does not
            // change the decimal value.
            get { return _isAdjustmentDecimalNumberCleared; }
            set
            {
                if (_isAdjustmentDecimalNumberCleared != value)
                {
                    _isAdjustmentDecimalNumberCleared = value;
                    NotifyPropertyChanged("IsAdjustmentDecimalNumberCleared");
                }
            }
        }
        #endregion

        #region AdjustmentNotes
        /// <summary>
        /// Gets or sets the adjustment notes.
        /// </summary>
        public string AdjustmentNotes
        {
            get { return _adjustmentNotes; }
            set
            {
                if (_adjustmentNotes != value)
                {
                    _adjustmentNotes = value;
                    NotifyPropertyChanged("AdjustmentNotes");
                }
            }
        }
        #endregion

        #region RaceAdjustmentViewModels
        /// <summary>
        /// Gets or sets the race adjustment view models.
        /// </summary>
        public ObservableCollection<RaceAdjustmentViewModel> RaceAdjustmentViewModels
        {
            get { return _raceAdjustmentViewModels; }
            set
            {
                if (_raceAdjustmentViewModels != value)
                {
                    _raceAdjustmentViewModels = value;
                    NotifyPropertyChanged("RaceAdjustmentViewModels");
                }
            }
        }
        #endregion

        #region SelectedRaceAdjustmentViewModel
        /// <summary>
        /// Gets or sets the selected race adjustment view model.
        /// </summary>
        public RaceAdjustmentViewModel SelectedRaceAdjustmentViewModel
        {
            get { return _selectedRaceAdjustmentViewModel; }
            set
            {
                if (_selectedRaceAdjustmentViewModel != value)
                {
                    _selectedRaceAdjustmentViewModel = value;
                    NotifyPropertyChanged("SelectedRaceAdjustmentViewModel");
                }
            }
        }
        #endregion

        #region ImportRaceAdjustmentsFilePath
        /// <summary>
        /// Gets or sets the import race adjustments file path.
        /// </summary>
        public string ImportRaceAdjustmentsFilePath
        {
            get { return _importRaceAdjustmentsFilePath; }
            set
            {
                // Load resets this to an empty string each time the editor is loaded.
                if (_importRaceAdjustmentsFilePath != value)
                {
                    _importRaceAdjustmentsFilePath = value;
                    NotifyPropertyChanged("ImportRaceAdjustmentsFilePath");
                }
            }
        }
        #endregion

        #region IsTimelineFlyoutVisible
        /// <summary>
        /// Gets or sets if the Timeline Flyout is visible.
        /// </summary>
        public bool IsTimelineFlyoutVisible
        {
            get { return _isTimelineFlyoutVisible; }
            set
            {
                if (_isTimelineFlyoutVisible != value)
                {
                    _isTimelineFlyoutVisible = value;
                    NotifyPropertyChanged("IsTimelineFlyoutVisible");
                }
            }
        }
        #endregion

        #region AddFlagPCDateTime
        /// <summary>
        /// gets or sets the add flag PC dateTime.
        /// </summary>
        public DateTime AddFlagPCDateTime
        {
            get { return _addFlagPCDateTime; }
            set
            {
                // Initialize seeds this with the local time when the view model is constructed,
                // not when a race is loaded.
                if (_addFlagPCDateTime != value)
                {
                    _addFlagPCDateTime = value;
                    NotifyPropertyChanged("AddFlagPCDateTime");
                }
            }
        }
        #endregion

        #region AddFlagFlagType
        /// <summary>
        /// Gets or sets the add flag flag type.
        /// </summary>
        public FlagType AddFlagFlagType
        {
            get { return _addFlagFlagType; }
            set
            {
                // Defaults to GreenFlag from Initialize and is not reset by loading a race.
                if (_addFlagFlagType != value)
                {
                    _addFlagFlagType = value;
                    NotifyPropertyChanged("AddFlagFlagType");
                }
            }
        }
        #endregion

        #region EditorRaceTimelineRecordViewModels
        /// <summary>
        /// gets or sets the editor race timeline record view models.
        /// </summary>
        public ObservableCollection<EditorRaceTimelineRecordViewModel> EditorRaceTimelineRecordViewModels
        {
            get { return _editorRaceTimelineRecordViewModels; }
            set
            {
                if (_editorRaceTimelineRecordViewModels != value)
                {
                    _editorRaceTimelineRecordViewModels = value;
                    NotifyPropertyChanged("EditorRaceTimelineRecordViewModels");
                }
            }
        }
        #endregion

        #region SelectedEditorRaceTimelineRecordViewModel
        /// <summary>
        /// gets or sets the selected editor race timeline record view models.
        /// </summary>
        public EditorRaceTimelineRecordViewModel SelectedEditorRaceTimelineRecordViewModel
        {
            get { return _selectedEditorRaceTimelineRecordViewModel; }
            set
            {
                if (_selectedEditorRaceTimelineRecordViewModel != value)
                {
                    _selectedEditorRaceTimelineRecordViewModel = value;
                    NotifyPropertyChanged("SelectedEditorRaceTimelineRecordViewModel");
                }
            }
        }
        #endregion

        #region IsTrackingDevicesFlyoutVisible
        /// <summary>
        /// Gets or sets if the Tracking Devices Flyout is visible.
        /// </summary>
        public bool IsTrackingDevicesFlyoutVisible
        {
            get { return _isTrackingDevicesFlyoutVisible; }
            set
            {
                if (_isTrackingDevicesFlyoutVisible != value)
                {
                    _isTrackingDevicesFlyoutVisible = value;
                    NotifyPropertyChanged("IsTrackingDevicesFlyoutVisible");
                }
            }
        }
        #endregion

        #region TransponderType
        /// <summary>
        /// Gets or sets the transponder type.
        /// </summary>
        public TransponderType TransponderType
        {
            get { return _transponderType; }
            set
            {
                // Initialize sets this to RC; loading a race does not change it.
                if (_transponderType != value)
                {
                    _transponderType = value;
                    NotifyPropertyChanged("TransponderType");
                }
            }
        }
        #endregion

        #region TransponderNumber
        /// <summary>
        /// Gets or sets the transponder number.
        /// </summary>
        public string TransponderNumber
        {
            get { return _transponderNumber; }
            set
            {
                if (_transponderNumber != value)
                {
                    _transponderNumber = value;
                    NotifyPropertyChanged("TransponderNumber");
                }
            }
        }
        #endregion

        #region CarID
        /// <summary>
        /// Gets or sets the car id.
        /// </summary>
        public long CarID
        {
            get { return _carID; }
            set
            {
                if (_carID != value)
                {
                    _carID = value;
                    NotifyPropertyChanged("CarID");
                }
            }
        }
        #endregion

        #region SelectedRaceTransponderViewModel
        /// <summary>
        /// Gets or sets the selected race transponder view model.
        /// </summary>
        public RaceTransponderViewModel SelectedRaceTransponderViewModel
        {
            get { return _selectedRaceTransponderViewModel; }
            set
            {
                // LoadSelectedRace sets this to null on every race change, so a transponder
                // selection never carries over to another race.
                if (_selectedRaceTransponderViewModel != value)
                {
                    _selectedRaceTransponderViewModel = value;
                    NotifyPropertyChanged("SelectedRaceTransponderViewModel");
                }
            }
        }
        #endregion

        #region IsPassingsFlyoutVisible
        /// <summary>
        /// Gets or sets if the Passings Flyout is visible.
        /// </summary>
        public bool IsPassingsFlyoutVisible
        {
            get { return _isPassingsFlyoutVisible; }
            set
            {
                if (_isPassingsFlyoutVisible != value)
                {
                    _isPassingsFlyoutVisible = value;
                    NotifyPropertyChanged("IsPassingsFlyoutVisible");
                }
            }
        }
        #endregion

        #region PassingRecordViewModelsFromMicrosecondsUTC
        /// <summary>
        /// gets or sets the passing record view models from microseconds UTC.
        /// </summary>
        public long? PassingRecordViewModelsFromMicrosecondsUTC
        {
            get { return _passingRecordViewModelsFromMicrosecondsUTC; }
            set
            {
                // Changing either bound of the passing window reloads the passing records.
                // LoadSelectedRace writes the backing fields directly for this reason, so that
                // assigning both bounds does not trigger two separate reloads.
                if (_passingRecordViewModelsFromMicrosecondsUTC != value)
                {
                    _passingRecordViewModelsFromMicrosecondsUTC = value;
                    NotifyPropertyChanged("PassingRecordViewModelsFromMicrosecondsUTC");

                    // Runs after the notification, so the reload sees the updated lower bound
                    // together with the current upper bound.
                    LoadPassingRecords();
                }
            }
        }
        #endregion

        #region PassingRecordViewModelsToMicrosecondsUTC
        /// <summary>
        /// gets or sets the passing record view models to microseconds UTC.
        /// </summary>
        public long? PassingRecordViewModelsToMicrosecondsUTC
        {
            get { return _passingRecordViewModelsToMicrosecondsUTC; }
            set
            {
                // Works like the lower bound. A null value is stored as it is, and the reload is
                // left to handle an open-ended window.
                if (_passingRecordViewModelsToMicrosecondsUTC != value)
                {
                    _passingRecordViewModelsToMicrosecondsUTC = value;
                    NotifyPropertyChanged("PassingRecordViewModelsToMicrosecondsUTC");

                    LoadPassingRecords();
                }
            }
        }
        #endregion

        #region PassingRecordViewModels
        /// <summary>
        /// gets or sets the passing record view models.
        /// </summary>
        public ObservableCollection<PassingRecordViewModel> PassingRecordViewModels
        {
            get { return _passingRecordViewModels; }
            set
            {
                if (_passingRecordViewModels != value)
                {
                    _passingRecordViewModels = value;
                    NotifyPropertyChanged("PassingRecordViewModels");
                }
            }
        }
        #endregion

        #region ManualPassingRecordViewModelsTempBank
        /// <summary>
        /// Gets or sets the list of manual passing records temp bank.
        /// </summary>
        public List<PassingRecordViewModel> ManualPassingRecordViewModelsTempBank
        {
            // Replaced with a new empty list each time LoadSelectedRace runs, so anything banked
            // here belongs to the race that is currently loaded.
            get { return _manualPassingRecordViewModelsTempBank; }
            set
            {
                if (_manualPassingRecordViewModelsTempBank != value)
                {
                    _manualPassingRecordViewModelsTempBank = value;
                    NotifyPropertyChanged("ManualPassingRecordViewModelsTempBank");
                }
            }
        }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the EditorRaceEditorViewModel class.
        /// </summary>
        public EditorRaceEditorViewModel()
        {
            // All backing fields get their defaults here, before any binding can read them.
            Initialize();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Loads this instance.
        /// </summary>
        public void Load()
        {
            // The event is re-read from the global selection on every Load, so the editor follows
            // whatever event is currently selected.
            _selectedEvent = ScoringEngineGlobal.SelectedEvent;

            // With no event selected, the editor is marked unavailable and nothing else is loaded
            // or subscribed.
            if (_selectedEvent == null)
            {
                IsAvailable = false;

                return;
            }

            // At least one active race for the event must be complete. For example, an event with
            // three active races, none complete, gives IsAvailable false. It then returns before
            // rounds are refreshed and before the decoder event is subscribed.
            if (!ScoringEngineGlobal.DataManager.GetRacesActiveForEvent(_selectedEvent.LID).Where(x => x.IsComplete == true).Any())
            {
                IsAvailable = false;

                return;
            }

            IsAvailable = true;

            // Rounds come back ordered by their order number, so index 0 below is the first round
            // in that order.
            Rounds = new ObservableCollection<Model.Round>(ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(_selectedEvent.LID));

            if (Rounds.Count > 0)
            {
                // Assigned through the property so that its setter logic runs for the first round.
                // With no rounds, the previous selection is left untouched.
                SelectedRound = Rounds[0];
            }

            // The type is set before the filter. If the type changes while the filter is
            // IsBreakout, the type setter first resets the filter. The explicit IsValid assignment
            // then covers every other starting filter, and each setter reloads only when its value
            // actually changes.
            LapSplitType = LapSplitType.Laps;
            LapSplitFilter = LapSplitFilter.IsValid;

            ImportRaceAdjustmentsFilePath = string.Empty;

            // Every Load adds a handler, so each Load needs a matching Unload; otherwise repeated
            // loads would attach the handler more than once.
            ScoringEngineGlobal.DecoderManager.ResendPassingReceived += DecoderManager_ResendPassingReceived;
        }

        /// <summary>
        /// Unloads this instance.
        /// </summary>
        public void Unload()
        {
            // Removes the handler attached in Load. If no handler is attached, the removal has no
            // effect.
            ScoringEngineGlobal.DecoderManager.ResendPassingReceived -= DecoderManager_ResendPassingReceived;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes backing fields directly, so no change notifications are raised; it runs from the
        /// constructor before anything is bound.
        /// </summary>
        private void Initialize()
        {
            _selectedEvent = null;

            _isAvailable = false;

            // The first tab is the default only when race class timing is available according to
            // PlanTypeHelper; otherwise the editor opens on tab 1.
            _tabIndex = PlanTypeHelper.IsRaceClassTimingAvailable() == true ? 0 : 1;

            // Every collection starts empty rather than null, so bindings and loaders can
            // enumerate them before any race is loaded.
            _editorRaceEntryViewModels = new ObservableCollection<EditorRaceEntryViewModel>();
            _editorRaceTimelineRecordViewModels = new ObservableCollection<EditorRaceTimelineRecordViewModel>();
            _editorRaceLapViewModels = new ObservableCollection<EditorRaceLapViewModel>();
            _editorRaceSectorViewModels = new ObservableCollection<EditorRaceSectorViewModel>();
            _editorRaceSegmentViewModels = new ObservableCollection<EditorRaceSegmentViewModel>();
            _racePitStopViewModels = new ObservableCollection<RacePitStopViewModel>();
            _raceSpeedTrapViewModels = new ObservableCollection<RaceSpeedTrapViewModel>();
            _raceJokerLaneViewModels = new ObservableCollection<RaceJokerLaneViewModel>();

            // Starts adjustments as a time addition in seconds on the total field with zero
            // amounts and empty notes. AdjustmentFieldType is written to its field here, so
            // SetDefaultAdjustmentType is not called during construction.
            _adjustmentType = AdjustmentType.TimeAddSeconds;
            _adjustmentFieldType = AdjustmentFieldType.Total;
            _adjustmentLongNumber = 0;
            _adjustmentDecimalNumber = 0.0M;
            _adjustmentNotes = string.Empty;
            _raceAdjustmentViewModels = new ObservableCollection<RaceAdjustmentViewModel>();
            _selectedRaceAdjustmentViewModel = null;

            _transponderType = TransponderType.RC;

            // Captured once at construction in local time; later races reuse this value until it
            // is edited.
            _addFlagPCDateTime = DateTime.Now;
            _addFlagFlagType = FlagType.GreenFlag;

            _manualPassingRecordViewModelsTempBank = new List<PassingRecordViewModel>();
            
            // Overall position is the initial flyout sort. LoadSelectedRace may replace it based
            // on the race class sorting.
            _raceEntryFlyoutSortingType = RaceEntryFlyoutSortingType.PositonOverall;
            // The view source must exist before the refresh call below, which works on it.
            _editorRaceEntryViewModelsFlyoutCollectionViewSource = new CollectionViewSource();

            // Applied once at construction so the flyout view source starts in a defined state
            // before any race is loaded.
            RefreshEditorRaceEntryViewModelsFlyoutCollectionViewSource();
        }

        /// <summary>
        /// Replaces EditorRaceViewModels with the completed races of the selected round, each
        /// paired with its race class, and then selects the first race.
        /// </summary>
        private void LoadCompletedRacesForRound()
        {
            #region Argument Validations
            // Without a selected round, the method leaves the current race list and selection
            // unchanged.
            if (_selectedRound == null) { return; }
            #endregion

            List<Model.Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForEventIsCompleteByRoundLID(_selectedRound.LID);

            // With no completed races, the list becomes an empty collection and no race selection
            // is made, so the previously selected race is not cleared here.
            if (races.Count == 0)
            {
                EditorRaceViewModels = new ObservableCollection<EditorRaceViewModel>();

                return;
            }

            // The event's race classes are fetched once and then matched to each race in memory,
            // rather than making one query per race.
            List<Model.RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID);

            ObservableCollection<EditorRaceViewModel> editorRaceViewModels = new ObservableCollection<EditorRaceViewModel>();

            foreach (Model.Race race in races)
            {
                // Matched by race class LID. When no class matches, FirstOrDefault yields null and
                // the view model is built with a null class.
                Model.RaceClass raceClass = raceClasses.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();

                editorRaceViewModels.Add(new EditorRaceViewModel(race, raceClass));
            }

            // The new collection is assigned in one step, so the binding sees a single replacement
            // instead of one change per race.
            EditorRaceViewModels = editorRaceViewModels;
            
            // The empty case returned above, so there is at least one race here and index 0
            // exists.
            SelectedEditorRaceViewModel = EditorRaceViewModels[0];
        }

        private void LoadSelectedRace()
        {
            // The whole load is bracketed by a waiting request here and an available request at
            // the end.
            ScoringEngineGlobal.OnWaitingRequest();

            // Both flags start false for every newly loaded race, so recalculation and
            // forced-start state never carry over between races.
            _isRecalculated = false;
            _isForcedStartTripped = false;

            if (_selectedEditorRaceViewModel?.Race != null)
            {
                // if race start type then select staggered race settings in settings flyout
                IsRaceStaggeredStart = (_selectedEditorRaceViewModel.Race.StartType.HasValue == true && _selectedEditorRaceViewModel.Race.StartType.Value == StartType.StaggeredStart) ? true : false;

                // The backing field is written and the notification raised by hand, so bound
                // controls update without going through any setter logic.
                _startMicrosecondsUTC = _selectedEditorRaceViewModel.Race.StartMicrosecondsUTC;
                NotifyPropertyChanged("StartMicrosecondsUTC");

                _endMicrosecondsUTC = _selectedEditorRaceViewModel.Race.EndMicrosecondsUTC;
                NotifyPropertyChanged("EndMicrosecondsUTC");

                // The passing window defaults to the race's own start and end times. Writing the
                // backing fields avoids the setters' LoadPassingRecords calls. For example, a race
                // running from 1,000,000 to 5,000,000 microseconds gets exactly that window.
                _passingRecordViewModelsFromMicrosecondsUTC = _selectedEditorRaceViewModel.Race.StartMicrosecondsUTC;
                NotifyPropertyChanged("PassingRecordViewModelsFromMicrosecondsUTC");

                _passingRecordViewModelsToMicrosecondsUTC = _selectedEditorRaceViewModel.Race.EndMicrosecondsUTC;
                NotifyPropertyChanged("PassingRecordViewModelsToMicrosecondsUTC");

                // Must run after the start and end fields are set above, because it reads those
                // values to decide whether passings exist.
                RefreshIsPassingsAvailableForRace();

                LoadRaceIsOfficialSettingsNotes();
                LoadRaceTimelineRecordViewModels();
                LoadEditorEventRaceClassSetting();

                // Cleared before the entries are reloaded, so no transponder from the previous
                // race stays selected.
                SelectedRaceTransponderViewModel = null;

                // Entries are loaded last, after settings, notes, timeline and class settings have
                // been refreshed for the new race.
                LoadEditorRaceEntryViewModels();
            }
            else
            {
                // With no race selected, every time bound becomes null and the race-specific lists
                // are replaced with empty collections.
                IsRaceStaggeredStart = false;

                _startMicrosecondsUTC = null;
                NotifyPropertyChanged("StartMicrosecondsUTC");

                _endMicrosecondsUTC = null;
                NotifyPropertyChanged("EndMicrosecondsUTC");

                _passingRecordViewModelsFromMicrosecondsUTC = null;
                NotifyPropertyChanged("PassingRecordViewModelsFromMicrosecondsUTC");

                _passingRecordViewModelsToMicrosecondsUTC = null;
                NotifyPropertyChanged("PassingRecordViewModelsToMicrosecondsUTC");

                EditorRaceEntryViewModels = new ObservableCollection<EditorRaceEntryViewModel>();
                EditorRaceLapViewModels = new ObservableCollection<EditorRaceLapViewModel>();
                EditorRaceSectorViewModels = new ObservableCollection<EditorRaceSectorViewModel>();
                SelectedRaceTransponderViewModel = null;
                PassingRecordViewModels = new ObservableCollection<PassingRecordViewModel>();

                // All race flyouts are closed, since none of them has a race to show.
                IsSettingsFlyoutVisible = false;
                IsNotesFlyoutVisible = false;
                IsLapsSplitsFlyoutVisible = false;
                IsRaceAdjustmentsFlyoutVisible = false;
                IsTrackingDevicesFlyoutVisible = false;
                IsTimelineFlyoutVisible = false;
                IsPassingsFlyoutVisible = false;
            }

            // The flyout sort follows the race class sorting when that sorting is by position in
            // class or overall. Any other value leaves the previous flyout sort as it was.
            switch (RaceClassSortingType)
            {
                case RaceClassSortingType.PositionInClass:
                    _raceEntryFlyoutSortingType = RaceEntryFlyoutSortingType.PositionInClass;
                    break;

                case RaceClassSortingType.OverallPosition:
                    _raceEntryFlyoutSortingType = RaceEntryFlyoutSortingType.PositonOverall;
                    break;

                default:
                    break;
            }
            // The field was written directly, so the notification is raised here by hand. The
            // refresh below then applies the sort, which is the same work the setter would
            // otherwise start.
            NotifyPropertyChanged("RaceEntryFlyoutSortingType");
            RefreshEditorRaceEntryViewModelsFlyoutCollectionViewSource();

            // A fresh bank is created for every race load, including the case where no race is
            // selected.
            ManualPassingRecordViewModelsTempBank = new List<PassingRecordViewModel>();

            // Ends the bracket opened at the start of the method, after both the loaded and the
            // cleared paths.
            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Sets IsPassingsAvailableForRace from whether any passing records fall within the race's
        /// start and end microseconds.
        /// </summary>
        private void RefreshIsPassingsAvailableForRace()
        {
            // A missing start or end time means there is no range to query, so availability is
            // false and the data manager is not called.
            if ((StartMicrosecondsUTC == null) || (EndMicrosecondsUTC == null))
            {
                IsPassingsAvailableForRace = false;
                return;
            }

            // Any positive count gives true. For example, a start of 1,000,000 and an end of
            // 5,000,000 with 12 matching passings yields true, while a count of 0 yields false.
            IsPassingsAvailableForRace = ScoringEngineGlobal.DataManager.GetPassingRecordsCountWithinMicrosecondsUTCRange(StartMicrosecondsUTC.Value, EndMicrosecondsUTC.Value) > 0 ? true : false;
        }
        #endregion
    }
}
