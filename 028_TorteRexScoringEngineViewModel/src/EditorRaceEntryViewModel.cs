/*
 * Wraps one stored race entry for the race editor. It loads the entry's saved results and child
 * records (transponders, laps, sectors, segments, pit stops, speed traps, joker lanes and
 * adjustments) into the base view model's collections, lets the user edit them, and writes them
 * back. New timing input arrives through AddPassingRecordViewModel or AddGPSRecordViewModel, which
 * hand the work to TimingEngineManager using race settings read from the owning
 * EditorRaceEditorViewModel, then merge the results, refresh statistics and re-check completion.
 * Flag edits, adjustment changes and the two staggered start commands call back into the owning
 * editor to re-sort or recalculate the race, and a moved staggered start can add a manual passing
 * record to the bank the editor holds. Save copies the view model state onto the entity and, when
 * asked, creates database rows for each child collection inside the caller's transaction context.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Editor;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Several base members are hidden with new so that writes through this type also update the
    /// stored entity, raise notifications or trigger a race re-sort or recalculation. Code holding
    /// only a RaceEntryViewModel reference reaches the base members and bypasses those setters.
    /// </summary>
    public class EditorRaceEntryViewModel : RaceEntryViewModel, IEventFPVFrequencyChangable
    {
        #region Fields

        /// <summary>
        /// Persisted entity this view model edits. Read-only properties read straight from it,
        /// while result fields are copied into the base view model by Initialize and copied back by
        /// Save.
        /// </summary>
        private RaceEntry _raceEntry;
        /// <summary>
        /// Owning editor: it supplies the race settings passed to TimingEngineManager, the sorting
        /// types used by Position, the selected event used by Number, the manual passing record
        /// bank, and the re-sort and recalculate entry points.
        /// </summary>
        private EditorRaceEditorViewModel _editorRaceEditorViewModel;
        /// <summary>
        /// Related records supplied by the constructor and kept for display. _raceClass,
        /// _eventRaceClassSetting and _eventRegistration are dereferenced without null checks, so
        /// callers pass them non-null; _country and _eventNumberColor are checked and may be null.
        /// </summary>
        private Driver _driver;
        private RaceClass _raceClass;
        private EventRaceClassSetting _eventRaceClassSetting;
        private EventRegistration _eventRegistration;
        private Country _country;
        private EventNumberColor _eventNumberColor;
        /// <summary>
        /// Currently chosen FPV frequency. It may be null, in which case Frequency is null,
        /// FrequencyColor falls back to Transparent and Save stores a null VideoFrequency.
        /// </summary>
        private EventFPVFrequency _eventFPVFrequency;

        /// <summary>
        /// Pending staggered start time the user is editing, in the same microsecond UTC units as
        /// StaggeredStartMicrosecondsUTC. ChangeStaggeredStart applies it, and null means there is
        /// no pending value.
        /// </summary>
        private long? _staggeredStartMicrosecondsUTCChange;

        /// <summary>
        /// Both commands are created lazily by their properties in the Commands region.
        /// </summary>
        private CommandStub _deleteStaggeredStartCommand;
        private CommandStub _saveStaggeredStartChangeCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Writes straight to the entity without raising a change notification. The comparison
        /// skips the write when the value is unchanged.
        /// </summary>
        public long RaceLID
        {
            get { return _raceEntry.RaceLID; }
            set
            {
                if (_raceEntry.RaceLID != value)
                {
                    _raceEntry.RaceLID = value;
                }
            }
        }

        /// <summary>
        /// Always false for an entry held by the editor.
        /// </summary>
        public bool IsRaceRunning
        {
            get { return false; }
        }

        /// <summary>
        /// Hides the base property with a setter only. A different value raises notifications for
        /// the two display properties derived from the field, then raises the global transponder
        /// frequency refresh. Assigning the same instance again does nothing.
        /// </summary>
        public new EventFPVFrequency EventFPVFrequency
        {
            set
            {
                if (_eventFPVFrequency != value)
                {
                    _eventFPVFrequency = value;
                    NotifyPropertyChanged("FrequencyName");
                    NotifyPropertyChanged("FrequencyColor");

                    ScoringEngineGlobal.OnRefreshTranspondersEventFPVFrequencies();
                }
            }
        }

        /// <summary>
        /// Writes the value to both the base property and the entity, then recomputes
        /// IsVideoFrequencyChanged. The entity is updated before the helper call, which receives
        /// _raceEntry rather than this view model.
        /// </summary>
        public new long? VideoFrequency
        {
            get { return base.VideoFrequency; }
            set
            {
                base.VideoFrequency = value;
                _raceEntry.VideoFrequency = value;
                base.IsVideoFrequencyChanged = FPVFrequencyHelper.IsVideoFrequencyChanged(_raceEntry);
            }
        }

        public long RaceEntryLID
        {
            get { return _raceEntry.LID; }
        }

        public long CarNumber
        {
            get { return _raceEntry.CarNumber; }
        }

        public long? SeedPosition
        {
            get { return _raceEntry.SeedPosition; }
        }

        /// <summary>
        /// Display text built by DisplayHelper from the chosen frequency, which can be null.
        /// </summary>
        public string FrequencyName
        {
            get { return DisplayHelper.EventFPVFrequencyFullDisplay(_eventFPVFrequency); }
        }

        public long? Frequency
        {
            // Null when no frequency is chosen.
            get { return _eventFPVFrequency?.Frequency; }
        }

        public string FrequencyColor
        {
            // Uses the named color Transparent when no frequency is chosen, so a bound color shows
            // nothing.
            get { return _eventFPVFrequency == null ? "Transparent" : _eventFPVFrequency.Color; }
        }

        public ObservableCollection<EventFPVFrequencyViewModel> EventFPVFrequenciesInEventViewModels
        {
            // Not cached: each read asks EventHelper to load the selected event's frequencies
            // again, passing this entry along. It reads ScoringEngineGlobal.SelectedEvent, so an
            // event must be selected.
            get { return EventHelper.LoadEventFPVFrequenciesIntoEventFPVFrequencyViewModels(ScoringEngineGlobal.SelectedEvent.LID, null, this); }
        }

        public string PositionColor
        {
            // Disqualified entries show their position in black and all others in the fixed color
            // string. The IsDisqualified setter raises the change for this property.
            get { return IsDisqualified ? "Black" : "#FF1D8FB8"; }
        }

        public long SortPermanentNumber
        {
            // Numeric sort key that SortingHelper derives from the registration's text permanent
            // number.
            get { return SortingHelper.ConvertPermanentNumberToSortPermanentNumber(_eventRegistration.PermanentNumber); }
        }

        public string Number
        {
            get
            {
                // With no selected event, or when the event does not use permanent numbers, the
                // race car number is shown as text. For example, CarNumber 12 gives "12";
                // otherwise the registration's permanent number text is used as it is.
                if (_editorRaceEditorViewModel.SelectedEvent == null)
                {
                    return _raceEntry.CarNumber.ToString();
                }
                else
                {
                    return (_editorRaceEditorViewModel.SelectedEvent.IsUsingPermanentCarNumbers) ? _eventRegistration.PermanentNumber : _raceEntry.CarNumber.ToString();
                }
            }
        }

        public string PrimaryColor
        {
            get
            {
                // A per-event number color, when present, overrides the registration's own colors.
                // SecondaryColor follows the same rule.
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

        public byte[] DriverPicture
        {
            get { return _driver.Picture; }
        }

        public Country Country
        {
            get { return _country; }
        }

        public string CountryToolTip
        {
            get
            {
                // Returns empty text rather than null when the entry has no country.
                return (_country != null) ?_country.Name : string.Empty;
            }
        }

        public string DriverName
        {
            get { return DisplayHelper.DriverNameDisplay(_driver); }
        }

        public string RaceClassColor
        {
            get { return _raceClass.Color; }
        }

        public string RaceClassName
        {
            get { return _raceClass.Name; }
        }

        public decimal? Points
        {
            get { return _raceEntry.Points; }
            // Writes straight to the entity and notifies. Unlike the status flags below, it
            // neither re-sorts nor recalculates the race.
            set
            {
                if(_raceEntry.Points != value)
                {
                    _raceEntry.Points = value;
                    NotifyPropertyChanged("Points");
                }
            }
        }

        /// <summary>
        /// Disqualification and false start both feed the results, so their setters recalculate the
        /// race through the editor. The old and new values are compared first, so setting the same
        /// value again triggers no recalculation.
        /// </summary>
        public new bool IsDisqualified
        {
            get { return base.IsDisqualified; }
            set
            {
                if (base.IsDisqualified != value)
                {
                    base.IsDisqualified = value;
                    NotifyPropertyChanged("IsDisqualified");
                    // PositionColor is derived from IsDisqualified, so it is refreshed here as
                    // well.
                    NotifyPropertyChanged("PositionColor");

                    RecalculateRace();
                }
            }
        }

        public new bool IsFalseStart
        {
            get { return base.IsFalseStart; }
            set
            {
                if (base.IsFalseStart != value)
                {
                    base.IsFalseStart = value;
                    NotifyPropertyChanged("IsFalseStart");

                    RecalculateRace();
                }
            }
        }

        /// <summary>
        /// Did-not-start and did-not-finish only ask the editor to re-sort its results rather than
        /// recalculate the race.
        /// </summary>
        public new bool IsDidNotStart
        {
            get { return base.IsDidNotStart; }
            set
            {
                if (base.IsDidNotStart != value)
                {
                    base.IsDidNotStart = value;
                    NotifyPropertyChanged("IsDidNotStart");

                    ResortRace();
                }
            }
        }

        public new bool IsDidNotFinish
        {
            get { return base.IsDidNotFinish; }
            set
            {
                if (base.IsDidNotFinish != value)
                {
                    base.IsDidNotFinish = value;
                    NotifyPropertyChanged("IsDidNotFinish");

                    ResortRace();
                }
            }
        }

        /// <summary>
        /// Bound edit value for the staggered start. ChangeStaggeredStart reads it; it is set to
        /// null after a delete or change, and set to the current start by Initialize and
        /// ForceStaggeredStartUI.
        /// </summary>
        public long? StaggeredStartMicrosecondsUTCChange
        {
            get { return _staggeredStartMicrosecondsUTCChange; }
            set
            {
                if(_staggeredStartMicrosecondsUTCChange != value)
                {
                    _staggeredStartMicrosecondsUTCChange = value;
                    NotifyPropertyChanged("StaggeredStartMicrosecondsUTCChange");
                }
            }
        }

        public long Position //used for sorting
        {
            get
            {
                // The editor's finish sorting type wins over its normal one when finish sorting is
                // on. InClass and Overall use the matching final position and fall back to
                // OrderNumber before any final position exists; any other type uses OrderNumber.
                // Example: InClass with FinalPositionInClass null and OrderNumber 4 returns 4, and
                // once FinalPositionInClass becomes 2 it returns 2.
                switch (_editorRaceEditorViewModel.IsUsingFinishRaceClassSorting ? _editorRaceEditorViewModel.FinishRaceClassSortingType : _editorRaceEditorViewModel.RaceClassSortingType)
                {
                    case RaceClassSortingType.InClass:

                        return FinalPositionInClass ?? OrderNumber;

                    case RaceClassSortingType.Overall:

                        return FinalPositionOverall ?? OrderNumber;

                    default:

                        return OrderNumber;
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the related records and hands the child lists to Initialize. Every list except
        /// raceTransponders is enumerated directly by foreach, so those must be non-null.
        /// </summary>
        public EditorRaceEntryViewModel(
            EditorRaceEditorViewModel editorRaceEditorViewModel, 
            Driver driver, 
            RaceClass raceClass, 
            EventRaceClassSetting eventRaceClassSetting,
            EventRegistration eventRegistration,
            Country country,
            RaceEntry raceEntry,
            EventNumberColor eventNumberColor,
            EventFPVFrequency eventFPVFrequency,
            List<RaceTransponder> raceTransponders,
            List<RaceLap> raceLaps,
            List<RaceSector> raceSectors,
            List<RaceSegment> raceSegments,
            List<RacePitStop> racePitStops,
            List<RaceSpeedTrap> raceSpeedTraps,
            List<RaceJokerLane> raceJokerLanes,
            List<RaceAdjustment> raceAdjustments)
        {
            _editorRaceEditorViewModel = editorRaceEditorViewModel;

            _driver = driver;
            _raceClass = raceClass;
            _eventRaceClassSetting = eventRaceClassSetting;
            _eventRegistration = eventRegistration;
            _country = country;

            _raceEntry = raceEntry;
            _eventNumberColor = eventNumberColor;
            _eventFPVFrequency = eventFPVFrequency;

            // Must follow the field assignments, because Initialize reads _raceEntry, _raceClass,
            // _eventRaceClassSetting and the rental transponder fields.
            Initialize(
                raceTransponders,
                raceLaps,
                raceSectors,
                raceSegments,
                racePitStops,
                raceSpeedTraps,
                raceJokerLanes,
                raceAdjustments);
        }

        /// <summary>
        /// Only asks the editor to re-sort its result list by the current sorting type; nothing is
        /// recalculated.
        /// </summary>
        public void ResortRace()
        {
            _editorRaceEditorViewModel.SortEditorRaceResultViewModelsBySortingType();
        }

        /// <summary>
        /// Delegates to the owning editor's RecalculateRace. It is called here after status flag,
        /// adjustment and staggered start changes.
        /// </summary>
        public void RecalculateRace()
        {
            _editorRaceEditorViewModel.RecalculateRace();
        }

        /// <summary>
        /// Copies the view model's current results onto the entity and updates it within the
        /// caller's transaction context. When isRecalculated is true, it also creates one row per
        /// item in each child collection, keyed by the entry's LID. It then writes the two
        /// frequency fields, updates the entity a second time and creates transponder rows. With
        /// isRecalculated false only the first update runs, and the frequency fields set below are
        /// not copied.
        /// </summary>
        public void Save(ScoringEngineDbContext transactionDbContext, bool isRecalculated)
        {
            //RaceEntry

            _raceEntry.IsDisqualified = IsDisqualified;
            _raceEntry.DisqualifiedReason = DisqualifiedReason;

            _raceEntry.IsDidNotStart = IsDidNotStart;
            _raceEntry.IsFalseStart = IsFalseStart;
            _raceEntry.IsDidNotFinish = IsDidNotFinish;
            _raceEntry.IsStaggeredStartForced = IsStaggeredStartForced;
            _raceEntry.StaggeredStartLapType = StaggeredStartLapType;
            _raceEntry.StaggeredStartMicrosecondsUTC = StaggeredStartMicrosecondsUTC;
            _raceEntry.DragRaceStartMicrosecondsUTC = DragRaceStartMicrosecondsUTC;

            _raceEntry.FinalPositionOverall = FinalPositionOverall;
            _raceEntry.FinalPositionInClass = FinalPositionInClass;

            _raceEntry.DialInTime = DialInTime;
            _raceEntry.ReactionTime = ReactionTime;
            _raceEntry.SixtyFootTime = SixtyFootTime;
            _raceEntry.MidElapsedTime = MidElapsedTime;
            _raceEntry.FinalElapsedTime = FinalElapsedTime;
            _raceEntry.HoleShotTime = HoleShotTime;
            _raceEntry.CompletedLaps = CompletedLaps;
            _raceEntry.CurrentSectorNumber = CurrentSectorNumber;
            _raceEntry.SectorTimeSinceLastLap = SectorTimeSinceLastLap;
            _raceEntry.CurrentSplitNumber = CurrentSplitNumber;
            _raceEntry.SplitTimeSinceLastLap = SplitTimeSinceLastLap;
            _raceEntry.CompletedTime = CompletedTime;
            _raceEntry.FastestLap = FastestLap;
            _raceEntry.SecondFastestLap = SecondFastestLap;
            _raceEntry.ThirdFastestLap = ThirdFastestLap;
            _raceEntry.AverageLap = AverageLap;
            _raceEntry.Top5Average = Top5Average;
            _raceEntry.Top10Average = Top10Average;
            _raceEntry.Top15Average = Top15Average;
            _raceEntry.Top2Consecutive = Top2Consecutive;
            _raceEntry.Top3Consecutive = Top3Consecutive;
            _raceEntry.StandardDeviation = StandardDeviation;
            _raceEntry.ConsistencyPercent = ConsistencyPercent;
            _raceEntry.JokerLanePassedCount = JokerLanePassedCount;
            _raceEntry.FastestSpeedTrapKPH = FastestSpeedTrapKPH;
            _raceEntry.FastestRaceLineKPH = FastestRaceLineKPH;
            _raceEntry.LastVoltage = LastVoltage;
            _raceEntry.LastTemperatureCelcius = LastTemperatureCelcius;
            _raceEntry.LapsAheadOfNext = LapsAheadOfNext;
            _raceEntry.TimeAheadofNext = TimeAheadOfNext;

            // First update. The child rows created below refer to the entry only through
            // _raceEntry.LID.
            ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry, transactionDbContext);

            // This branch only creates rows; nothing in this method deletes earlier ones.
            if (isRecalculated)
            {
                // Each lap view model becomes one lap row with its flags and timings, including
                // the edited invalid laps added by the staggered start commands.
                foreach (var raceLapViewModel in RaceLapViewModels)
                {
                    ScoringEngineGlobal.DataManager.CreateRaceLap(
                        _raceEntry.LID, 
                        raceLapViewModel.IsEdited, 
                        raceLapViewModel.LapType, 
                        raceLapViewModel.IsForced, 
                        raceLapViewModel.IsValid, 
                        raceLapViewModel.IsBreakout,
                        raceLapViewModel.IsJokerLaneLap, 
                        raceLapViewModel.IsPitLaneLap, 
                        raceLapViewModel.IsCautionLap, 
                        raceLapViewModel.MicrosecondsUTC, 
                        raceLapViewModel.SignalStrength, 
                        raceLapViewModel.LapNumber, 
                        raceLapViewModel.LapTimeSeconds, 
                        raceLapViewModel.ElapsedTimeSeconds, 
                        raceLapViewModel.PaceLaps, 
                        raceLapViewModel.PaceTotalTimeSeconds, 
                        raceLapViewModel.RaceLineKPH, 
                        raceLapViewModel.Position, 
                        transactionDbContext);
                }

                // Sectors, segments, pit stops, speed traps and joker lanes follow the same
                // pattern: one create call per view model, all in the same transaction context.
                foreach (var raceSectorViewModel in RaceSectorViewModels)
                {
                    ScoringEngineGlobal.DataManager.CreateRaceSector(
                        _raceEntry.LID, 
                        raceSectorViewModel.IsEdited, 
                        raceSectorViewModel.IsValid, 
                        raceSectorViewModel.MicrosecondsUTC, 
                        raceSectorViewModel.SectorNumber, 
                        raceSectorViewModel.SectorTimeSeconds, 
                        raceSectorViewModel.LapNumberStart, 
                        raceSectorViewModel.LapNumberFinish, 
                        transactionDbContext);
                }

                foreach (var raceSegmentViewModel in RaceSegmentViewModels)
                {
                    ScoringEngineGlobal.DataManager.CreateRaceSegment(
                        _raceEntry.LID,
                        raceSegmentViewModel.IsEdited,
                        raceSegmentViewModel.IsValid,
                        raceSegmentViewModel.MicrosecondsUTC,
                        raceSegmentViewModel.SegmentNumber,
                        raceSegmentViewModel.SegmentTimeSeconds,
                        raceSegmentViewModel.LapNumberStart,
                        raceSegmentViewModel.LapNumberFinish,
                        transactionDbContext);
                }

                foreach (var racePitStopViewModel in RacePitStopViewModels)
                {
                    ScoringEngineGlobal.DataManager.CreateRacePitStop(
                        _raceEntry.LID, 
                        racePitStopViewModel.IsEdited, 
                        racePitStopViewModel.IsValid, 
                        racePitStopViewModel.MicrosecondsUTC, 
                        racePitStopViewModel.PitStopNumber, 
                        racePitStopViewModel.PitStopTimeSeconds, 
                        racePitStopViewModel.LapNumberStart, 
                        racePitStopViewModel.LapNumberFinish, 
                        transactionDbContext);
                }

                foreach (var raceSpeedTrapViewModel in RaceSpeedTrapViewModels)
                {
                    ScoringEngineGlobal.DataManager.CreateRaceSpeedTrap(
                        _raceEntry.LID,
                        raceSpeedTrapViewModel.IsEdited,
                        raceSpeedTrapViewModel.IsValid,
                        raceSpeedTrapViewModel.MicrosecondsUTC,
                        raceSpeedTrapViewModel.SpeedTrapNumber,
                        raceSpeedTrapViewModel.SpeedTrapKPH,
                        raceSpeedTrapViewModel.LapNumberStart,
                        raceSpeedTrapViewModel.LapNumberFinish,
                        transactionDbContext);
                }

                foreach (var raceJokerLaneViewModel in RaceJokerLaneViewModels)
                {
                    ScoringEngineGlobal.DataManager.CreateRaceJokerLane(
                        _raceEntry.LID,
                        raceJokerLaneViewModel.IsEdited,
                        raceJokerLaneViewModel.IsValid,
                        raceJokerLaneViewModel.MicrosecondsUTC,
                        raceJokerLaneViewModel.JokerLaneNumber,
                        raceJokerLaneViewModel.LapNumber,
                        transactionDbContext);
                }

                // Adjustments are stored with their own DateTimeUTC, which is either the time they
                // were loaded with or the moment AddRaceAdjustment created them.
                foreach (var raceAdjustmentViewModel in RaceAdjustmentViewModels)
                {
                    ScoringEngineGlobal.DataManager.CreateRaceAdjustment(
                        _raceEntry.LID, 
                        raceAdjustmentViewModel.AdjustmentType, 
                        raceAdjustmentViewModel.AdjustmentFieldType,
                        raceAdjustmentViewModel.LongNumber, 
                        raceAdjustmentViewModel.DecimalNumber, 
                        raceAdjustmentViewModel.Notes, 
                        raceAdjustmentViewModel.DateTimeUTC, 
                        transactionDbContext);
                }

                // FPV Frequency
                _raceEntry.IsVideoFrequencyChanged = IsVideoFrequencyChanged;
                // The stored video frequency is taken from the chosen event frequency, not from
                // the VideoFrequency property, so having no chosen frequency stores null.
                _raceEntry.VideoFrequency = this._eventFPVFrequency?.Frequency;
                // Second update, which persists the two frequency fields set just above.
                ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry, transactionDbContext);

                // The transponder list holds either the saved transponders or the rental fallbacks
                // built in Initialize.
                foreach (var raceTransponderViewModel in RaceTransponderViewModels)
                {
                    ScoringEngineGlobal.DataManager.CreateRaceTransponder(
                        _raceEntry.LID,
                        raceTransponderViewModel.Type,
                        raceTransponderViewModel.TransponderNumber,
                        raceTransponderViewModel.CarID,
                        transactionDbContext);
                }
            }
        }

        /// <summary>
        /// Turns the current staggered start passing into an ordinary edited, invalid lap and
        /// clears the staggered start. It returns without changing anything when there is no lap
        /// list, no staggered start is set, no stored passing record matches the timestamp, or the
        /// record has no type. The new lap keeps the record's type and timestamp and has lap number
        /// and all times zero.
        /// </summary>
        private void InvalidateStaggeredStart()
        {
            if (RaceLapViewModels == null)
            {
                return;
            }

            if (!StaggeredStartMicrosecondsUTC.HasValue)
            {
                return;
            }

            // Several records can share a timestamp, and the last one returned supplies the lap
            // type. Only stored records are searched here, not the editor's manual bank.
            var passingRecord = ScoringEngineGlobal.DataManager.GetPassingRecordsMatchingMicrosecondsUTC(StaggeredStartMicrosecondsUTC.Value).LastOrDefault();
            if (passingRecord == null)
            {
                return;
            }

            // Type is cast to a nullable PassingRecordType, so a record without a type ends the
            // method.
            var passingRecordType = (PassingRecordType?)passingRecord.Type;
            if (!passingRecordType.HasValue)
            {
                return;
            }


            var newRaceLapViewModel = new RaceLapViewModel()
            {
                LapType = passingRecordType.Value,
                IsForced = false,
                IsValid = false,
                IsBreakout = false,
                IsEdited = true,
                IsJokerLaneLap = false,
                IsPitLaneLap = false,
                IsCautionLap = false,
                MicrosecondsUTC = StaggeredStartMicrosecondsUTC.Value,
                SignalStrength = 0,
                LapNumber = 0,
                LapTimeSeconds = 0,
                ElapsedTimeSeconds = 0,
                PaceLaps = 0,
                PaceTotalTimeSeconds = 0,
                RaceLineKPH = null,
                Position = null,
            };

            // The lap is added before the staggered start fields are cleared, because its
            // timestamp is read from StaggeredStartMicrosecondsUTC above.
            RaceLapViewModels.Add(newRaceLapViewModel);

            IsStaggeredStartForced = false;
            StaggeredStartLapType = null;
            // Clearing all three fields ends the staggered start for this entry. The notifications
            // that follow refresh the completed laps and completed time bindings.
            StaggeredStartMicrosecondsUTC = null;
            NotifyPropertyChanged("CompletedLaps");
            NotifyPropertyChanged("CompletedTime");

            // Drops the pending edit value so the edit field empties.
            StaggeredStartMicrosecondsUTCChange = null;

            // Recalculation runs last, once the lap list and the staggered start fields are final.
            RecalculateRace();
        }

        /// <summary>
        /// Moves the staggered start to StaggeredStartMicrosecondsUTCChange. The old start passing
        /// becomes an edited, invalid lap. At the new time, an existing lap is marked valid; if
        /// there is none, a manual passing record copying the old record's line settings is added
        /// to the editor's bank. Example with race start 1000000 and staggered start 5000000: a
        /// change to 500000 shows an error and stops, a change to 5000000 does nothing, and a
        /// change to 6000000 adds the invalid lap at 5000000 and validates or creates the passing
        /// at 6000000.
        /// </summary>
        private void ChangeStaggeredStart()
        {
            if (RaceLapViewModels == null)
            {
                return;
            }

            if (!StaggeredStartMicrosecondsUTC.HasValue)
            {
                return;
            }

            if (!StaggeredStartMicrosecondsUTCChange.HasValue)
            {
                return;
            }

            if (StaggeredStartMicrosecondsUTCChange.Value == StaggeredStartMicrosecondsUTC.Value)
            {
                return;
            }

            // A new time earlier than the editor's race start is rejected with a message, and
            // nothing is changed.
            if(StaggeredStartMicrosecondsUTCChange.Value < _editorRaceEditorViewModel.StartMicrosecondsUTC)
            {
                ScoringEngineGlobal.ShowErrorMessage(
                    "Staggred Start Change Error",
                    "The staggered start time can not be before the start of the race");
                return;
            }

            // Looks first in the stored passing records for the current start time, then in the
            // editor's manual bank, converting a match found there. This lets a start that exists
            // only as a manual record still be moved.
            var passingRecord = ScoringEngineGlobal.DataManager.GetPassingRecordsMatchingMicrosecondsUTC(StaggeredStartMicrosecondsUTC.Value).LastOrDefault();
            if (passingRecord == null)
            {
                var editorAddPassingRecordWindow = _editorRaceEditorViewModel.ManualPassingRecordViewModelsTempBank.Where(x => x.MicrosecondsUTC == StaggeredStartMicrosecondsUTC.Value).FirstOrDefault();
                if (editorAddPassingRecordWindow != null)
                {
                    passingRecord = DecoderHelper.ConvertPassingRecordViewModelToPassingRecord(editorAddPassingRecordWindow);
                }
            }
            if (passingRecord == null)
            {
                return;
            }

            var passingRecordType = (PassingRecordType?)passingRecord.Type;
            if (!passingRecordType.HasValue)
            {
                return;
            }


            // The same edited, invalid lap a delete produces, placed at the old start time.
            var newRaceLapViewModel = new RaceLapViewModel()
            {
                LapType = passingRecordType.Value,
                IsForced = false,
                IsValid = false,
                IsBreakout = false,
                IsEdited = true,
                IsJokerLaneLap = false,
                IsPitLaneLap = false,
                IsCautionLap = false,
                MicrosecondsUTC = (long)StaggeredStartMicrosecondsUTC,
                SignalStrength = 0,
                LapNumber = 0,
                LapTimeSeconds = 0,
                ElapsedTimeSeconds = 0,
                PaceLaps = 0,
                PaceTotalTimeSeconds = 0,
                RaceLineKPH = null,
                Position = null,
            };

            RaceLapViewModels.Add(newRaceLapViewModel);

            // Matches on the exact microsecond timestamp, and the first lap found at the new time
            // is made valid.
            var raceLap = RaceLapViewModels.Where(x => x.MicrosecondsUTC == StaggeredStartMicrosecondsUTCChange.Value).FirstOrDefault();
            if (raceLap != null)
            {
                raceLap.IsValid = true;
            }
            else
            {
                // No lap exists at the new time, so a manual passing record is built from the old
                // record's line and order settings, the new timestamp and this entry's car number,
                // and then added to the editor's bank.
                var newPassingRecord = TimingEngineHelper.CreateManualPassingRecordViewModel(
                    false,
                    passingRecord?.DecoderOrderNumber,
                    passingRecord?.IsStartTrigger,
                    passingRecord?.IsHoleShot,
                    passingRecord?.IsLapCounter,
                    passingRecord?.IsSixtyFootLine,
                    passingRecord?.IsMidLine,
                    passingRecord?.IsFinishLine,
                    passingRecord?.SectorOrderNumberBefore,
                    passingRecord?.SectorOrderNumberAfter,
                    passingRecord?.SplitOrderNumberBefore,
                    passingRecord?.SplitOrderNumberAfter,
                    passingRecord?.SegmentOrderNumberBefore,
                    passingRecord?.SegmentOrderNumberAfter,
                    passingRecord?.IsJokerLaneTrigger,
                    passingRecord?.JokerLaneOrderNumber,
                    passingRecord?.PitLaneOrderNumberBefore,
                    passingRecord?.PitLaneOrderNumberAfter,
                    passingRecord?.SpeedTrapOrderNumberBefore,
                    passingRecord?.SpeedTrapOrderNumberAfter,
                    passingRecord?.SpeedTrapBeforeLengthMeters,
                    StaggeredStartMicrosecondsUTCChange.Value,
                    CarNumber);

                _editorRaceEditorViewModel.ManualPassingRecordViewModelsTempBank.Add(newPassingRecord);
            }

            // Same cleanup as a delete: the staggered start is cleared, bindings are refreshed,
            // the pending edit is dropped and the race is recalculated.
            IsStaggeredStartForced = false;
            StaggeredStartLapType = null;
            StaggeredStartMicrosecondsUTC = null;
            NotifyPropertyChanged("CompletedLaps");
            NotifyPropertyChanged("CompletedTime");

            StaggeredStartMicrosecondsUTCChange = null;

            RecalculateRace();
        }

        /// <summary>
        /// Adds an adjustment stamped with the current UTC time, then recalculates. The cleared
        /// flag decides whether the decimal part is kept: decimalNumber 2.5 with the flag false
        /// stores 2.5, and with the flag true stores null, leaving only longNumber.
        /// </summary>
        public void AddRaceAdjustment(
            AdjustmentType adjustmentType, 
            AdjustmentFieldType adjustmentFieldType, 
            long longNumber,
            decimal decimalNumber,
            bool _isAdjustmentDecimalNumberCleared,
            string notes)
        {
            var raceAdjustmentViewModel = new EditorRaceAdjustmentViewModel(this)
            {
                AdjustmentType = adjustmentType,
                AdjustmentFieldType = adjustmentFieldType,
                LongNumber = longNumber,
                DecimalNumber = (!_isAdjustmentDecimalNumberCleared) ? decimalNumber : null,
                Notes = notes,
                DateTimeUTC = System.DateTime.UtcNow,
            };

            RaceAdjustmentViewModels.Add(raceAdjustmentViewModel);

            RecalculateRace();
        }

        /// <summary>
        /// Removing an adjustment that is not in the list changes nothing, but the race is still
        /// recalculated.
        /// </summary>
        public void DeleteRaceAdjustment(RaceAdjustmentViewModel raceAdjustmentViewModel)
        {
            RaceAdjustmentViewModels.Remove(raceAdjustmentViewModel);

            RecalculateRace();
        }

        public void DeleteAllRaceAdjustments()
        {
            // Clears every adjustment for this entry at once and recalculates once.
            RaceAdjustmentViewModels.Clear();

            RecalculateRace();
        }

        /// <summary>
        /// Persists the entity as it stands, without copying view model state onto it as Save does,
        /// then recalculates. A null context is passed through to DataManager unchanged.
        /// </summary>
        public void UpdateRaceEntryInDatabase(ScoringEngineDbContext transactionDbContext = null)
        {
            ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry, transactionDbContext);
            _editorRaceEditorViewModel.RecalculateRace();
        }

        /// <summary>
        /// Copies the current staggered start into the edit value, which discards any pending
        /// change. AddPassingRecordViewModel calls this when the timing engine reports a forced
        /// staggered start.
        /// </summary>
        public void ForceStaggeredStartUI()
        {
            StaggeredStartMicrosecondsUTCChange = StaggeredStartMicrosecondsUTC;
        }

        /// <summary>
        /// Ignores null records and entries already marked complete. Otherwise TimingEngineManager
        /// processes the GPS record against this entry, using the editor's speed disqualification
        /// settings and race start time.
        /// </summary>
        public void AddGPSRecordViewModel(GPSRecordViewModel gpsRecordViewModel) 
        {
            if (gpsRecordViewModel == null)
            {
                return;
            }

            if (IsComplete)
            {
                return;
            }

            TimingEngineManager.ProcessGPSRecord(
                this,
                gpsRecordViewModel,
                _editorRaceEditorViewModel.IsGPSSpeedDisqualifyEnabled,
                _editorRaceEditorViewModel.GPSSpeedDisqualifyKPH,
                _editorRaceEditorViewModel.StartMicrosecondsUTC);
        }

        /// <summary>
        /// Runs one passing record through the timing engine, merges what it produces into this
        /// entry's collections, refreshes statistics, and then either resets the staggered start
        /// edit or re-checks completion. Null records and complete entries are ignored, so once
        /// IsComplete is set, later passings are dropped until it is cleared.
        /// </summary>
        public void AddPassingRecordViewModel(PassingRecordViewModel passingRecordViewModel)
        {
            if (passingRecordViewModel == null)
            {
                return;
            }

            if (IsComplete)
            {
                return;
            }

            // The hole shot flag is set only for heads-up starts with a pacer where the editor
            // calculates the hole shot time.
            bool isFirstLapWithHeadsUpHoleShot = false;
            if ((_editorRaceEditorViewModel.StartType == StartType.HeadsUpWithPacer) &&
                _editorRaceEditorViewModel.IsHeadsUpHoleShotTimeCalculated)
            {
                isFirstLapWithHeadsUpHoleShot = true;
            }


            // Passes the editor's race settings and the selected track's length, so a track must
            // be selected. Each member of the returned tuple may be null, and each is checked
            // before use.
            var results = TimingEngineManager.ProcessPassingRecord(
                this,
                passingRecordViewModel,
                isFirstLapWithHeadsUpHoleShot,
                ScoringEngineGlobal.SelectedTrack.LengthMeters,
                _editorRaceEditorViewModel.LapMode,
                _editorRaceEditorViewModel.MinimumLapTimeSeconds,
                _editorRaceEditorViewModel.MaximumLapTimeSeconds,
                _editorRaceEditorViewModel.HeadsUpFirstLapType,
                _editorRaceEditorViewModel.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds,
                _editorRaceEditorViewModel.SplitEnforcementType,
                _editorRaceEditorViewModel.IsOnlyCountSectorsAfterHoleshot,
                _editorRaceEditorViewModel.EditorRaceSplitSettingViewModels.Cast<RaceSplitSettingViewModel>().ToList(),
                _editorRaceEditorViewModel.IsJokerLaneCountedImmediately,
                _editorRaceEditorViewModel.JokerLaneMaximumCountsPerLap,
                _editorRaceEditorViewModel.JokerLaneMinimumLapTimeSeconds,
                _editorRaceEditorViewModel.IsInvalidAfterJokerLane,
                _editorRaceEditorViewModel.InvalidAfterJokerLaneCount,
                _editorRaceEditorViewModel.PitLaneMinimumTimeSeconds,
                _editorRaceEditorViewModel.PitLaneFinishLineTimeoutSeconds,
                _editorRaceEditorViewModel.IsSpeedTrapMaximumEnabled,
                _editorRaceEditorViewModel.SpeedTrapMaximumSpeedKPH,
                _editorRaceEditorViewModel.LengthType,
                _editorRaceEditorViewModel.LengthSeconds,
                _editorRaceEditorViewModel.LengthLaps,
                _editorRaceEditorViewModel.IsLapLimit,
                _editorRaceEditorViewModel.LapLimitCount,
                _editorRaceEditorViewModel.IsAllowLapsAfterTimeExpires,
                _editorRaceEditorViewModel.AllowLapsAfterTimeExpiresCount,
                _editorRaceEditorViewModel.StartType,
                _editorRaceEditorViewModel.StartMicrosecondsUTC,
                _editorRaceEditorViewModel.EditorRaceTimelineRecordViewModels.Cast<RaceTimelineRecordViewModel>().ToList(),
                _editorRaceEditorViewModel.IsPassingAllowedDuringYellowFlag,
                _editorRaceEditorViewModel.IsPassingAllowedDuringRedFlag,
                _editorRaceEditorViewModel.TotalCautionMicroseconds);

            var newRaceLapViewModel = results.raceLapViewModel;
            if (newRaceLapViewModel != null)
            {
                // An invalid breakout lap clears the entry's joker lane, pit lane and invalid
                // joker lane states.
                if (!newRaceLapViewModel.IsValid && newRaceLapViewModel.IsBreakout)
                {
                    IsJokerLaneLap = false;
                    IsPitLaneLap = false;
                    IsInvalidJokerLaneLap = false;
                }
            }

            if (newRaceLapViewModel != null)
            {
                // The engine's lap is copied into an EditorRaceLapViewModel bound to this entry,
                // the same type Initialize builds for stored laps.
                var raceLapViewModel = new EditorRaceLapViewModel(this)
                {
                    LapType = newRaceLapViewModel.LapType,
                    IsForced = newRaceLapViewModel.IsForced,
                    IsValid = newRaceLapViewModel.IsValid,
                    IsBreakout = newRaceLapViewModel.IsBreakout,
                    IsEdited = newRaceLapViewModel.IsEdited,
                    IsJokerLaneLap = newRaceLapViewModel.IsJokerLaneLap,
                    IsPitLaneLap = newRaceLapViewModel.IsPitLaneLap,
                    IsCautionLap = newRaceLapViewModel.IsCautionLap,
                    MicrosecondsUTC = newRaceLapViewModel.MicrosecondsUTC,
                    SignalStrength = newRaceLapViewModel.SignalStrength,
                    LapNumber = newRaceLapViewModel.LapNumber,
                    LapTimeSeconds = newRaceLapViewModel.LapTimeSeconds,
                    ElapsedTimeSeconds = newRaceLapViewModel.ElapsedTimeSeconds,
                    PaceLaps = newRaceLapViewModel.PaceLaps,
                    PaceTotalTimeSeconds = newRaceLapViewModel.PaceTotalTimeSeconds,
                    RaceLineKPH = newRaceLapViewModel.RaceLineKPH,
                    Position = newRaceLapViewModel.Position
                };

                // Checked against FastestLap as it stood before this lap; statistics are refreshed
                // only after all results are merged.
                raceLapViewModel.CheckForBadLapMarkFastestLap(FastestLap);

                RaceLapViewModels.Add(raceLapViewModel);
            }

            var newRaceSectorViewModel = results.raceSectorViewModel;
            if (newRaceSectorViewModel != null)
            {
                var raceSectorViewModel = new EditorRaceSectorViewModel(this)
                {
                    IsEdited = newRaceSectorViewModel.IsEdited,
                    IsValid = newRaceSectorViewModel.IsValid,
                    MicrosecondsUTC = newRaceSectorViewModel.MicrosecondsUTC,
                    SectorNumber = newRaceSectorViewModel.SectorNumber,
                    SectorTimeSeconds = newRaceSectorViewModel.SectorTimeSeconds,
                    LapNumberStart = newRaceSectorViewModel.LapNumberStart,
                    LapNumberFinish = newRaceSectorViewModel.LapNumberFinish,
                };

                RaceSectorViewModels.Add(raceSectorViewModel);
            }

            var newRaceSegmentViewModel = results.raceSegmentViewModel;
            if (newRaceSegmentViewModel != null)
            {
                var raceSegmentViewModel = new EditorRaceSegmentViewModel(this)
                {
                    IsEdited = newRaceSegmentViewModel.IsEdited,
                    IsValid = newRaceSegmentViewModel.IsValid,
                    MicrosecondsUTC = newRaceSegmentViewModel.MicrosecondsUTC,
                    SegmentNumber = newRaceSegmentViewModel.SegmentNumber,
                    SegmentTimeSeconds = newRaceSegmentViewModel.SegmentTimeSeconds,
                    LapNumberStart = newRaceSegmentViewModel.LapNumberStart,
                    LapNumberFinish = newRaceSegmentViewModel.LapNumberFinish,
                };

                RaceSegmentViewModels.Add(raceSegmentViewModel);
            }

            var newRacePitStopViewModel = results.racePitStopViewModel;
            if (newRacePitStopViewModel != null)
            {
                // Earlier pit stops with the same number and lap span are marked invalid before
                // the new one is added, so at most the newest can be valid for that span. ToList
                // takes the matches before any of them is modified.
                foreach (var configruedRacePitStopViewModel in RacePitStopViewModels.Where(
                    x => (x.PitStopNumber == newRacePitStopViewModel.PitStopNumber) &&
                    (x.LapNumberStart == newRacePitStopViewModel.LapNumberStart) &&
                    (x.LapNumberFinish == newRacePitStopViewModel.LapNumberFinish)).ToList())
                {
                    configruedRacePitStopViewModel.IsValid = false;
                }

                // Pit stops, speed traps and joker lanes are added as returned, without an editor
                // wrapper.
                RacePitStopViewModels.Add(newRacePitStopViewModel);
            }

            var newRaceSpeedTrapViewModel = results.raceSpeedTrapViewModel;
            if (newRaceSpeedTrapViewModel != null)
            {
                foreach (var configruedRaceSpeedTrapViewModel in RaceSpeedTrapViewModels.Where(
                    x => (x.SpeedTrapNumber == newRaceSpeedTrapViewModel.SpeedTrapNumber) &&
                    (x.LapNumberStart == newRaceSpeedTrapViewModel.LapNumberStart) &&
                    (x.LapNumberFinish == newRaceSpeedTrapViewModel.LapNumberFinish)).ToList())
                {
                    configruedRaceSpeedTrapViewModel.IsValid = false;
                }

                RaceSpeedTrapViewModels.Add(newRaceSpeedTrapViewModel);

                // Speech is queued only when speed trap announcing is on globally and the new
                // reading is valid.
                if(ScoringEngineGlobal.IsRaceAnnounceSpeedTrap)
                {
                    if (newRaceSpeedTrapViewModel.IsValid)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(TextToSpeechHelper.GenerateSpeedTrapSpeechText(newRaceSpeedTrapViewModel.SpeedTrapKPH));
                    }
                }
            }

            var newRaceJokerLaneViewModel = results.raceJokerLaneViewModel;
            if (newRaceJokerLaneViewModel != null)
            {
                // Joker lanes are matched by lane number and lap number only.
                foreach (var configruedRaceJokerLaneViewModel in RaceJokerLaneViewModels.Where(
                    x => (x.JokerLaneNumber == newRaceJokerLaneViewModel.JokerLaneNumber) &&
                    (x.LapNumber == newRaceJokerLaneViewModel.LapNumber)).ToList())
                {
                    configruedRaceJokerLaneViewModel.IsValid = false;
                }

                RaceJokerLaneViewModels.Add(newRaceJokerLaneViewModel);
            }

            // Runs after all merges so the statistics include the new lap and any other new
            // records.
            RefreshStatistics();

            // A forced staggered start resets the edit value and skips the completion check for
            // this passing.
            var isStaggeredStartForced = results.isStaggeredStartForced;
            if(isStaggeredStartForced)
            {
                ForceStaggeredStartUI();
            }
            else
            {
                CheckForComplete();
            }
        }

        /// <summary>
        /// Decides whether this entry has finished, using the leader across all of the editor's
        /// entries and a total lap target for races that allow laps after time expires. When
        /// finished, the finish adjustments are applied before IsComplete is set. Otherwise the
        /// unfinish adjustments run and IsComplete is cleared, so calling this again after edits
        /// can reopen an entry.
        /// </summary>
        public void CheckForComplete()
        {
            // The editor's entries are converted to base view models for each engine call, so the
            // conversion runs twice here.
            var leaderRaceEntryViewModel = TimingEngineManager.GetLeaderRaceEntryViewModel(
                TimingEngineHelper.ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(_editorRaceEditorViewModel.EditorRaceEntryViewModels),
                _editorRaceEditorViewModel.LengthType,
                _editorRaceEditorViewModel.LengthLaps);

            var allowLapsAfterTimeExpiresTotalLapTarget = TimingEngineManager.GetHeadsUpAllowLapsAfterTimeExpiresTotalLapTarget(
                TimingEngineHelper.ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(_editorRaceEditorViewModel.EditorRaceEntryViewModels),
                _editorRaceEditorViewModel.IsAllowLapsAfterTimeExpires,
                _editorRaceEditorViewModel.AllowLapsAfterTimeExpiresCount,
                _editorRaceEditorViewModel.LengthType,
                _editorRaceEditorViewModel.StartType,
                _editorRaceEditorViewModel.LengthSeconds,
                _editorRaceEditorViewModel.TotalCautionMicroseconds,
                _editorRaceEditorViewModel.IsClockPausedUnderCaution);

            if(TimingEngineManager.IsComplete(
                this,
                _editorRaceEditorViewModel.EditorRaceTimelineRecordViewModels.Cast<RaceTimelineRecordViewModel>().ToList(),
                _editorRaceEditorViewModel.IsAutoCompleteEnabled,
                leaderRaceEntryViewModel,
                _editorRaceEditorViewModel.TotalCautionMicroseconds,
                _editorRaceEditorViewModel.IsClockPausedUnderCaution,
                _editorRaceEditorViewModel.IsLapLimit,
                _editorRaceEditorViewModel.LapLimitCount,
                _editorRaceEditorViewModel.IsAllowLapsAfterTimeExpires,
                _editorRaceEditorViewModel.AllowLapsAfterTimeExpiresCount,
                _editorRaceEditorViewModel.IsFinalLapAfterLeaderFinishes,
                _editorRaceEditorViewModel.StartType,
                _editorRaceEditorViewModel.LengthType,
                _editorRaceEditorViewModel.LengthSeconds,
                _editorRaceEditorViewModel.LengthLaps,
                allowLapsAfterTimeExpiresTotalLapTarget))
            {
                // ToArray copies the timeline records before casting, so the adjustments work on a
                // snapshot of the list.
                TimingEngineManager.PerformDriverFinishRaceResultsAdjustments(this,
                    _editorRaceEditorViewModel.EditorRaceTimelineRecordViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList(),
                    _editorRaceEditorViewModel.StartType);

                IsComplete = true;
            }
            else
            {
                TimingEngineManager.PerformDriverUnFinishRaceResultsAdjustments(this,
                    _editorRaceEditorViewModel.EditorRaceTimelineRecordViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList(),
                    _editorRaceEditorViewModel.StartType);

                IsComplete = false;
            }
        }

        /// <summary>
        /// Recomputes this entry's statistics through TimingEngineManager and then refreshes the
        /// adjustment indicators. allowStart becomes false when the start type's first lap is
        /// excluded from statistics: Staggered with its own flag off, or either heads-up start with
        /// the heads-up flag off. Example: HeadsUpFixedTime with
        /// IsHeadsUpFirstLapAllowedInStatistics false gives false, while any other start type keeps
        /// true.
        /// </summary>
        public void RefreshStatistics()
        {
            var allowStart = true;
            if ((_editorRaceEditorViewModel.StartType == StartType.Staggered) &&
                (!_editorRaceEditorViewModel.IsStaggeredStartFirstLapAllowedInStatistics))
            {
                allowStart = false;
            }
            if ((_editorRaceEditorViewModel.StartType == StartType.HeadsUpWithPacer) &&
                (!_editorRaceEditorViewModel.IsHeadsUpFirstLapAllowedInStatistics))
            {
                allowStart = false;
            }
            if ((_editorRaceEditorViewModel.StartType == StartType.HeadsUpFixedTime) &&
                (!_editorRaceEditorViewModel.IsHeadsUpFirstLapAllowedInStatistics))
            {
                allowStart = false;
            }


            TimingEngineManager.UpdateRaceEntryStatistics(this,
                _editorRaceEditorViewModel.EditorRaceTimelineRecordViewModels.Cast<RaceTimelineRecordViewModel>().ToList(),
                _editorRaceEditorViewModel.StartType,
                _editorRaceEditorViewModel.TotalCautionMicroseconds,
                _editorRaceEditorViewModel.LengthType,
                _editorRaceEditorViewModel.LengthSeconds,
                _editorRaceEditorViewModel.LengthLaps,
                _editorRaceEditorViewModel.IsLapLimit,
                _editorRaceEditorViewModel.LapLimitCount,
                _editorRaceEditorViewModel.IsAllowLapsAfterTimeExpires,
                _editorRaceEditorViewModel.AllowLapsAfterTimeExpiresCount,
                _editorRaceEditorViewModel.StartMicrosecondsUTC,
                allowStart,
                _editorRaceEditorViewModel.IsCautionLapsAllowedInStatistics,
                _editorRaceEditorViewModel.AllowJokerLaneLapAsFastestLap);

            RefreshAdjustmentIndicators();
        }

        /// <summary>
        /// Copies the stored entity's fields into the base view model and builds the child
        /// collections from the loaded rows. Status flags and VideoFrequency are set through base,
        /// so the hiding setters in this class do not recalculate, re-sort or write to the entity
        /// during loading.
        /// </summary>
        private void Initialize(
            List<RaceTransponder> raceTransponders,
            List<RaceLap> raceLaps,
            List<RaceSector> raceSectors,
            List<RaceSegment> raceSegments,
            List<RacePitStop> racePitStops,
            List<RaceSpeedTrap> raceSpeedTraps,
            List<RaceJokerLane> raceJokerLanes,
            List<RaceAdjustment> raceAdjustments)
        {
            // OrderNumber is the value Position falls back to before any final position exists.
            OrderNumber = _raceEntry.OrderNumber;
            
            // ManualNumber starts as the race car number.
            ManualNumber = _raceEntry.CarNumber;
            RaceClassLID = _raceClass.LID;
            EventRaceClassSettingsOrderNumber = _eventRaceClassSetting.OrderNumber;

            TransponderRentalColor = _raceEntry.TransponderRentalColor;
            TransponderRentalNumber = _raceEntry.TransponderRentalNumber;
            TransponderRentalTransponderNumber = _raceEntry.TransponderRentalTransponderNumber;
            GPSTransponderRentalColor = _raceEntry.GPSTransponderRentalColor;
            GPSTransponderRentalNumber = _raceEntry.GPSTransponderRentalNumber;
            GPSTransponderRentalTransponderNumber = _raceEntry.GPSTransponderRentalTransponderNumber;

            // The changed flag is read from the entity rather than recomputed, unlike the
            // VideoFrequency setter.
            IsVideoFrequencyChanged = _raceEntry.IsVideoFrequencyChanged;
            base.VideoFrequency = _raceEntry.VideoFrequency;

            base.IsDisqualified = _raceEntry.IsDisqualified;
            DisqualifiedReason = _raceEntry.DisqualifiedReason;

            base.IsDidNotStart = _raceEntry.IsDidNotStart;
            base.IsFalseStart = _raceEntry.IsFalseStart;
            base.IsDidNotFinish = _raceEntry.IsDidNotFinish;
            IsStaggeredStartForced = _raceEntry.IsStaggeredStartForced;
            StaggeredStartLapType = _raceEntry.StaggeredStartLapType;
            // The staggered start fields loaded here are what both staggered start commands read
            // and clear.
            StaggeredStartMicrosecondsUTC = _raceEntry.StaggeredStartMicrosecondsUTC;
            DragRaceStartMicrosecondsUTC = _raceEntry.DragRaceStartMicrosecondsUTC;

            base.IsDisqualified = _raceEntry.IsDisqualified;
            DisqualifiedReason = _raceEntry.DisqualifiedReason;

            base.IsDidNotStart = _raceEntry.IsDidNotStart;
            base.IsFalseStart = _raceEntry.IsFalseStart;
            base.IsDidNotFinish = _raceEntry.IsDidNotFinish;

            FinalPositionOverall = _raceEntry.FinalPositionOverall;
            FinalPositionInClass = _raceEntry.FinalPositionInClass;

            DialInTime = _raceEntry.DialInTime;
            ReactionTime = _raceEntry.ReactionTime;
            SixtyFootTime = _raceEntry.SixtyFootTime;
            MidElapsedTime = _raceEntry.MidElapsedTime;
            FinalElapsedTime = _raceEntry.FinalElapsedTime;

            HoleShotTime = _raceEntry.HoleShotTime;
            CompletedLaps = _raceEntry.CompletedLaps;
            CurrentSectorNumber = _raceEntry.CurrentSectorNumber;
            SectorTimeSinceLastLap = _raceEntry.SectorTimeSinceLastLap;
            CurrentSplitNumber = _raceEntry.CurrentSplitNumber;
            SplitTimeSinceLastLap = _raceEntry.SplitTimeSinceLastLap;
            CompletedTime = _raceEntry.CompletedTime;
            FastestLap = _raceEntry.FastestLap;
            SecondFastestLap = _raceEntry.SecondFastestLap;
            ThirdFastestLap = _raceEntry.ThirdFastestLap;
            AverageLap = _raceEntry.AverageLap;
            Top5Average = _raceEntry.Top5Average;
            Top10Average = _raceEntry.Top10Average;
            Top15Average = _raceEntry.Top15Average;
            Top2Consecutive = _raceEntry.Top2Consecutive;
            Top3Consecutive = _raceEntry.Top3Consecutive;
            StandardDeviation = _raceEntry.StandardDeviation;
            ConsistencyPercent = _raceEntry.ConsistencyPercent;
            JokerLanePassedCount = _raceEntry.JokerLanePassedCount;
            FastestSpeedTrapKPH = _raceEntry.FastestSpeedTrapKPH;
            FastestRaceLineKPH = _raceEntry.FastestRaceLineKPH;
            LastVoltage = _raceEntry.LastVoltage;
            LastTemperatureCelcius = _raceEntry.LastTemperatureCelcius;
            LapsAheadOfNext = _raceEntry.LapsAheadOfNext;
            TimeAheadOfNext = _raceEntry.TimeAheadofNext;

            // Saved transponders take precedence. Only when none are given (null or empty) are
            // transponders built from the rental numbers: a car transponder and a GPS one, each
            // with CarID 0. Example: with no saved rows, a rental transponder number set and the
            // GPS rental number null, the list gets a single car transponder.
            if ((raceTransponders != null) && (raceTransponders.Count > 0))
            {
                foreach (var raceTransponder in raceTransponders)
                {
                    var raceTransponderViewModel = new RaceTransponderViewModel()
                    {
                        Type = raceTransponder.Type,
                        TransponderNumber = raceTransponder.TransponderNumber,
                        CarID = raceTransponder.CarID,
                    };

                    RaceTransponderViewModels.Add(raceTransponderViewModel);
                }
            }
            else
            {
                if (TransponderRentalTransponderNumber != null)
                {
                    var raceTransponderViewModel = new RaceTransponderViewModel()
                    {
                        Type = TransponderType.CarTransponder,
                        TransponderNumber = (long)TransponderRentalTransponderNumber,
                        CarID = 0,
                    };

                    RaceTransponderViewModels.Add(raceTransponderViewModel);
                }

                if (GPSTransponderRentalTransponderNumber != null)
                {
                    var raceTransponderViewModel = new RaceTransponderViewModel()
                    {
                        Type = TransponderType.GPS,
                        TransponderNumber = (long)GPSTransponderRentalTransponderNumber,
                        CarID = 0,
                    };

                    RaceTransponderViewModels.Add(raceTransponderViewModel);
                }
            }


            foreach (var raceLap in raceLaps)
            {
                var raceLapViewModel = new EditorRaceLapViewModel(this)
                {
                    LapType = raceLap.LapType,
                    IsForced = raceLap.IsForced,
                    IsValid = raceLap.IsValid,
                    IsBreakout = raceLap.IsBreakout,
                    IsEdited = raceLap.IsEdited,
                    IsJokerLaneLap = raceLap.IsJokerLaneLap,
                    IsPitLaneLap = raceLap.IsPitLaneLap,
                    IsCautionLap = raceLap.IsCautionLap,
                    MicrosecondsUTC = raceLap.MicrosecondsUTC,
                    SignalStrength = raceLap.SignalStrength,
                    LapNumber = raceLap.LapNumber,
                    LapTimeSeconds = raceLap.LapTimeSeconds,
                    ElapsedTimeSeconds = raceLap.ElapsedTimeSeconds,
                    PaceLaps = raceLap.PaceLaps,
                    PaceTotalTimeSeconds = raceLap.PaceTotalTimeSeconds,
                    RaceLineKPH = raceLap.RaceLineKPH,
                    Position = raceLap.Position
                };

                // Laps are checked against the stored FastestLap, which was copied above, so this
                // must stay after the statistics assignments.
                raceLapViewModel.CheckForBadLapMarkFastestLap(FastestLap);

                RaceLapViewModels.Add(raceLapViewModel);
            }

            foreach (var raceSector in raceSectors)
            {
                var raceSectorViewModel = new EditorRaceSectorViewModel(this)
                {
                    IsEdited = raceSector.IsEdited,
                    IsValid = raceSector.IsValid,
                    MicrosecondsUTC = raceSector.MicrosecondsUTC,
                    SectorNumber = raceSector.SectorNumber,
                    SectorTimeSeconds = raceSector.SectorTimeSeconds,
                    LapNumberStart = raceSector.LapNumberStart,
                    LapNumberFinish = raceSector.LapNumberFinish,
                };

                RaceSectorViewModels.Add(raceSectorViewModel);
            }

            foreach (var raceSegment in raceSegments)
            {
                var raceSegmentViewModel = new EditorRaceSegmentViewModel(this)
                {
                    IsEdited = raceSegment.IsEdited,
                    IsValid = raceSegment.IsValid,
                    MicrosecondsUTC = raceSegment.MicrosecondsUTC,
                    SegmentNumber = raceSegment.SegmentNumber,
                    SegmentTimeSeconds = raceSegment.SegmentTimeSeconds,
                    LapNumberStart = raceSegment.LapNumberStart,
                    LapNumberFinish = raceSegment.LapNumberFinish,
                };

                RaceSegmentViewModels.Add(raceSegmentViewModel);
            }

            // Pit stops, speed traps and joker lanes are loaded as plain view models, matching how
            // AddPassingRecordViewModel adds new ones.
            foreach (var racePitStop in racePitStops)
            {
                var racePitStopViewModel = new RacePitStopViewModel()
                {
                    IsEdited = racePitStop.IsEdited,
                    IsValid = racePitStop.IsValid,
                    MicrosecondsUTC = racePitStop.MicrosecondsUTC,
                    PitStopNumber = racePitStop.PitStopNumber,
                    PitStopTimeSeconds = racePitStop.PitStopTimeSeconds,
                    LapNumberStart = racePitStop.LapNumberStart,
                    LapNumberFinish = racePitStop.LapNumberFinish,
                };

                RacePitStopViewModels.Add(racePitStopViewModel);
            }

            foreach (var raceSpeedTrap in raceSpeedTraps)
            {
                var raceSpeedTrapViewModel = new RaceSpeedTrapViewModel() 
                {
                    IsEdited = raceSpeedTrap.IsEdited,
                    IsValid = raceSpeedTrap.IsValid,
                    MicrosecondsUTC = raceSpeedTrap.MicrosecondsUTC,
                    SpeedTrapNumber = raceSpeedTrap.SpeedTrapNumber,
                    SpeedTrapKPH = raceSpeedTrap.SpeedTrapKPH,
                    LapNumberStart = raceSpeedTrap.LapNumberStart,
                    LapNumberFinish = raceSpeedTrap.LapNumberFinish,
                };

                RaceSpeedTrapViewModels.Add(raceSpeedTrapViewModel);
            }

            foreach (var raceJokerLane in raceJokerLanes)
            {
                var raceJokerLaneViewModel = new RaceJokerLaneViewModel()
                {
                    IsEdited = raceJokerLane.IsEdited,
                    IsValid = raceJokerLane.IsValid,
                    MicrosecondsUTC = raceJokerLane.MicrosecondsUTC,
                    JokerLaneNumber = raceJokerLane.JokerLaneNumber,
                    LapNumber = raceJokerLane.LapNumber
                };

                RaceJokerLaneViewModels.Add(raceJokerLaneViewModel);
            }

            foreach (var raceAdjustment in raceAdjustments)
            {
                // Stored adjustments keep their original DateTimeUTC.
                var raceAdjustmentViewModel = new EditorRaceAdjustmentViewModel(this)
                {
                    AdjustmentType = raceAdjustment.AdjustmentType,
                    AdjustmentFieldType = raceAdjustment.AdjustmentFieldType,
                    LongNumber = raceAdjustment.LongNumber,
                    DecimalNumber = raceAdjustment.DecimalNumber,
                    Notes = raceAdjustment.Notes,
                    DateTimeUTC = raceAdjustment.DateTimeUTC
                };

                RaceAdjustmentViewModels.Add(raceAdjustmentViewModel);
            }


            // Seeds the edit value with the stored staggered start. ChangeStaggeredStart returns
            // early while the two are equal, so no move happens until the user edits the value.
            StaggeredStartMicrosecondsUTCChange = _raceEntry.StaggeredStartMicrosecondsUTC;
        }

        #endregion

        #region Commands

        public ICommand DeleteStaggeredStartCommand
        {
            get
            {
                // Created on first read and then reused, so the handler is attached only once.
                if (_deleteStaggeredStartCommand == null)
                {
                    _deleteStaggeredStartCommand = new CommandStub();
                    _deleteStaggeredStartCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteStaggeredStartCommand_OnExecuting);
                }
                return _deleteStaggeredStartCommand;
            }
        }
        private void deleteStaggeredStartCommand_OnExecuting(object parameter)
        {
            // The command parameter is ignored.
            InvalidateStaggeredStart();
        }

        public ICommand SaveStaggeredStartChangeCommand
        {
            get
            {
                if (_saveStaggeredStartChangeCommand == null)
                {
                    _saveStaggeredStartChangeCommand = new CommandStub();
                    _saveStaggeredStartChangeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(saveStaggeredStartChangeCommand_OnExecuting);
                }
                return _saveStaggeredStartChangeCommand;
            }
        }

        private void saveStaggeredStartChangeCommand_OnExecuting(object parameter)
        {
            // The command parameter is ignored; all input comes from
            // StaggeredStartMicrosecondsUTCChange.
            ChangeStaggeredStart();
        }

        /// <summary>
        /// Set-only explicit implementation for callers using the interface. It sets only the
        /// changed flag and leaves the entity untouched until Save copies it under isRecalculated.
        /// </summary>
        bool IEventFPVFrequencyChangable.IsVideoFrequencyChanged 
        { 
            set => IsVideoFrequencyChanged = value;
        }

        #endregion
    }
}
