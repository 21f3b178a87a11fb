/*
 * Keeps one driver's live race entry in step with the race: it shows or hides the top-qualifier
 * pace icon, marks the driver finished or not finished, lists free car numbers, and moves or
 * cancels a staggered start. It also saves the entry and its adjustments and builds the entry's
 * lazily created commands. Most of the work reads or changes shared state on _raceViewModel,
 * _raceEntry and ScoringEngineGlobal. The two staggered-start methods first write buffered decoder
 * records to the database, then look up the matching passing record. Both end by setting
 * IsRecalculateRaceTriggered on the race view model, so the race is recalculated rather than the
 * laps being fixed here.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
    {
        /// <summary>
        /// Sets IsTopQualifyingRunIconVisible to true only when this entry's current sort value
        /// beats the race view model's top-qualifier benchmark. Practice and last-chance-qualifier
        /// rounds pick the metric from the race's SortingType. Qualifying, finals and consolation
        /// rounds pick it from the selected event's MainSeedingType. Every path assigns the flag,
        /// so a stale true never survives a call.
        /// </summary>
        private void ShowIfDriverIsOnTQPace()
        {
            // Any exception while reading race or event state is caught below and just hides the
            // icon, so a refresh never fails here.
            try
            {
                // When the race has the top-qualifier display turned off, there is nothing to
                // compare against.
                if (!_raceViewModel.IsTopQualifierVisible)
                {
                    IsTopQualifyingRunIconVisible = false;
                    return;
                }

                // Empty display text is treated as no benchmark being set.
                if (string.IsNullOrEmpty(_raceViewModel.TopQualifierDisplay))
                {
                    IsTopQualifyingRunIconVisible = false;
                    return;
                }

                // The round type is needed to choose the metric, so without a current round the
                // icon stays hidden.
                if (_raceViewModel.CurrentRound is null)
                {
                    IsTopQualifyingRunIconVisible = false;
                    return;
                }

                if (_raceViewModel.CurrentRound is null)
                {
                    IsTopQualifyingRunIconVisible = false;
                    return;
                }

                // In practice and LCQ rounds the race's own sorting type decides which of this
                // entry's sort values is compared.
                if (_raceViewModel.CurrentRound.Type == RoundType.Practice ||
                    _raceViewModel.CurrentRound.Type == RoundType.LastChanceQualifier)
                {
                    switch (_raceViewModel.SortingType)
                    {
                        // Pace-style sorts rank by lap count first and total time second. Example
                        // with a benchmark of 12 laps in 301.5 s: 13 laps shows the icon; 12 laps
                        // in 300.9 s shows it; 12 laps in 302.0 s hides it; 11 laps hides it
                        // whatever the time.
                        case SortingType.PaceLapCount:
                        case SortingType.Position:
                        case SortingType.PositionRefTime:
                            {
                                // Both benchmark parts are required because a pace is a lap count
                                // paired with a total time.
                                if (_raceViewModel.TopQualifierLong == null || _raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                // Any lap count above the benchmark wins without looking at time;
                                // an equal count falls through to the strict time comparison on
                                // the next branch.
                                if (SortPaceLaps > _raceViewModel.TopQualifierLong)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else if (SortPaceLaps == _raceViewModel.TopQualifierLong && SortPaceTotalTimeSeconds < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Time-based metrics count lower as better, and the comparison is strict,
                        // so equal to the benchmark hides the icon. Example: a benchmark of 10.25
                        // and SortTop2Consecutive of 10.20 shows it; 10.25 hides it.
                        case SortingType.Consecutive2:
                            {
                                if (_raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortTop2Consecutive < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Same strict lower-is-better rule, using this entry's
                        // top-three-consecutive value.
                        case SortingType.Consecutive:
                            {
                                if (_raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortTop3Consecutive < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Same rule, using this entry's top-five-average value.
                        case SortingType.Average:
                            {
                                if (_raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortTop5Average < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Same rule, using the single fastest lap.
                        case SortingType.FastestLap:
                            {
                                if (_raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortFastestLap < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Same rule, using the second fastest lap.
                        case SortingType.SecondFastestLap:
                            {
                                if (_raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortSecondFastestLap < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Sorting types not listed have no benchmark comparison, so the icon is
                        // hidden.
                        default:
                            {
                                IsTopQualifyingRunIconVisible = false;
                                return;
                            }
                    }
                }
                else if (_raceViewModel.CurrentRound.Type == RoundType.Qualifying ||
                         _raceViewModel.CurrentRound.Type == RoundType.Finals ||
                         _raceViewModel.CurrentRound.Type == RoundType.Consolation)
                {
                    // For these rounds the metric follows the event-wide main seeding type on
                    // ScoringEngineGlobal.SelectedEvent, not the race's SortingType.
                    switch (ScoringEngineGlobal.SelectedEvent.MainSeedingType)
                    {
                        // Uses the same laps-then-time pace rule as the pace sorts in the practice
                        // branch.
                        case MainSeedingType.FinalRoundOnlySplitBumpUpIn:
                            {
                                if (_raceViewModel.TopQualifierLong == null || _raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortPaceLaps > _raceViewModel.TopQualifierLong)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else if (SortPaceLaps == _raceViewModel.TopQualifierLong && SortPaceTotalTimeSeconds < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Strict lower-is-better check against the top-two-consecutive value.
                        case MainSeedingType.Top2ConsecutiveLappersOnly:
                            {
                                if (_raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortTop2Consecutive < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Strict lower-is-better check against the top-three-consecutive value.
                        case MainSeedingType.Top3ConsecutiveLappersOnly:
                            {
                                if (_raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortTop3Consecutive < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Strict lower-is-better check against the top-five-average value.
                        case MainSeedingType.Top5LapAveragesOnly:
                            {
                                if (_raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortTop5Average < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Strict lower-is-better check against the fastest lap.
                        case MainSeedingType.FastestLapsOnly:
                            {
                                if (_raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortFastestLap < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Strict lower-is-better check against the second fastest lap.
                        case MainSeedingType.SecondFastestLapOnly:
                            {
                                if (_raceViewModel.TopQualifierDecimal == null) //there is no pace, hide icon
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }

                                if (SortSecondFastestLap < _raceViewModel.TopQualifierDecimal)
                                {
                                    IsTopQualifyingRunIconVisible = true;
                                    return;
                                }
                                else
                                {
                                    IsTopQualifyingRunIconVisible = false;
                                    return;
                                }
                            }

                        // Other seeding types hide the icon. Any round type not covered by either
                        // branch changes nothing, so the flag keeps its previous value.
                        default:
                            {
                                IsTopQualifyingRunIconVisible = false;
                                return;
                            }
                    }
                }
            }
            catch
            {
                // Any failure in the lookups above leaves the icon hidden.
                IsTopQualifyingRunIconVisible = false;
            }
        }

        /// <summary>
        /// Marks the entry complete only once; repeat calls do nothing. It freezes the staggered
        /// clock at CompletedTime seconds (for example, 305.25 becomes 5 min 5.25 s). It then
        /// raises change events for ClockUp and ClockDown so bound clocks redraw, zeroes the hit
        /// timer, and recolours the row.
        /// </summary>
        private void DriverFinish()
        {
            if (!IsComplete)
            {
                IsComplete = true;
                _staggeredRaceTimeElapsed = TimeSpan.FromSeconds((double)CompletedTime);
                NotifyPropertyChanged("ClockUp");
                NotifyPropertyChanged("ClockDown");
                _hitTimerSecondsRemaining = TimeSpan.Zero;

                UpdateBackgroundColor();
            }
        }

        /// <summary>
        /// Undoes only the complete flag and the row colour; the frozen clock value and the zeroed
        /// hit timer set by DriverFinish are left as they are.
        /// </summary>
        private void DriverUnFinish()
        {
            if (IsComplete)
            {
                IsComplete = false;
                UpdateBackgroundColor();
            }
        }

        /// <summary>
        /// Builds the car numbers 1 through 20 that no live entry in this race currently uses. Each
        /// one is wrapped with a reference to this entry. Example: if entries hold 1, 2 and 5, the
        /// list starts 3, 4, 6 and ends at 20.
        /// </summary>
        private List<RaceAvailableCarNumberViewModel> GetAvailableRaceCarNumbers()
        {
            List<RaceAvailableCarNumberViewModel> result = new List<RaceAvailableCarNumberViewModel>();

            for (long i = 1; i <= 20; i++)
            {
                // Checks all live entries on each pass, this one included, so this entry's own
                // number is never offered.
                if (!_raceViewModel.RaceEntryLiveViewModels.Where(x => x.CarNumber == i).Any())
                {
                    RaceAvailableCarNumberViewModel raceAvailableCarNumber = new RaceAvailableCarNumberViewModel(i, this);
                    result.Add(raceAvailableCarNumber);
                }
            }

            return result;
        }

        /// <summary>
        /// Cancels this entry's recorded staggered start. It only acts once the race has a start
        /// time, is neither in bump-up selection nor finished, has its laps loaded, and has a
        /// staggered start time set. The start passing is kept as an edited, invalid lap, the
        /// staggered-start state is cleared, and a race recalculation is requested.
        /// </summary>
        private void InvalidateStaggeredStart()
        {
            if (_raceViewModel.StartMicrosecondsUTC == null)
            {
                return;
            }

            if (_raceViewModel.RaceState == RaceState.BumpUpSelection)
            {
                return;
            }

            if (_raceViewModel.RaceState == RaceState.RaceFinished)
            {
                return;
            }

            if (RaceLapViewModels == null)
            {
                return;
            }

            if (StaggeredStartMicrosecondsUTC == null)
            {
                return;
            }

            // Buffered decoder passings are written first so the lookup below can find the passing
            // stored at the staggered start time.
            DecoderHelper.SaveRecordsToDatabase();

            // When several stored passings share the exact microsecond, the last one supplies the
            // lap type. When none match, the method returns before touching any state.
            PassingRecord? passingRecord = ScoringEngineGlobal.DataManager.GetPassingRecordsMatchingMicrosecondsUTC(StaggeredStartMicrosecondsUTC.Value).LastOrDefault();

            if (passingRecord ==null)
            {
                return;
            }

            // The new lap keeps the start timestamp and lap type but is marked invalid and edited,
            // with every count, time and pace field at zero and no speed or position.
            RaceLapLiveViewModel raceLapLiveViewModel = new RaceLapLiveViewModel(this)
            {
                LapType = passingRecord.Type,
                MicrosecondsUTC = StaggeredStartMicrosecondsUTC.Value,
                IsForced = false,
                IsValid = false,
                IsBreakout = false,
                IsEdited = true,
                IsJokerLaneLap = false,
                IsPitLaneLap = false,
                IsCautionLap = false,
                SignalStrength = 0,
                LapNumber = 0,
                LapTimeSeconds = 0,
                ElapsedTimeSeconds = 0,
                PaceLaps = 0,
                PaceTotalTimeSeconds = 0,
                RaceLineKPH = null,
                Position = null
            };

            RaceLapViewModels.Add(raceLapLiveViewModel);

            // Returns the entry to its pre-start state, so the next valid passing can begin a new
            // staggered start.
            _isDriverStaggeredStartBegin = false;
            IsRacingStarted = false;
            IsStaggeredStartForced = false;
            StaggeredStartLapType = null;
            StaggeredStartMicrosecondsUTC = null;

            // The laps and lap-time bindings are refreshed, because the lap collection just
            // changed.
            NotifyPropertyChanged("Laps");
            NotifyPropertyChanged("LapTime");
            StaggeredStartMicrosecondsUTC = null;
            // Clearing the staggered start changes whether the queue checkbox should show, so its
            // binding is refreshed.
            NotifyPropertyChanged("IsQueueStaggeredStartCheckboxVisible");

            Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + "Recalculate Race Triggered (in RaceEntry): InvalidateStaggeredStart" + Environment.NewLine, "WorkerLog.txt");

            // Recalculation is requested through a flag on the race view model rather than run
            // inline here.
            _raceViewModel.IsRecalculateRaceTriggered = true;
        }

        /// <summary>
        /// Moves this entry's staggered start from StaggeredStartMicrosecondsUTC to
        /// StaggeredStartMicrosecondsUTCChange. It has the same guards as InvalidateStaggeredStart,
        /// plus three more: a change value must be set, it must differ from the current start, and
        /// it may not fall before the race start. The old start passing is kept as an invalid
        /// edited lap. The lap at the new time becomes the start, and a recalculation is requested.
        /// </summary>
        private void ChangeStaggeredStart()
        {
            if (_raceViewModel.StartMicrosecondsUTC == null)
            {
                return;
            }

            if (_raceViewModel.RaceState == RaceState.BumpUpSelection)
            {
                return;
            }

            if (_raceViewModel.RaceState == RaceState.RaceFinished)
            {
                return;
            }

            if (RaceLapViewModels == null)
            {
                return;
            }

            if (StaggeredStartMicrosecondsUTCChange == null)
            {
                return;
            }

            if (StaggeredStartMicrosecondsUTC == null)
            {
                return;
            }

            // Choosing the same timestamp is a no-op, so no duplicate edited lap is added.
            if (StaggeredStartMicrosecondsUTCChange == StaggeredStartMicrosecondsUTC)
            {
                return;
            }

            // The times are compared in microseconds. Example: a race start of 1,000,000 with a
            // change of 999,999 shows the error and leaves everything unchanged; a change equal to
            // the race start is allowed.
            if (StaggeredStartMicrosecondsUTCChange < _raceViewModel.StartMicrosecondsUTC)
            {
                ScoringEngineGlobal.ShowErrorMessage("Staggred Start Change Error", "The staggered start time can not be before the start of the race");
                return;
            }

            // Stored passings must be current before the old start passing is looked up by its
            // exact timestamp.
            DecoderHelper.SaveRecordsToDatabase();

            PassingRecord? passingRecord = ScoringEngineGlobal.DataManager.GetPassingRecordsMatchingMicrosecondsUTC(StaggeredStartMicrosecondsUTC.Value).LastOrDefault();

            if (passingRecord == null)
            {
                return;
            }

            // As in InvalidateStaggeredStart, the old start passing is kept as an edited, invalid,
            // zeroed lap carrying its original lap type.
            RaceLapLiveViewModel raceLapLiveViewModel = new RaceLapLiveViewModel(this)
            {
                LapType = passingRecord.Type,
                MicrosecondsUTC = StaggeredStartMicrosecondsUTC.Value,
                IsForced = false,
                IsValid = false,
                IsBreakout = false,
                IsEdited = true,
                IsJokerLaneLap = false,
                IsPitLaneLap =false,
                IsCautionLap = false,
                SignalStrength = 0,
                LapNumber = 0,
                LapTimeSeconds = 0,
                ElapsedTimeSeconds = 0,
                PaceLaps = 0,
                PaceTotalTimeSeconds = 0,
                RaceLineKPH = null,
                Position = null
            };

            RaceLapViewModels.Add(raceLapLiveViewModel);

            // Looks for an existing lap whose timestamp matches the new start to the microsecond;
            // near matches are not found.
            RaceLapViewModel? raceLapViewModel = RaceLapViewModels.Where(x => x.MicrosecondsUTC == StaggeredStartMicrosecondsUTCChange.Value).FirstOrDefault();

            if (raceLapViewModel != null)
            {
                // An existing passing at the new time is made valid so it can serve as the start.
                raceLapViewModel.IsValid = true;
            }
            else
            {
                // With no passing at that instant, a manual lap is created under this entry's
                // ManualNumber at the chosen time.
                _raceViewModel.AddManualLap(ManualNumber, StaggeredStartMicrosecondsUTCChange.Value);
            }

            // Clears the staggered-start state the same way InvalidateStaggeredStart does.
            _isDriverStaggeredStartBegin = false;
            IsRacingStarted = false;
            IsStaggeredStartForced = false;
            StaggeredStartLapType = null;
            StaggeredStartMicrosecondsUTC = null;

            NotifyPropertyChanged("Laps");
            NotifyPropertyChanged("LapTime");
            // The pending change value is cleared so the next edit starts empty.
            StaggeredStartMicrosecondsUTCChange = null;

            Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + "Recalculate Race Triggered (in RaceEntry): ChangeStaggeredStart" + Environment.NewLine, "WorkerLog.txt");

            // As with cancelling, the new start takes effect through the race recalculation this
            // flag requests.
            _raceViewModel.IsRecalculateRaceTriggered = true;
        }

        /// <summary>
        /// Inserts one database row per adjustment in RaceAdjustmentViewModels, keyed by this
        /// entry's LID. An optional context lets a caller run the inserts inside its own
        /// transaction. Rows already stored for the entry are not touched here.
        /// </summary>
        private void SaveRaceAdjustments(ScoringEngineDbContext transactionDbContext = null)
        {
            foreach (RaceAdjustmentViewModel raceAdjustmentViewModel in RaceAdjustmentViewModels)
            {
                ScoringEngineGlobal.DataManager.CreateRaceAdjustment(_raceEntry.LID
                                                                , raceAdjustmentViewModel.AdjustmentType
                                                                , raceAdjustmentViewModel.AdjustmentFieldType
                                                                , raceAdjustmentViewModel.LongNumber
                                                                , raceAdjustmentViewModel.DecimalNumber
                                                                , raceAdjustmentViewModel.Notes
                                                                , raceAdjustmentViewModel.DateTimeUTC
                                                                , transactionDbContext);
            }
        }

        /// <summary>
        /// Loads every stored adjustment for this entry and removes them in one bulk call. Unlike
        /// the save path, it takes no transaction context.
        /// </summary>
        private void DeleteRaceAdjustments()
        {
            List<RaceAdjustment> raceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLID(_raceEntry.LID);
            ScoringEngineGlobal.DataManager.BulkDeleteRaceAdjustments(raceAdjustments);
        }

        /// <summary>
        /// Public way in for callers that persist the entry, optionally within their own database
        /// context.
        /// </summary>
        public void UpdateRaceEntryInDatabase(ScoringEngineDbContext transactionDbContext = null)
        {
            Update(transactionDbContext);
        }
        /// <summary>
        /// Copies the editable fields from the view model onto the tracked _raceEntry model, then
        /// writes it through the data manager. Values read with base. come from the base view
        /// model's members, so any override in this class is skipped for them.
        /// </summary>
        protected void Update(ScoringEngineDbContext transactionDbContext = null)
        {
            _raceEntry.OrderNumber = OrderNumber;
            _raceEntry.TransponderRentalColor = TransponderRentalColor;
            _raceEntry.TransponderRentalNumber = TransponderRentalNumber;
            _raceEntry.TransponderRentalTransponderNumber = TransponderRentalTransponderNumber;
            _raceEntry.IsVideoFrequencyChanged = IsVideoFrequencyChanged;
            _raceEntry.VideoFrequency = base.VideoFrequency;
            _raceEntry.IsDisqualified = base.IsDisqualified;
            _raceEntry.DisqualifiedReason = DisqualifiedReason;
            _raceEntry.IsDidNotStart = base.IsDidNotStart;
            _raceEntry.IsFalseStart = IsFalseStart;
            _raceEntry.IsDidNotFinish = base.IsDidNotFinish;

            // The optional context is passed straight through, so a null argument leaves the
            // choice of context to the data manager.
            ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry, transactionDbContext);
        }
        /// <summary>
        /// Created on first access and cached, so bindings always receive the same instance with
        /// one handler attached.
        /// </summary>
        public ICommand ManualPassingClickCommand
        {
            get
            {
                if (_manualPassingClickCommand == null)
                {
                    _manualPassingClickCommand = new CommandStub();
                    _manualPassingClickCommand.OnExecuting += new CommandStub.ExecutingEventHandler(manualPassingClickCommand_OnExecuting);
                }
                return _manualPassingClickCommand;
            }
        }

        /// <summary>
        /// Records a manual lap for this entry; the command parameter is ignored.
        /// </summary>
        void manualPassingClickCommand_OnExecuting(object parameter)
        {
            AddManualLap();
        }
        /// <summary>
        /// Lazily created command that opens this driver's transponder settings.
        /// </summary>
        public ICommand EditTranspondersCommand
        {
            get
            {
                if (_editTranspondersCommand == null)
                {
                    _editTranspondersCommand = new CommandStub();
                    _editTranspondersCommand.OnExecuting += new CommandStub.ExecutingEventHandler(editTranspondersCommand_OnExecuting);
                }
                return _editTranspondersCommand;
            }
        }
        void editTranspondersCommand_OnExecuting(object parameter)
        {
            // Navigation targets the Drivers view, opened on the transponders page of this
            // driver's class settings for the current race class.
            DriverViewNavigationOptions driverViewNavigationOptions = new DriverViewNavigationOptions
            {
                DriverLID = Driver.LID,
                Type = DriverViewNavigationOptionType.Classes,
                RaceClassLID = RaceClassLID,
                ClassesType = DriverViewNavigationClassesOptionType.Transponders
            };

            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Drivers, driverViewNavigationOptions);
        }
        /// <summary>
        /// Lazily created command that opens this driver's car information.
        /// </summary>
        public ICommand EditNumberColorsManufacturerCommand
        {
            get
            {
                if (_editNumberColorsManufacturerCommand == null)
                {
                    _editNumberColorsManufacturerCommand = new CommandStub();
                    _editNumberColorsManufacturerCommand.OnExecuting += new CommandStub.ExecutingEventHandler(editNumberColorsManufacturerCommand_OnExecuting);
                }
                return _editNumberColorsManufacturerCommand;
            }
        }

        void editNumberColorsManufacturerCommand_OnExecuting(object parameter)
        {

            // Same navigation target as the transponder command, but opened on the car-information
            // page.
            DriverViewNavigationOptions driverViewNavigationOptions = new DriverViewNavigationOptions
            {
                DriverLID = Driver.LID,
                Type = DriverViewNavigationOptionType.Classes,
                RaceClassLID = RaceClassLID,
                ClassesType = DriverViewNavigationClassesOptionType.CarInformation
            };

            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Drivers, driverViewNavigationOptions);
        }
        /// <summary>
        /// Lazily created command that removes this entry from the race after the user confirms.
        /// </summary>
        public ICommand RemoveFromRaceCommand
        {
            get
            {
                if (_removeFromRaceCommand == null)
                {
                    _removeFromRaceCommand = new CommandStub();
                    _removeFromRaceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(removeFromRaceCommand_OnExecuting);
                }
                return _removeFromRaceCommand;
            }
        }
        /// <summary>
        /// A finished race takes the heavier path, which re-sorts the results and recalculates
        /// points, round and event completion. A race that is not finished just drops the entry
        /// from the live list.
        /// </summary>
        void removeFromRaceCommand_OnExecuting(object parameter)
        {
            if (_raceViewModel.RaceState == RaceState.RaceFinished)
            {
                // This default text stays when no class setting exists or the sorting type is not
                // one of those matched below.
                string? sortMessage = "The results will be re-sorted.";

                // Practice rounds word the message from the class's practice sorting type.
                if (_raceViewModel.CurrentRound.Type == RoundType.Practice)
                {
                    EventRaceClassSetting? eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, _raceViewModel.RaceClassLID);

                    if (eventRaceClassSetting != null)
                    {
                        // Sorting types not listed keep the default message.
                        switch (eventRaceClassSetting.PracticeSortingType)
                        {
                            case SortingType.Position:
                                {
                                    sortMessage = "The practice race will be re-sorted by results.  ";

                                    break;
                                }

                            case SortingType.Consecutive2:
                                {
                                    sortMessage = "The practice race will be re-sorted by top 2 consecutive results.  ";

                                    break;
                                }

                            case SortingType.Consecutive:
                                {
                                    sortMessage = "The practice race will be re-sorted by top 3 consecutive results.  ";

                                    break;
                                }

                            case SortingType.Average:
                                {
                                    sortMessage = "The practice race will be re-sorted by top 5 average results.  ";

                                    break;
                                }

                            case SortingType.FastestLap:
                                {
                                    sortMessage = "The practice race will be re-sorted by the fastest lap.  ";

                                    break;
                                }
                        }
                    }
                }
                else if (_raceViewModel.CurrentRound.Type == RoundType.LastChanceQualifier)
                {
                    // Last-chance-qualifier rounds word the message from the class's seeding
                    // sorting type instead.
                    EventRaceClassSetting? eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, _raceViewModel.RaceClassLID);

                    if (eventRaceClassSetting != null)
                    {
                        switch (eventRaceClassSetting.SeedingSortingType)
                        {
                            case SortingType.Position:
                                {
                                    sortMessage = "The seeding race will be re-sorted by results.  ";

                                    break;
                                }

                            case SortingType.Consecutive2:
                                {
                                    sortMessage = "The seeding race will be re-sorted by top 2 consecutive results.  ";

                                    break;
                                }

                            case SortingType.Consecutive:
                                {
                                    sortMessage = "The seeding race will be re-sorted by top 3 consecutive results.  ";

                                    break;
                                }

                            case SortingType.Average:
                                {
                                    sortMessage = "The seeding race will be re-sorted by top 5 average results.  ";

                                    break;
                                }

                            case SortingType.FastestLap:
                                {
                                    sortMessage = "The seeding race will be re-sorted by the fastest lap.  ";

                                    break;
                                }
                        }
                    }
                }

                // The chosen sorting message is placed inside the confirmation text; declining
                // leaves the race untouched.
                if (ScoringEngineGlobal.ShowYesNoWarningMessage("Remove Driver From Race", $"Are you sure you want to remove {DisplayHelper.DriverNameDisplay(_driver)} from this race?  {sortMessage}Event results will also be recalculated."))
                {
                    // The follow-up steps run in this order: delete the entry, renumber the order
                    // numbers, recompute entry and lap positions, update points, and recheck round
                    // and event completion. The race then reloads so the view shows the updated
                    // stored state.
                    RaceHelper.DeleteRaceEntryFromRace(_raceEntry.LID);
                    RaceHelper.UpdateRaceEntryOrderNumbers(_raceViewModel.CurrentRaceSelectionRaceViewModel.RaceLID);
                    RaceHelper.UpdateRaceEntryPositions(ScoringEngineGlobal.SelectedEvent.LID, RaceLID);
                    RaceHelper.UpdateRaceLapPositions(RaceLID);
                    PointsHelper.UpdateRace(RaceLID);
                    RoundHelper.UpdateRoundCheckIsComplete(_raceViewModel.CurrentRound.LID);
                    ScoringEngineGlobal.SelectedEvent.IsComplete = EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);
                    _raceViewModel.ReloadRace();
                }
            }
            else
            {
                // A race that is not finished only asks for confirmation, with no warning about
                // re-sorting.
                if (ScoringEngineGlobal.ShowYesNoWarningMessage("Remove Driver From Race", $"Are you sure you want to remove {DisplayHelper.DriverNameDisplay(_driver)} from this race?"))
                {
                    RaceHelper.DeleteRaceEntryFromRace(_raceEntry.LID);
                    RaceHelper.UpdateRaceEntryOrderNumbers(_raceViewModel.CurrentRaceSelectionRaceViewModel.RaceLID);
                    // The entry is removed from the live collection in memory as well as from the
                    // database, and the collection binding is refreshed.
                    _raceViewModel.RemoveFromRace(this);
                    _raceViewModel.NotifyPropertyChangedRaceEntryLiveViewModels();

                    // A race that is not running reloads fully from the database; a running race
                    // re-sorts and refreshes its live entries instead of reloading.
                    if (!_raceViewModel.IsRaceRunning)
                    {
                        _raceViewModel.ReloadRace();
                    }
                    else
                    {
                        _raceViewModel.SortAndAssignAndRefreshRaceEntryLiveViewModels();
                    }
                }
            }
        }
        /// <summary>
        /// Lazily created command, built and cached on first access like the others.
        /// </summary>
        public ICommand DeleteTransponderCommand
        {
            get
            {
                if (_deleteTransponderCommand == null)
                {
                    _deleteTransponderCommand = new CommandStub();
                    _deleteTransponderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteTransponderCommand_OnExecuting);
                }
                return _deleteTransponderCommand;
            }
        }
    }
}
