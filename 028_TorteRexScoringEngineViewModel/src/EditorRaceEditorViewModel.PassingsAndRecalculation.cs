/*
 * Re-fetches decoder passings for the race's time window and rebuilds the race results from the
 * stored records, manual passings and the user's edits.
 * RetrieveDecoderPassingRecordsForRaceMicrosecondsUTCRange asks the X2 server and/or the decoder
 * to resend records, waits for the resend to go quiet, stores the ones not already in the database
 * and reloads the list. RecalculateRace clears every entry and replays GPS and passing records in
 * time order through ProcessGPSRecordViewModel and ProcessPassingRecordViewModel. It then sets
 * did-not-start and did-not-finish flags, refreshes statistics, sorts and assigns points. The
 * _isForcedStartTripped field is shared across the replay so that DoForcedStartCheck applies a
 * forced staggered start at most once per recalculation.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EditorRaceEditorViewModel
    {
        #region Functions

        #region Passing

        /// <summary>
        /// Returns without doing anything unless the start, from and to times all have values. Work
        /// is bracketed by OnWaitingRequest and, through the finally block, OnAvailableRequest.
        /// </summary>
        public void RetrieveDecoderPassingRecordsForRaceMicrosecondsUTCRange()
        {
            if (!StartMicrosecondsUTC.HasValue) return;

            if (!PassingRecordViewModelsFromMicrosecondsUTC.HasValue) return;
            if (!PassingRecordViewModelsToMicrosecondsUTC.HasValue) return;

            ScoringEngineGlobal.OnWaitingRequest();

            try
            {
                // A fresh queue means the count and time span computed below only cover records
                // queued during this call.
                _resendPassingRecordViewModelsQueue = new ConcurrentQueue<PassingRecordViewModel>();
                // The wait loop below ends two seconds after this timestamp, or after any later
                // value written to it while the loop polls.
                _lastResendPassingReceived = DateTime.Now;

                if (ScoringEngineGlobal.DecoderManager.MYLAPSX2Server != null)
                {
                    ScoringEngineGlobal.DecoderManager.RetrieveX2ServerPassingRecords(PassingRecordViewModelsFromMicrosecondsUTC.Value.ConvertMicrosecondsUTCToDateTimeUTC(), PassingRecordViewModelsToMicrosecondsUTC.Value.ConvertMicrosecondsUTCToDateTimeUTC());
                }

                if (ScoringEngineGlobal.DecoderManager.IsStartFinishLineAndIsStartTriggerRetrievalAvailable)
                {
                    // The passing number of the record found in the range, or null when none is
                    // found, is passed to the decoder along with both range bounds.
                    var firstPassingRecord = ScoringEngineGlobal.DataManager.GetPassingRecordWithinMicrosecondsUTCRangeDescendingFirst(PassingRecordViewModelsFromMicrosecondsUTC.Value, PassingRecordViewModelsToMicrosecondsUTC.Value);
                    ScoringEngineGlobal.DecoderManager.RetrievePassingRecords(PassingRecordViewModelsFromMicrosecondsUTC.Value.ConvertMicrosecondsUTCToDateTimeUTC(), firstPassingRecord?.PassingNumber, PassingRecordViewModelsToMicrosecondsUTC.Value.ConvertMicrosecondsUTCToDateTimeUTC(), null);
                }

                // Blocks the calling thread in 100 ms steps. For example, if the last resend
                // arrived 1.95 s ago, the loop sleeps once more and then exits.
                while (DateTime.Now.Subtract(_lastResendPassingReceived) < TimeSpan.FromSeconds(2))
                {
                    Thread.Sleep(100);
                }

                // Stops the X2 resend before counting and saving. The finally block makes the same
                // call again on every exit path.
                ScoringEngineGlobal.DecoderManager.MYLAPSX2Server?.StopResendingPassingRecords();

                // An empty queue ends the method with a message, and the finally block still runs.
                if (_resendPassingRecordViewModelsQueue.Count == 0)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowInformationMessage("Retrieve", "No passing record(s) have been retrieved.");
                    return;
                }

                DecoderHelper.SaveRecordsToDatabase();

                // Finds the lowest and highest DecoderMicroseconds in the queue. For queued values
                // 500, 200 and 900, the span is 200 to 900.
                var minMicrosecondsUTC = _resendPassingRecordViewModelsQueue.OrderBy(x => x.DecoderMicroseconds).FirstOrDefault()?.DecoderMicroseconds;
                var maxMicrosecondsUTC = _resendPassingRecordViewModelsQueue.OrderBy(x => x.DecoderMicroseconds).LastOrDefault()?.DecoderMicroseconds;

                if (!minMicrosecondsUTC.HasValue || !maxMicrosecondsUTC.HasValue)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowInformationMessage("Retrieve", "No passing record(s) have been retrieved.");
                    return;
                }

                // Existing records in that span are loaded once, so each queued record is checked
                // against them in memory rather than with a query per record.
                var passingRecords = ScoringEngineGlobal.DataManager.GetPassingRecordsWithinDecoderMicrosecondsUTCRange(minMicrosecondsUTC.Value, maxMicrosecondsUTC.Value);
                var numberOfPassingRecordsRetrieved = 0;

                var passingRecordsToSave = new List<PassingRecord>();

                // Every dequeued record is counted, but only those whose DecoderMicroseconds
                // matches no existing record are converted and saved. For example, 5 dequeued with
                // 3 already stored gives the message "5 ... of which 2 were new". Queued records
                // are not compared with each other, so two with the same timestamp are both saved
                // if neither is in the database.
                while (_resendPassingRecordViewModelsQueue.TryDequeue(out var queuedPassingRecordViewModel))
                {
                    numberOfPassingRecordsRetrieved++;

                    if (passingRecords.FirstOrDefault(x => x.DecoderMicroseconds == queuedPassingRecordViewModel.DecoderMicroseconds) == null)
                    {
                        passingRecordsToSave.Add(DecoderHelper.ConvertPassingRecordViewModelToPassingRecord(queuedPassingRecordViewModel));
                    }
                }

                // Skips the bulk insert when every retrieved record was already stored.
                if (passingRecordsToSave.Count > 0)
                {
                    ScoringEngineGlobal.DataManager.BulkInsertPassingRecords(passingRecordsToSave);
                }

                LoadPassingRecords();
                ScoringEngineGlobal.ShowInformationMessage("Retrieve", $"{numberOfPassingRecordsRetrieved} passing record(s) have been retrieved, of which {passingRecordsToSave.Count} were new and saved.");
            }
            finally
            {
                ScoringEngineGlobal.DecoderManager.MYLAPSX2Server?.StopResendingPassingRecords();
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        #endregion

        #region Editing

        /// <summary>
        /// Needs a selected race with a Race plus start and end times; otherwise it returns before
        /// showing the waiting state.
        /// </summary>
        public void RecalculateRace()
        {
            if (_selectedEditorRaceViewModel?.Race == null) return;
            if (!_startMicrosecondsUTC.HasValue) return;
            if (!_endMicrosecondsUTC.HasValue) return;

            ScoringEngineGlobal.OnWaitingRequest();

            _isRecalculated = true;

            // The selection is remembered by RaceEntryLID and cleared during the rebuild. At the
            // end it is looked up again, and it becomes null if no entry has that LID.
            var temporarySelectedRaceEntryLID = SelectedEditorRaceEntryViewModel?.RaceEntryLID;

            SelectedEditorRaceEntryViewModel = null;

            var gpsRecordViewModels = new List<GPSRecordViewModel>();

            // GPS records are loaded only for speed disqualification, and only from the start time
            // onward with no end bound, unlike passings.
            if (IsGPSSpeedDisqualifyEnabled)
            {
                gpsRecordViewModels = TimingEngineHelper.ConvertGPSRecordsToGPSRecordViewModels(ScoringEngineGlobal.DataManager.GetGPSRecordsAfterMicrosecondsUTC(StartMicrosecondsUTC.Value));
            }

            // Stored passings between start and end are filtered by the decoder manager and
            // converted to view models.
            var passingRecordViewModels = TimingEngineHelper.ConvertPassingRecordsToPassingRecordViewModels(DecoderHelper.GetDecoderManagerFilteredPassingRecords(ScoringEngineGlobal.DataManager.GetPassingRecordsWithinMicrosecondsUTCRange(_startMicrosecondsUTC.Value, _endMicrosecondsUTC.Value)));
            var passingRecordEditViewModels = new List<PassingRecordEditViewModel>();

            // Collects each entry's edited laps (converted with true) plus edited sectors and
            // segments (converted with false) into one edit list.
            foreach (var editorRaceEntryViewModel in TimingEngineHelper.ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(_editorRaceEntryViewModels))
            {
                var editedPassingRecords = TimingEngineHelper.ConvertRaceEntryViewModelEditedRaceLapsToPassingRecordEditViewModels(editorRaceEntryViewModel, true);
                passingRecordEditViewModels.AddRange(editedPassingRecords);

                var sectorEditedPassingRecords = TimingEngineHelper.ConvertRaceEntryViewModelEditedRaceSectorsToPassingRecordEditViewModels(editorRaceEntryViewModel, false);
                passingRecordEditViewModels.AddRange(sectorEditedPassingRecords);

                var segmentEditedPassingRecords = TimingEngineHelper.ConvertRaceEntryViewModelEditedRaceSegmentsToPassingRecordEditViewModels(editorRaceEntryViewModel, false);
                passingRecordEditViewModels.AddRange(segmentEditedPassingRecords);
            }

            var totalPassingRecords = new List<PassingRecordViewModel>();

            totalPassingRecords.AddRange(passingRecordViewModels);
            // Manual passings join the stored ones so the edits below are applied to both.
            totalPassingRecords.AddRange(_manualPassingRecordViewModelsTempBank);

            // Edits are applied to the combined list before the replay, so entries receive
            // already-edited records.
            TimingEngineManager.UpdatePassingRecordsWithEdits(totalPassingRecords, passingRecordEditViewModels, true);

            // Reset here so DoForcedStartCheck can fire once during this replay.
            _isForcedStartTripped = false;

            // Entries are emptied so the replay rebuilds laps from scratch instead of adding to
            // old results.
            foreach (var editorRaceEntryViewModel in _editorRaceEntryViewModels)
            {
                editorRaceEntryViewModel.Clear();
            }

            // GPS and passing records are merged and sorted by MicrosecondsUTC. OrderBy is stable,
            // so on equal timestamps GPS records, added first, are processed before passings.
            var timingRecordViewModels = new List<TimingRecordViewModel>();
            timingRecordViewModels.AddRange(gpsRecordViewModels.Cast<TimingRecordViewModel>());
            timingRecordViewModels.AddRange(totalPassingRecords.Cast<TimingRecordViewModel>());

            foreach (var timingRecordViewModel in timingRecordViewModels.OrderBy(x => x.MicrosecondsUTC).ToList())
            {
                if (timingRecordViewModel is GPSRecordViewModel gpsRecordViewModel)
                {
                    ProcessGPSRecordViewModel(gpsRecordViewModel);
                }
                else if (timingRecordViewModel is PassingRecordViewModel passingRecordViewModel)
                {
                    ProcessPassingRecordViewModel(passingRecordViewModel);
                }
            }

            // Did-not-start applies only with IsAutoIsDidNotStart. Staggered entries qualify with
            // no staggered start time, or with a forced staggered start and no valid lap; LeMans
            // and AutomaticStartTrigger entries qualify with no valid lap. This loop only ever
            // sets the flags to true.
            foreach (var editorRaceEntryViewModel in _editorRaceEntryViewModels)
            {
                if (IsAutoIsDidNotStart)
                {
                    if (StartType == StartType.Staggered && editorRaceEntryViewModel.StaggeredStartMicrosecondsUTC == null)
                    {
                        editorRaceEntryViewModel.IsDidNotStart = true;
                    }
                    else if (StartType == StartType.Staggered && editorRaceEntryViewModel.IsStaggeredStartForced && !editorRaceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).Any())
                    {
                        editorRaceEntryViewModel.IsDidNotStart = true;
                    }
                    else if (StartType == StartType.LeMans && !editorRaceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).Any())
                    {
                        editorRaceEntryViewModel.IsDidNotStart = true;
                    }
                    else if (StartType == StartType.AutomaticStartTrigger && !editorRaceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).Any())
                    {
                        editorRaceEntryViewModel.IsDidNotStart = true;
                    }
                }

                // Uses IsComplete as left by the replay, since CheckForComplete runs only in the
                // next loop.
                if (IsAutoIsDidNotFinish && !editorRaceEntryViewModel.IsComplete)
                {
                    editorRaceEntryViewModel.IsDidNotFinish = true;
                }
            }

            // Statistics are refreshed for each entry before sorting, so positions are based on
            // current values.
            foreach (var editorRaceEntryViewModel in _editorRaceEntryViewModels.ToArray())
            {
                editorRaceEntryViewModel.RefreshStatistics();
                editorRaceEntryViewModel.CheckForComplete();
            }

            // Positions must exist before the points step below reads them.
            SortEditorRaceResultViewModelsBySortingType();

            // Qualification rounds always get per-entry race points. Other rounds follow
            // MainSeedingType: Race gives per-entry race points, Qualification gives qualification
            // points for the round across all entries, and any other value clears points.
            if (IsPointsColumnVisible)
            {
                var pointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(ScoringEngineGlobal.SelectedEvent.LID, _selectedRound.Type);
                var pointSettings = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(ScoringEngineGlobal.SelectedEvent.LID, _selectedRound.Type);
                // Points use the finish class sorting type when it is enabled, matching the sort
                // just done.
                var sortingType = IsUsingFinishRaceClassSorting ? FinishRaceClassSortingType : RaceClassSortingType;

                if (_selectedRound.Type != RoundType.Qualification)
                {
                    switch (_selectedEvent.MainSeedingType)
                    {
                        case MainSeedingType.Race:
                            foreach (var editorRaceEntryViewModel in _editorRaceEntryViewModels.ToArray())
                            {
                                PointsHelper.UpdateEditorRaceEntryViewModelPositionWithRacePointsInMemory(sortingType, editorRaceEntryViewModel, editorRaceEntryViewModel.RaceAdjustmentViewModels.ToList(), pointRule, pointSettings);
                            }
                            break;
                        case MainSeedingType.Qualification:
                            PointsHelper.UpdateEditorRaceEntryViewModelPositionWithQualPointsInMemory(_selectedRound.LID, _editorRaceEntryViewModels.ToList(), pointRule, pointSettings);
                            break;
                        default:
                            PointsHelper.ClearPointsInMemory(_editorRaceEntryViewModels.ToList());
                            break;
                    }
                }
                else
                {
                    foreach (var editorRaceEntryViewModel in _editorRaceEntryViewModels.ToArray())
                    {
                        PointsHelper.UpdateEditorRaceEntryViewModelPositionWithRacePointsInMemory(sortingType, editorRaceEntryViewModel, editorRaceEntryViewModel.RaceAdjustmentViewModels.ToList(), pointRule, pointSettings);
                    }
                }
            }

            // Caution totals are assigned after sorting and points, as the last recalculation
            // step.
            AssignTotalCautionSeconds();

            // The lookup is skipped when there are no entries.
            if (EditorRaceEntryViewModels.Count > 0)
            {
                SelectedEditorRaceEntryViewModel = EditorRaceEntryViewModels.Where(x => x.RaceEntryLID == temporarySelectedRaceEntryLID).FirstOrDefault();
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Adds the GPS record to every entry that matches the transponder, not just the first.
        /// </summary>
        private void ProcessGPSRecordViewModel(GPSRecordViewModel gpsRecordViewModel)
        {
            if (gpsRecordViewModel == null) return;

            foreach (var editorRaceEntryViewModel in _editorRaceEntryViewModels.ToArray())
            {
                if (TimingEngineManager.IsGPSRecordMatch(editorRaceEntryViewModel, gpsRecordViewModel.TransponderNumber))
                {
                    editorRaceEntryViewModel.AddGPSRecordViewModel(gpsRecordViewModel);
                }
            }
        }

        /// <summary>
        /// Adds the passing to every matching entry. Each match runs the forced start check right
        /// after the add, so the check sees that entry's newest passing.
        /// </summary>
        private void ProcessPassingRecordViewModel(PassingRecordViewModel passingRecordViewModel)
        {
            if (passingRecordViewModel == null) return;

            foreach (var editorRaceEntryViewModel in _editorRaceEntryViewModels.ToArray())
            {
                if (TimingEngineManager.IsPassingRecordMatch(editorRaceEntryViewModel, passingRecordViewModel.ManualNumber, passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, passingRecordViewModel.VideoFrequency, passingRecordViewModel.LaneNumber))
                {
                    editorRaceEntryViewModel.AddPassingRecordViewModel(passingRecordViewModel);
                    DoForcedStartCheck();
                }
            }
        }

        /// <summary>
        /// Acts only for a staggered start with IsForcedStart and a start time, and only until it
        /// has tripped once. It computes a forced start time using the Seconds type and a value of
        /// 0, and when one is found it sets the flag and applies it to the entries.
        /// </summary>
        private void DoForcedStartCheck()
        {
            if (!StartMicrosecondsUTC.HasValue) return;
            if (_isForcedStartTripped) return;
            if (StartType != StartType.Staggered) return;
            if (!IsForcedStart) return;

            var raceEntryViewModels = TimingEngineHelper.ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(_editorRaceEntryViewModels);
            var calculatedMicrosecondsUTC = TimingEngineManager.CalculateForcedStartMicrosecondsUTC(raceEntryViewModels, ForcedStartType.Seconds, 0, StartMicrosecondsUTC);
            if (!calculatedMicrosecondsUTC.HasValue) return;

            _isForcedStartTripped = true;
            TimingEngineManager.CheckForPlusApplyForcedStaggeredStart(raceEntryViewModels, calculatedMicrosecondsUTC.Value);
        }

        /// <summary>
        /// Positions are assigned first on the converted entries using the finish or normal sorting
        /// type. The visible collection is then rebuilt: class mode orders by
        /// EventRaceClassSettingsOrderNumber and then by position in class, while overall mode
        /// orders by FinalPositionOverall. FastestRaceTimeLapOrderNumber sorting orders by
        /// OrderNumber instead, and any other sorting type leaves EditorRaceEntryViewModels as it
        /// was.
        /// </summary>
        public void SortEditorRaceResultViewModelsBySortingType()
        {
            TimingEngineManager.SortAndAssignRaceEntryViewModelPositions(TimingEngineHelper.ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(_editorRaceEntryViewModels.ToList()), IsUsingFinishSorting ? FinishSortingType : SortingType);

            var raceClassSortingType = IsUsingFinishRaceClassSorting ? FinishRaceClassSortingType : RaceClassSortingType;
            var sortingType = IsUsingFinishSorting ? FinishSortingType : SortingType;

            switch (sortingType)
            {
                case SortingType.FinalElapsedTimeOnRaceEntryIntoFinishLine:
                case SortingType.FinalRaceTimeLapsSectorsDifference:
                case SortingType.FinalRaceTimeLapsDifference:
                case SortingType.FinalSectorsOnRaceEntryIntoFinishLineElapsedTime:
                case SortingType.FinalSectorsOnFastestRaceTimeLapElapsedTime:
                case SortingType.FinalSectorsOnRaceTimeLapsSectorsDifference:
                case SortingType.FinalSectorsOnRaceTimeLapsSectorsDifferencePace:
                    if (raceClassSortingType == RaceClassSortingType.Class)
                    {
                        EditorRaceEntryViewModels = new ObservableCollection<EditorRaceEntryViewModel>(_editorRaceEntryViewModels.OrderBy(x => x.EventRaceClassSettingsOrderNumber).ThenBy(x => x.FinalPositionInClass));
                    }
                    else
                    {
                        EditorRaceEntryViewModels = new ObservableCollection<EditorRaceEntryViewModel>(_editorRaceEntryViewModels.OrderBy(x => x.FinalPositionOverall));
                    }
                    break;
                case SortingType.FinalSectorsOnFastestRaceTimeLapOrderNumber:
                    if (raceClassSortingType == RaceClassSortingType.Class)
                    {
                        EditorRaceEntryViewModels = new ObservableCollection<EditorRaceEntryViewModel>(_editorRaceEntryViewModels.OrderBy(x => x.EventRaceClassSettingsOrderNumber).ThenBy(x => x.OrderNumber));
                    }
                    else
                    {
                        EditorRaceEntryViewModels = new ObservableCollection<EditorRaceEntryViewModel>(_editorRaceEntryViewModels.OrderBy(x => x.OrderNumber));
                    }
                    break;
            }

            // Time and lap differences are assigned twice: in overall position order with Overall,
            // then in class position order with Class.
            TimingEngineManager.AssignRaceEntryViewModelTimeLapDifferences(_editorRaceEntryViewModels.OrderBy(x => x.FinalPositionOverall).ToArray().Cast<RaceEntryViewModel>().ToList(), RaceClassSortingType.Overall, sortingType, false, PlanTypeHelper.IsStaggeredStartLiveRacesSortedByPace(), StartType);
            TimingEngineManager.AssignRaceEntryViewModelTimeLapDifferences(_editorRaceEntryViewModels.OrderBy(x => x.FinalPositionInClass).ToArray().Cast<RaceEntryViewModel>().ToList(), RaceClassSortingType.Class, sortingType, false, PlanTypeHelper.IsStaggeredStartLiveRacesSortedByPace(), StartType);
        }

        #endregion

        #endregion
    }
}
