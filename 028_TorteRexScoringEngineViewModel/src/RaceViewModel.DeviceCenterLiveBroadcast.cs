/*
 * Pushes live race data from the race view model to device-center consumers. Estimated-position
 * lists are chosen by round type and event type, and that choice is used both for counts and for
 * sorted lists. Race state, entries, estimated positions and time sync are broadcast through
 * ServiceHelper, most of them inside Task.Run so the caller doesn't wait. The MultiLoop timing
 * module is fed heartbeat values, completed-lap results and sector or segment results; those
 * methods skip practice sessions, child instances and a missing module, and they log exceptions
 * instead of rethrowing. Methods that broadcast or queue section results return at once while
 * _isRecalculatingRace is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Counts the visible entries in the estimated-position list that applies. Qualification
        /// rounds always use the EQP list and main rounds use the EFP list. Heat rounds pick by
        /// event type: reset stacking and MGP use EQP, and FFR uses EFP. It returns 0 when the
        /// flyout is off, the chosen list is null, or the round/event pair matches no case.
        /// </summary>
        public long GetNumberOfDriversInEstimatedPositionList()
        {
            if (!IsEstimatedPositionFlyoutEnabled)
                return 0;

            switch (ScoringEngineGlobal.SelectedRound.Type)
            {
                case RoundType.Qualification:
                case RoundType.Qual1:
                    // The null-conditional makes a null list count as 0; with 5 entries of which 3
                    // are visible the result is 3.
                    return _eventEQPViewModels?.Where(x => x.IsVisible).ToList().Count ?? 0;
                case RoundType.Heat:
                    switch (ScoringEngineGlobal.SelectedEvent.Type)
                    {
                        case EventType.EventResestStacking:
                            return _eventEQPViewModels?.Where(x => x.IsVisible).ToList().Count ?? 0;
                        case EventType.MainStackingProgressionFFR:
                            return _eventEFPViewModels?.Where(x => x.IsVisible).ToList().Count ?? 0;
                        case EventType.MainStackingProgressionMGP:
                            return _eventEQPViewModels?.Where(x => x.IsVisible).ToList().Count ?? 0;
                        default:
                            break;
                    }
                    // Any other heat event type drops to the final return 0.
                    break;
                case RoundType.Main:
                    return _eventEFPViewModels?.Where(x => x.IsVisible).ToList().Count ?? 0;
                default:
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Returns every entry of the applicable list, hidden or not, as a new list ordered by
        /// StackingPosition. Unlike the count method, qualification rounds here also branch on
        /// event type. A qualification round with an FFR event therefore reads the EFP list here,
        /// while the count reads EQP.
        /// </summary>
        public List<EventEstimatedPositionViewModel> GetEventEstimatedPositionViewModels()
        {

            // This empty list is what every early exit returns, so callers get an empty list,
            // never null.
            var eventEstimatedPositions = new List<EventEstimatedPositionViewModel>();

            if (!IsEstimatedPositionFlyoutEnabled)
                return eventEstimatedPositions;

            if (ScoringEngineGlobal.IsPracticeRunning)
                return eventEstimatedPositions;

            if (ScoringEngineGlobal.SelectedEvent == null)
                return eventEstimatedPositions;

            if (ScoringEngineGlobal.SelectedRound == null)
                return eventEstimatedPositions;

            switch (ScoringEngineGlobal.SelectedRound.Type)
            {
                case RoundType.Qualification:
                case RoundType.Heat:
                case RoundType.Qual1:
                    switch (ScoringEngineGlobal.SelectedEvent.Type)
                    {
                        case EventType.EventResestStacking:
                            if (_eventEQPViewModels == null)
                                return eventEstimatedPositions;

                            // OrderBy builds a new list and leaves the field's own order
                            // untouched; it is a stable sort, so entries with equal
                            // StackingPosition keep their stored order.
                            return _eventEQPViewModels.OrderBy(x => x.StackingPosition).ToList();
                        case EventType.MainStackingProgressionFFR:
                            if (_eventEFPViewModels == null)
                                return eventEstimatedPositions;

                            return _eventEFPViewModels.OrderBy(x => x.StackingPosition).ToList();
                        case EventType.MainStackingProgressionMGP:
                            if (_eventEQPViewModels == null)
                                return eventEstimatedPositions;

                            return _eventEQPViewModels.OrderBy(x => x.StackingPosition).ToList();
                        // Practice-only events always produce an empty list, whatever the round
                        // type.
                        case EventType.PracticeOnly:
                            return eventEstimatedPositions;
                        default:
                            break;
                    }
                    break;
                case RoundType.Main:
                    if (_eventEFPViewModels == null)
                        return eventEstimatedPositions;

                    return _eventEFPViewModels.OrderBy(x => x.StackingPosition).ToList();
                default:
                    break;
            }

            return eventEstimatedPositions;
        }

        /// <summary>
        /// Sends state, then full (non-delta) entries and estimated positions. Each callee starts
        /// its own Task.Run, so the three sends run on the thread pool and can reach consumers in
        /// any order.
        /// </summary>
        private void DeviceCenterBroadcastAllRaceInformation()
        {
            DeviceCenterBroadcastLiveRaceState();
            DeviceCenterBroadcastLiveRaceEntries(false);
            DeviceCenterBroadcastLiveEstimatedPosition(false);
        }

        /// <summary>
        /// The properties and lists are read inside the task, so the payload reflects their values
        /// when the task runs, not when this method was called. With the flyout off, an empty
        /// payload is sent. Otherwise IsEstimatedFinalPositionVisible picks between the EQP list
        /// and _raceEFPViewModels.
        /// </summary>
        public void DeviceCenterBroadcastLiveEstimatedPosition(bool isDelta = false)
        {
            if (_isRecalculatingRace)
                return;

            Task.Run(() =>
            {
                if (!IsEstimatedPositionFlyoutEnabled)
                {
                    // Sends blank text, every flag false and a new empty collection in place of
                    // any list.
                    ServiceHelper.BroadcastLiveEstimatedPositionResponse(isDelta, string.Empty, false, string.Empty, string.Empty, false, false, false, false, false, false, false, new ObservableCollection<EventEstimatedPositionViewModel>());
                    return;
                }

                else if (!IsEstimatedFinalPositionVisible)
                {
                    // Both visible branches take color and name from SelectedEventEQPRaceClass;
                    // only the list passed last differs.
                    ServiceHelper.BroadcastLiveEstimatedPositionResponse(isDelta, EstimatedPositionSortText, IsEstimatedFinalPositionVisible, SelectedEventEQPRaceClass.Color, SelectedEventEQPRaceClass.Name, IsBestResultVisible, IsBestTop2ConsecutiveVisible, IsBestTop3ConsecutiveVisible, IsBestTop5AverageVisible, IsBestFastestLapVisible, IsBestResultVisible, IsRoundResultVisible, _eventEQPViewModels);
                    return;
                }

                else if (IsEstimatedFinalPositionVisible)
                {
                    ServiceHelper.BroadcastLiveEstimatedPositionResponse(isDelta, EstimatedPositionSortText, IsEstimatedFinalPositionVisible, SelectedEventEQPRaceClass.Color, SelectedEventEQPRaceClass.Name, IsBestResultVisible, IsBestTop2ConsecutiveVisible, IsBestTop3ConsecutiveVisible, IsBestTop5AverageVisible, IsBestFastestLapVisible, IsBestResultVisible, IsRoundResultVisible, _raceEFPViewModels);
                    return;
                }
            });
        }

        public void DeviceCenterBroadcastLiveGPSDrivers()
        {
        }

        /// <summary>
        /// Sends the entry list in the background, then queues MultiLoop data on the calling
        /// thread. Leader and entry information are queued on every call. Completed-lap results and
        /// the RMonitor updates are queued only when a lap counter triggered the call.
        /// </summary>
        public void DeviceCenterBroadcastLiveRaceEntries(bool isDelta = false, RaceEntryLiveViewModel raceEntryLiveViewModel = null, bool isLapCounterTriggered = false)
        {
            if (_isRecalculatingRace)
                return;

            Task.Run(() =>
            {
                ServiceHelper.BroadcastLiveRaceEntryResponse(isDelta, _raceEntryLiveViewModels);
            });

            // A null entry with isLapCounterTriggered queues results for every entry, because the
            // callee treats null as all entries.
            if (isLapCounterTriggered)
                DeviceCenterMultiLoopTimingModuleQueueCompletedLapResults(raceEntryLiveViewModel);

            DeviceCenterMultiLoopTimingModuleQueueNewLeaderInformation();
            DeviceCenterMultiLoopTimingModuleQueueEntryInformation();

            if (isLapCounterTriggered)
            {
                // The RMonitor competitor, race and practice/qualifying updates follow the
                // MultiLoop queueing, and only for lap-counter calls.
                DeviceCenterRMontiorModuleCompetitorInformation();
                DeviceCenterRMontiorModuleRaceInformation();
                DeviceCenterRMontiorModulePracticeQualifyingInformation();
            }
        }

        /// <summary>
        /// Takes a snapshot of round, race and class values on the calling thread, then sends it in
        /// the background. After the send, the task queues MultiLoop track and run information and
        /// RMonitor run and class information.
        /// </summary>
        private void DeviceCenterBroadcastLiveRaceState()
        {
            if (_isRecalculatingRace)
                return;

            var isUsingPermanentCarNumbers = ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers ?? false;
            // With no current round the LID is sent as 0, the round type as null and the round
            // display as "0".
            var roundLID = _currentRound == null ? 0 : _currentRound.LID;
            RoundType? roundType = _currentRound?.Type;
            var roundLetterTypeOrderNumberDisplay = _currentRound == null ? "0" : DisplayHelper.RoundLetterTypeOrderNumberDisplay(_currentRound.Type,
                                                                                                                  _currentRound.TypeOrderNumber);
            var raceLID = _currentRaceSelectionRaceViewModel == null ? 0 : _currentRaceSelectionRaceViewModel.RaceLID;
            // The race name is order number over race count; race 2 of 5 races gives "2/5". With
            // no current race it is empty and a fixed default color is used.
            var raceName = _currentRaceSelectionRaceViewModel == null ? string.Empty : string.Format("{0}/{1}",
                                                                                                      _currentRaceSelectionRaceViewModel.RaceOrderNumber.ToString(),
                                                                                                      _raceSelectionRaceViewModels.Count.ToString());
            var raceOrderNumber = _currentRaceSelectionRaceViewModel == null ? 0 : _currentRaceSelectionRaceViewModel.RaceOrderNumber;
            var raceClassName = Name;
            var raceClassColor = _currentRaceSelectionRaceViewModel == null ? "#01B2F0" : _currentRaceSelectionRaceViewModel.Color;
            var raceClassInformation = Information;
            var topQualifierDisplay = TopQualifierDisplay;
            RaceClassSortingType raceClassSortingType;

            // The finish sorting type is used only when finish sorting is enabled and the current
            // race is complete. A null race or a false flag falls back to RaceClassSortingType.
            if (IsUsingFinishRaceClassSorting == true
             && CurrentRaceSelectionRaceViewModel?.IsComplete == true)
                raceClassSortingType = FinishRaceClassSortingType;

            else
                raceClassSortingType = RaceClassSortingType;

            // _raceState, StartType and IsDragRaceResultVisible are read inside the task, so
            // unlike the captured locals they reflect the values at run time.
            Task.Run(() =>
            {
                ServiceHelper.BroadcastLiveRaceStateResponse(isUsingPermanentCarNumbers, _raceState,
                                                                                         roundLID,
                                                                                         roundType,
                                                                                         roundLetterTypeOrderNumberDisplay,
                                                                                         raceLID,
                                                                                         raceName,
                                                                                         raceOrderNumber,
                                                                                         raceClassName,
                                                                                         raceClassColor,
                                                                                         raceClassInformation, topQualifierDisplay, raceClassSortingType, StartType, IsDragRaceResultVisible);
                // These queue calls run on the background thread after the state broadcast, in
                // this order.
                DeviceCenterMultiLoopTimingModuleQueueTrackInformation();
                DeviceCenterMultiLoopTimingModuleQueueRunInformation();
                DeviceCenterRMontiorModuleRunInformation();
                DeviceCenterRMontiorModuleClassInformation();
            });
        }

        /// <summary>
        /// Sends the clock state synchronously on the calling thread, unlike the other broadcasts.
        /// </summary>
        private void DeviceCenterBroadcastLiveRaceTimeSync()
        {
            if (_isRecalculatingRace)
                return;

            var lengthSeconds = TimeSpan.FromSeconds(LengthSeconds);
            // Elapsed time is length minus remaining: a 300 s race with 80 s left gives 220 s. A
            // negative remaining time, as in overtime, makes the elapsed time exceed the length.
            var raceTimeSpan = TimeSpan.FromSeconds(LengthSeconds).Subtract(_raceTimeRemaining);
            var isInCaution = IsInCaution;
            // The cast turns the helper's result into the double that TimeSpan.FromSeconds takes.
            var cautionTimeSpan = TimeSpan.FromSeconds((double)TimeHelper.ConvertMicrosecondsToSeconds(TotalCautionMicroseconds));

            ServiceHelper.BroadcastLiveRaceTimeSyncResponse(LengthType,
                                                            TimeTableWorker.IsTimerRunning,
                                                            TimeTableWorker.ClockTimeSpan, lengthSeconds,
                                                            raceTimeSpan,
                                                            _lapsLeft,
                                                            FlagType,
                                                            isInCaution,
                                                            cautionTimeSpan, IsClockPausedUnderCaution);
        }

        /// <summary>
        /// Writes the current flag, elapsed time, laps left and time left onto the MultiLoop
        /// module's properties. It does not check _isRecalculatingRace. A length type other than
        /// the three handled leaves TimeToGoMilliseconds at its previous value.
        /// </summary>
        private void DeviceCenterMultiLoopTimingModuleUpdateHeartbeatProperties()
        {
            try
            {
                // The same three guards open each MultiLoop method: no practice, not a child
                // instance, and a module present.
                if (ScoringEngineGlobal.IsPracticeRunning)
                    return;

                if (ScoringEngineGlobal.IsChild)
                    return;

                if (ScoringEngineGlobal.DeviceCenterManager?.MultiLoopTimingModule == null)
                    return;

                var trackStatus = MultiLoopHelper.ConvertFlagTypeToTrackStatus(FlagType);

                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.TrackStatus = trackStatus;
                // Math.Round rounds halves to even, so 1234.5 ms is sent as 1234.
                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.ElapsedTimeMilliseconds = (long)Math.Round(SortTimeElapsed.TotalMilliseconds);
                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.LapsToGo = _lapsLeft;

                // Remaining time is clamped at zero: −2.3 s in overtime gives −2300 ms, which is
                // sent as 0.
                if (LengthType == TorteRex.TimingEngine.Enums.LengthType.Time)
                    ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.TimeToGoMilliseconds = (long)Math.Round(_raceTimeRemaining.TotalMilliseconds) < 0 ? 0 : (long)Math.Round(_raceTimeRemaining.TotalMilliseconds);

                else if (LengthType == TorteRex.TimingEngine.Enums.LengthType.Laps)
                    ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.TimeToGoMilliseconds = 0;

                else if (LengthType == TorteRex.TimingEngine.Enums.LengthType.None)
                    ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.TimeToGoMilliseconds = 0;
            }

            catch (Exception ex)
            {
                // Exceptions are logged to ErrorLog.txt and swallowed, so a failure here never
                // reaches the caller.
                Logging.Logger.Log("DeviceCenterMultiLoopTimingModuleUpdateHeartbeatProperties Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Queues one completed-lap row for the given entry, or one for every entry when the
        /// argument is null. The track status is computed once before the loop, so every row queued
        /// by one call carries the same status.
        /// </summary>
        private void DeviceCenterMultiLoopTimingModuleQueueCompletedLapResults(RaceEntryLiveViewModel raceEntryLiveViewModelThatCompletedLap)
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                    return;

                if (ScoringEngineGlobal.IsChild)
                    return;

                if (ScoringEngineGlobal.DeviceCenterManager?.MultiLoopTimingModule == null)
                    return;

                var trackStatus = MultiLoopHelper.ConvertFlagTypeToTrackStatus(FlagType);

                // ToArray iterates a snapshot, so changes to the live collection during the loop
                // don't break the enumeration.
                foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // Null FastestLapNumber, LapsBehindLeader and LapsBehindPreceding are sent as
                    // 0; the null-forgiving operator only silences the compiler, and
                    // GetValueOrDefault supplies the 0.
                    if (raceEntryLiveViewModelThatCompletedLap == null || raceEntryLiveViewModel == raceEntryLiveViewModelThatCompletedLap)
                        ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.QueueCompletedLapResults(raceEntryLiveViewModel.StackingPosition,    // Track position by Stacking
                                                                                                               raceEntryLiveViewModel.SortLaps,
                                                                                                               raceEntryLiveViewModel.Position,
                                                                                                               raceEntryLiveViewModel.Number,
                                                                                                               raceEntryLiveViewModel.RaceEntryLID, // Driver ID
                                                                                                               raceEntryLiveViewModel.SortLaps,
                                                                                                               MultiLoopHelper.ConvertDecimalSecondsToMilliseconds(raceEntryLiveViewModel.SortCompletedTime),
                                                                                                               MultiLoopHelper.ConvertDecimalSecondsToMilliseconds(raceEntryLiveViewModel.SortLapTime),
                                                                                                               "T",
                                                                                                               MultiLoopHelper.ConvertDecimalSecondsToMilliseconds(raceEntryLiveViewModel.SortFastestLap),
                                                                                                               raceEntryLiveViewModel.FastestLapNumber != null ? (long)raceEntryLiveViewModel.FastestLapNumber : 0,
                                                                                                               MultiLoopHelper.ConvertDecimalSecondsToMilliseconds(raceEntryLiveViewModel.TimeBehindLeader),
                                                                                                               raceEntryLiveViewModel.LapsBehindLeader!.GetValueOrDefault(),
                                                                                                               MultiLoopHelper.ConvertDecimalSecondsToMilliseconds(raceEntryLiveViewModel.TimeBehindPreceding),
                                                                                                               raceEntryLiveViewModel.LapsBehindPreceding!.GetValueOrDefault(),
                                                                                                               raceEntryLiveViewModel.SortLiveEstimatedQualifyingPosition,
                                                                                                               MultiLoopHelper.ConvertDecimalSecondsToMilliseconds(raceEntryLiveViewModel.SortFastestLap),
                                                                                                               MultiLoopHelper.ConvertRaceEntryLiveViewModelToCurrentStatus(raceEntryLiveViewModel),
                                                                                                               trackStatus,
                                                                                                               0,
                                                                                                               0,
                                                                                                               raceEntryLiveViewModel.StackingPosition,
                                                                                                               raceEntryLiveViewModel.LapsAheadOfNext);
                }
            }

            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterMultiLoopTimingModuleQueueCompletedLapResults Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Queues a result when an entry crosses a track decoder sector. Invalid sectors and sector
        /// numbers with no matching track decoder sector are skipped. It sends the start-to-sector
        /// time and the same sector's time from the previous lap. A null sector or entry throws
        /// inside the try and is only logged.
        /// </summary>
        public void DeviceCenterMultiLoopTimingModuleQueueSectionResults(RaceEntryLiveViewModel raceEntryLiveViewModelThatCompletedSector,
                                                                         PassingRecordViewModel passingRecordViewModel,
                                                                         RaceSectorLiveViewModel raceSectorLiveViewModel)
        {
            if (_isRecalculatingRace)
                return;

            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                    return;

                if (ScoringEngineGlobal.IsChild)
                    return;

                if (ScoringEngineGlobal.DeviceCenterManager?.MultiLoopTimingModule == null)
                    return;

                if (!raceSectorLiveViewModel.IsValid)
                    return;

                // If several track decoder sectors share the number, the first one is used.
                var trackDecoderSector = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == raceSectorLiveViewModel.SectorNumber).FirstOrDefault();

                if (trackDecoderSector == null)
                    return;

                // Looks up the same sector on the previous lap: sector 2 on lap 5 looks for a
                // valid sector 2 that started on lap 4. If none is found, 0 is sent.
                var startRaceActiveViewModel = raceEntryLiveViewModelThatCompletedSector.RaceSectorLiveViewModels.Where(x => x.LapNumberStart == (raceSectorLiveViewModel.LapNumberStart - 1) &&
                                                                                                                             x.SectorNumber == raceSectorLiveViewModel.SectorNumber &&
                                                                                                                             x.IsValid).FirstOrDefault();

                // A missing passing number is sent as 0. The start-to-sector time is floored, so a
                // fractional millisecond is dropped rather than rounded.
                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.QueueSectionResults(passingRecordViewModel.PassingNumber.GetValueOrDefault(),
                                                                                                  raceEntryLiveViewModelThatCompletedSector.Number,
                                                                                                  raceEntryLiveViewModelThatCompletedSector.StackingPosition,
                                                                                                  trackDecoderSector.ShortName,
                                                                                                  (long)Math.Floor(TimeHelper.ConvertMicrosecondsToMilliseconds(raceSectorLiveViewModel.StartToSectorMicroseconds)),
                                                                                                  MultiLoopHelper.ConvertDecimalSecondsToMilliseconds(startRaceActiveViewModel?.SectorTimeSeconds ?? 0m),
                                                                                                  raceEntryLiveViewModelThatCompletedSector.CompletedLaps);
            }

            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterMultiLoopTimingModuleQueueSectionResults Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Segment counterpart of the sector overload, chosen by the third argument's type. It
        /// matches against TrackDecoderSegments, and in the slot where the sector overload sends
        /// start-to-sector time it sends the segment's own time. It calls the same module method,
        /// QueueSectionResults.
        /// </summary>
        public void DeviceCenterMultiLoopTimingModuleQueueSectionResults(RaceEntryLiveViewModel raceEntryLiveViewModelThatCompletedSegment,
                                                                         PassingRecordViewModel passingRecordViewModel,
                                                                         RaceSegmentLiveViewModel raceSegmentLiveViewModel)
        {
            if (_isRecalculatingRace)
                return;

            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                    return;

                if (ScoringEngineGlobal.IsChild)
                    return;

                if (ScoringEngineGlobal.DeviceCenterManager?.MultiLoopTimingModule == null)
                    return;

                if (!raceSegmentLiveViewModel.IsValid)
                    return;

                var trackDecoderSegment = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == raceSegmentLiveViewModel.SegmentNumber).FirstOrDefault();

                if (trackDecoderSegment == null)
                    return;

                // Same previous-lap lookup as for sectors: segment 3 on lap 7 is matched against a
                // valid segment 3 that started on lap 6, and 0 is sent if none exists.
                var startRaceActiveViewModel = raceEntryLiveViewModelThatCompletedSegment.RaceSegmentLiveViewModels.Where(x => x.LapNumberStart == (raceSegmentLiveViewModel.LapNumberStart - 1) &&
                                                                                                                             x.SegmentNumber == raceSegmentLiveViewModel.SegmentNumber &&
                                                                                                                             x.IsValid).FirstOrDefault();

                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.QueueSectionResults(passingRecordViewModel.PassingNumber.GetValueOrDefault(),
                                                                                                  raceEntryLiveViewModelThatCompletedSegment.Number,
                                                                                                  raceEntryLiveViewModelThatCompletedSegment.StackingPosition,
                                                                                                  trackDecoderSegment.ShortName,
                                                                                                  MultiLoopHelper.ConvertDecimalSecondsToMilliseconds(raceSegmentLiveViewModel.SegmentTimeSeconds),
                                                                                                  MultiLoopHelper.ConvertDecimalSecondsToMilliseconds(startRaceActiveViewModel?.SegmentTimeSeconds ?? 0m),
                                                                                                  raceEntryLiveViewModelThatCompletedSegment.CompletedLaps);
            }

            catch (Exception ex)
            {
                // The log label is the same as in the sector overload, so a logged entry doesn't
                // show which overload failed.
                Logging.Logger.Log("DeviceCenterMultiLoopTimingModuleQueueSectionResults Error", ex.ToString(), "ErrorLog.txt");
            }
        }
    }
}
