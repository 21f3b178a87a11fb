/*
 * Reconciles a race that was started but not finished, and applies flag and light changes during a
 * race. StartInProgressRace resumes the race. It resets the enable flags and the race state, and
 * trims the timeline. It then starts broadcasts and fires two background retrievals in sequence.
 * Each retrieval empties and refills the shared _resendPassingRecordViewModelsQueue. It waits
 * until _lastResendPassingReceived is two seconds old, then bulk-inserts only the passings whose
 * DecoderMicroseconds are not already stored. Most paths end by setting
 * _isRecalculateRaceTriggered, so the race is scored again from the stored data.
 */
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Returns the number of passing records newly stored for the current race, or 0 when
        /// nothing is stored. It also returns 0 when the race has no start time, when the decoder
        /// cannot retrieve, or when an exception is thrown. The work runs on a pool thread because
        /// the wait loop blocks with Thread.Sleep.
        /// </summary>
        public async Task<int> RetrieveDecoderPassingRecordsForInProgressRaceAsync(long? endMicrosecondsUTC, bool isRecalculeTriggeredWhenRetrieved = false)
        {
            return await Task.Run(() =>
            {
                try
                {
                    if (StartMicrosecondsUTC == null)
                    {
                        return 0;
                    }

                    // Retrieval here needs the start/finish-line and start-trigger capability.
                    // Without it the method stops before the queue is touched.
                    if (ScoringEngineGlobal.DecoderManager.IsStartFinishLineAndIsStartTriggerRetrievalAvailable == false)
                    {
                        return 0;
                    }
                    else
                    {
                        // The queue is replaced before the request goes out, so results from an
                        // earlier retrieval cannot mix in. Resetting _lastResendPassingReceived to
                        // now gives the wait loop below a fresh two-second window.
                        _resendPassingRecordViewModelsQueue = new ConcurrentQueue<PassingRecordViewModel>();
                        _lastResendPassingReceived = DateTime.Now;

                        // Looks up the earliest stored passing between race start and now. Its
                        // PassingNumber goes with the request, or null when the database has none
                        // in that span.
                        PassingRecord? passingRecord = ScoringEngineGlobal.DataManager.GetPassingRecordWithinMicrosecondsUTCRangeFirst(StartMicrosecondsUTC.Value, TimeHelper.MicrosecondsUTCNow);
                        ScoringEngineGlobal.DecoderManager.RetrievePassingRecords(TimeHelper.ConvertMicrosecondsUTCToDateTimeUTC(StartMicrosecondsUTC.Value), passingRecord?.PassingNumber, TimeHelper.ConvertMicrosecondsUTCToDateTimeUTC(endMicrosecondsUTC), null);

                        // Polls every 100 ms and ends once two seconds have passed since
                        // _lastResendPassingReceived was last set. If that field is never moved
                        // forward, the wait lasts about two seconds. Each later update pushes the
                        // end out again.
                        while (DateTime.Now.Subtract(_lastResendPassingReceived) < TimeSpan.FromSeconds(2))
                        {
                            System.Threading.Thread.Sleep(100);
                        }

                        // The resend is stopped as soon as the wait ends. The finally block stops
                        // it again on every exit path.
                        ScoringEngineGlobal.DecoderManager.MYLAPSX2Server?.StopResendingPassingRecords();

                        // Nothing arrived, so the availability request is raised here before
                        // returning. The successful path does not raise it.
                        if (_resendPassingRecordViewModelsQueue.Count == 0)
                        {
                            ScoringEngineGlobal.OnAvailableRequest();
                            return 0;
                        }

                        DecoderHelper.SaveRecordsToDatabase();

                        // The smallest and largest received decoder times bound the database
                        // query. For example, received times 300, 100 and 200 give a range of 100
                        // to 300.
                        long? minDecoderMicrosecondsReceived = _resendPassingRecordViewModelsQueue.OrderBy(x => x.DecoderMicroseconds).FirstOrDefault()?.DecoderMicroseconds;
                        long? maxDecoderMicrosecondsReceived = _resendPassingRecordViewModelsQueue.OrderBy(x => x.DecoderMicroseconds).LastOrDefault()?.DecoderMicroseconds;

                        if (minDecoderMicrosecondsReceived == null || maxDecoderMicrosecondsReceived == null)
                        {
                            return 0;
                        }

                        List<PassingRecord> dbPassingRecordsInDecoderMicrosecondsRange = ScoringEngineGlobal.DataManager.GetPassingRecordsWithinDecoderMicrosecondsUTCRange(minDecoderMicrosecondsReceived.Value, maxDecoderMicrosecondsReceived.Value);

                        List<PassingRecord> passingRecordsToInsert = new List<PassingRecord>();
                        // Draining the queue leaves it empty for the next retrieval. A received
                        // record is skipped when any stored record in the range has the same
                        // DecoderMicroseconds. For example, received 100, 200 and 300 with 200
                        // already stored gives two inserts and a return value of 2.
                        while (_resendPassingRecordViewModelsQueue.TryDequeue(out var passingRecordViewModel))
                        {
                            if (dbPassingRecordsInDecoderMicrosecondsRange.Where(x => x.DecoderMicroseconds == passingRecordViewModel.DecoderMicroseconds).FirstOrDefault() != null)
                            {
                                continue;
                            }
                            else
                            {
                                passingRecordsToInsert.Add(DecoderHelper.ConvertPassingRecordViewModelToPassingRecord(passingRecordViewModel));
                            }
                        }

                        if (passingRecordsToInsert.Count > 0)
                        {
                            ScoringEngineGlobal.DataManager.BulkInsertPassingRecords(passingRecordsToInsert);

                            // Setting the recalculation flag is opt-in, so a caller can store
                            // records without forcing the race to be scored again.
                            if (isRecalculeTriggeredWhenRetrieved)
                            {
                                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: RetrieveDecoderPassingRecordsForInProgressRaceAsync"}{Environment.NewLine}", "WorkerLog.txt");
                                _isRecalculateRaceTriggered = true;
                            }

                            return passingRecordsToInsert.Count;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // Runs on every exit, including the early returns and exceptions, so a resend
                    // started above is always asked to stop.
                    ScoringEngineGlobal.DecoderManager.MYLAPSX2Server?.StopResendingPassingRecords();
                }

                return 0;
            });
        }

        /// <summary>
        /// Follows the same store-and-dedupe flow as the decoder retrieval, but it asks the decoder
        /// manager's MYLAPSX2Server member for passings by time range only. It returns the number
        /// of records newly inserted, or 0.
        /// </summary>
        public async Task<int> RetrieveX2ServerPassingRecordsForInProgressRaceAsync(long? endMicrosecondsUTC, bool isRecalculeTriggeredWhenRetrieved = false)
        {
            return await Task.Run(() =>
            {
                try
                {
                    if (StartMicrosecondsUTC == null)
                    {
                        return 0;
                    }

                    // This variant only needs the server object to exist. It has no check on
                    // start-trigger capability.
                    if (ScoringEngineGlobal.DecoderManager.MYLAPSX2Server == null)
                    {
                        return 0;
                    }
                    else
                    {
                        // Uses the same queue and timestamp as the decoder retrieval. Running both
                        // at once would share them, which is why StartInProgressRace chains them
                        // one after the other.
                        _resendPassingRecordViewModelsQueue = new ConcurrentQueue<PassingRecordViewModel>();
                        _lastResendPassingReceived = DateTime.Now;

                        ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.RetrievePassingRecords(TimeHelper.ConvertMicrosecondsUTCToDateTimeUTC(StartMicrosecondsUTC.Value), TimeHelper.ConvertMicrosecondsUTCToDateTimeUTC(endMicrosecondsUTC));

                        while (DateTime.Now.Subtract(_lastResendPassingReceived) < TimeSpan.FromSeconds(2))
                        {
                            System.Threading.Thread.Sleep(100);
                        }

                        // Unlike the decoder variant, there is no empty-queue check before this
                        // point. An empty queue is caught at the next test instead.
                        DecoderHelper.SaveRecordsToDatabase();

                        long? minDecoderMicrosecondsReceived = _resendPassingRecordViewModelsQueue.OrderBy(x => x.DecoderMicroseconds).FirstOrDefault()?.DecoderMicroseconds;
                        long? maxDecoderMicrosecondsReceived = _resendPassingRecordViewModelsQueue.OrderBy(x => x.DecoderMicroseconds).LastOrDefault()?.DecoderMicroseconds;

                        // With an empty queue both bounds are null, and the method returns 0
                        // without raising the availability request.
                        if (minDecoderMicrosecondsReceived == null || maxDecoderMicrosecondsReceived == null)
                        {
                            return 0;
                        }

                        List<PassingRecord> dbPassingRecordsInDecoderMicrosecondsRange = ScoringEngineGlobal.DataManager.GetPassingRecordsWithinDecoderMicrosecondsUTCRange(minDecoderMicrosecondsReceived.Value, maxDecoderMicrosecondsReceived.Value);

                        List<PassingRecord> passingRecordsToInsert = new List<PassingRecord>();
                        while (_resendPassingRecordViewModelsQueue.TryDequeue(out var passingRecordViewModel))
                        {
                            // Uses the same dedupe rule as the decoder variant: a received record
                            // is dropped when its DecoderMicroseconds matches any stored record in
                            // the received range.
                            if (dbPassingRecordsInDecoderMicrosecondsRange.Where(x => x.DecoderMicroseconds == passingRecordViewModel.DecoderMicroseconds).FirstOrDefault() != null)
                            {
                                continue;
                            }
                            else
                            {
                                passingRecordsToInsert.Add(DecoderHelper.ConvertPassingRecordViewModelToPassingRecord(passingRecordViewModel));
                            }
                        }

                        if (passingRecordsToInsert.Count > 0)
                        {
                            ScoringEngineGlobal.DataManager.BulkInsertPassingRecords(passingRecordsToInsert);

                            if (isRecalculeTriggeredWhenRetrieved)
                            {
                                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: RetrieveX2ServerPassingRecordsForInProgressRaceAsync"}{Environment.NewLine}", "WorkerLog.txt");
                                _isRecalculateRaceTriggered = true;
                            }

                            return passingRecordsToInsert.Count;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // The resend is stopped only here in this variant, which covers the normal
                    // path, the early returns and exceptions.
                    ScoringEngineGlobal.DecoderManager.MYLAPSX2Server?.StopResendingPassingRecords();
                }

                return 0;
            });
        }

        /// <summary>
        /// Moves the race start to a new time. Timeline records after that time are dropped, a
        /// green flag is recorded at the new start, and the race is marked for recalculation.
        /// </summary>
        public void TimelineMoveRaceStart(long microsecondsUTC)
        {
            _currentRaceSelectionRaceViewModel!.StartMicrosecondsUTC = microsecondsUTC;
            NotifyPropertyChanged(nameof(StartMicrosecondsUTC));
            StartMicrosecondsUTCChange = microsecondsUTC;

            // Keeps records strictly before the new start, plus those exactly at it of type
            // FirstRacingLapPassingLooporMovedStaggeredStart. They are sorted newest first, then
            // by type. For example, records at 5, at 10 of that type, at 10 of another type, and
            // at 12, moved to 10, keep only the first two, ordered 10 then 5.
            _raceTimelineRecordLiveViewModels = _raceTimelineRecordLiveViewModels.Where(x => x.MicrosecondsUTC < microsecondsUTC || (x.MicrosecondsUTC == microsecondsUTC && x.TimelineRecordType == TimelineRecordType.FirstRacingLapPassingLooporMovedStaggeredStart)).OrderByDescending(x => x.MicrosecondsUTC).ThenBy(x => x.TimelineRecordType).ToList();
            RefreshFilteredRaceTimelineRecordLiveViewModels();

            // The green flag is added after the trim, so the new start record survives the filter
            // above.
            AddFlagRaceTimelineRecord(FlagType.Green, microsecondsUTC);

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: TimelineMoveRaceStart"}{Environment.NewLine}", "WorkerLog.txt");
            _isRecalculateRaceTriggered = true;
        }

        /// <summary>
        /// Applies a flag change at microsecondsUTC. It does nothing without a current race, and it
        /// stops after the FlagType notification when the plan has no flag options. A timeline
        /// record is written only when isAddingTimelineRecord is set and a race is running. Sounds
        /// also depend on isAddingTimelineRecord, so a call with it false plays none.
        /// </summary>
        public void ChangeFlag(FlagType priorFlagType, FlagType flagType, long microsecondsUTC, bool isAddingTimelineRecord)
        {
            if (_currentRaceSelectionRaceViewModel == null)
            {
                return;
            }
            else
            {
                NotifyPropertyChanged(nameof(FlagType));
            }

            if (!PlanTypeHelper.IsFlagOptionsAvailable())
            {
                return;
            }

            if (isAddingTimelineRecord && ScoringEngineGlobal.IsRaceRunning)
            {
                AddFlagRaceTimelineRecord(flagType, microsecondsUTC);
            }

            // Leaving a yellow or red flag stores the running caution total on the race view
            // model. Caution time is therefore saved when a caution ends, whatever flag follows.
            if (priorFlagType == FlagType.Yellow || priorFlagType == FlagType.Red)
            {
                _currentRaceSelectionRaceViewModel.CautionMicroseconds = TotalCautionMicroseconds;
                NotifyPropertyChanged(nameof(IsInCaution));
                NotifyPropertyChanged(nameof(TotalCautionMicroseconds));
            }

            switch (flagType)
            {
                case FlagType.NotOverridden:
                    {
                        break;
                    }
                case FlagType.Green:
                    {
                        if (ScoringEngineGlobal.RaceSoundsGreenFlag)
                        {
                            if (isAddingTimelineRecord)
                            {
                                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsGreenFlag);
                            }
                        }

                        // Green closes the lineup flyout if it is open, because the toggle command
                        // flips its visibility.
                        if (IsRaceLineupFlyoutVisible)
                        {
                            raceLineupFlyoutToggleCommand_OnExecuting(null);
                        }

                        break;
                    }
                case FlagType.Yellow:
                    {
                        if (ScoringEngineGlobal.RaceSoundsYellowFlag)
                        {
                            if (isAddingTimelineRecord)
                            {
                                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsYellowFlag);
                            }
                        }

                        // Yellow and red open the lineup flyout if it is closed. They then build
                        // the lineup from positions before the flag time.
                        if (_isRaceLineupFlyoutVisible == false)
                        {
                            raceLineupFlyoutToggleCommand_OnExecuting(null);
                        }

                        GenerateRaceLineupBeforeMicrosecondsUTC(microsecondsUTC);
                        break;
                    }
                case FlagType.Red:
                    {
                        if (ScoringEngineGlobal.RaceSoundsRedFlag)
                        {
                            if (isAddingTimelineRecord)
                            {
                                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsRedFlag);
                            }
                        }

                        if (_isRaceLineupFlyoutVisible == false)
                        {
                            raceLineupFlyoutToggleCommand_OnExecuting(null);
                        }

                        GenerateRaceLineupBeforeMicrosecondsUTC(microsecondsUTC);
                        break;
                    }
                case FlagType.White:
                    {
                        break;
                    }
                case FlagType.Finish:
                    {
                        // Finish and gray close the flyout the same way green does. NotOverridden
                        // and white leave it as it is.
                        if (IsRaceLineupFlyoutVisible)
                        {
                            raceLineupFlyoutToggleCommand_OnExecuting(null);
                        }
                        break;
                    }
                case FlagType.Gray:
                    {
                        if (IsRaceLineupFlyoutVisible)
                        {
                            raceLineupFlyoutToggleCommand_OnExecuting(null);
                        }
                        break;
                    }
            }

            // The race state is refreshed and both broadcasts go out after the switch, so they
            // reflect the flyout and lineup changes. The announcement uses the display text of the
            // new flag.
            UpdateRaceState();

            BroadcastClockData();

            DeviceCenterBroadcastLiveRaceTimeSync();

            AddRaceAnnouncement(microsecondsUTC, DisplayHelper.FlagTypeDisplay(flagType));
        }

        /// <summary>
        /// Applies a light change for a lane. With isAdd it creates a stored timeline record and
        /// its live view model. Reaction times are then recalculated for every entry, but only once
        /// the race has a start time.
        /// </summary>
        public void ChangeLight(LightType priorLightType, LightType lightType, long laneNumber, long microsecondsUTC, bool isAdd)
        {
            if (!IsLightOptionsAvailable)
            {
                return;
            }

            if (isAdd)
            {
                // The new record is created with a null flag and the given light type and lane.
                // Its LightType and LaneNumber are then read back non-null for the live view
                // model.
                RaceTimelineRecord raceTimelineRecord = ScoringEngineGlobal.DataManager.CreateRaceTimelineRecord(_currentRaceSelectionRaceViewModel!.RaceLID, null, lightType, laneNumber, microsecondsUTC);

                RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel = new RaceTimelineRecordLiveViewModel(raceTimelineRecord, this, raceTimelineRecord.LightType!.Value, raceTimelineRecord.LaneNumber!.Value, raceTimelineRecord.MicrosecondsUTC);
                AddRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);
            }

            if (_currentRaceSelectionRaceViewModel!.StartMicrosecondsUTC == null)
            {
                return;
            }

            // Iterates over array copies of the entries and timeline records, so changes to those
            // collections during the calculation do not disturb the loop.
            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels!.ToArray())
            {
                TimingEngineManager.CalculateReactionTime(raceEntryLiveViewModel, StartType, _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value, RaceTimelineRecordLiveViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList());
            }
        }

        /// <summary>
        /// Detects a race that was started but neither completed nor ended. A pre-triggered start
        /// resumes without asking. Otherwise the user chooses: Yes resumes from the stored start
        /// time, and No clears the race.
        /// </summary>
        public void RaceInProgressCheck()
        {
            if (_currentRaceSelectionRaceViewModel!.IsComplete == false && _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC != null && _currentRaceSelectionRaceViewModel.EndMicrosecondsUTC == null)
            {
                if (_currentRaceSelectionRaceViewModel.IsStartPreTriggered || ScoringEngineGlobal.ShowYesNoQuestionMessage("Race Recovery", "It looks like this race was started but not finished.  Would you like to attempt to resume the race (selecting No will false start and reset the race)?"))
                {
                    StartInProgressRace(_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value);
                }
                else
                {
                    ClearInProgressRace();
                }
            }
        }

        /// <summary>
        /// Wipes the results of every entry in the current race in one context and one SaveChanges.
        /// It then resets the start type, the pre-trigger flag and the start time, and persists the
        /// race, so it no longer counts as started.
        /// </summary>
        public void ClearInProgressRace()
        {
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLID(_currentRaceSelectionRaceViewModel!.RaceLID);

            using (ScoringEngineDbContext dataContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                RaceHelper.ClearRaceEntriesOfRaceResults(raceEntries, dataContext);
                dataContext.SaveChanges();
            }

            _currentRaceSelectionRaceViewModel.StartType = null;
            _currentRaceSelectionRaceViewModel.IsStartPreTriggered = false;
            _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC = null;
            ScoringEngineGlobal.DataManager.UpdateRace(_currentRaceSelectionRaceViewModel.Race);
        }

        /// <summary>
        /// Resumes a race at a given start time. Nothing happens when practice or a race is already
        /// running, or when registered entries exceed the plan limit. For example, with a limit of
        /// 10, 10 registrations are allowed and 11 show the limit dialog. These guards return
        /// before the waiting request is raised. The method itself ends with the matching
        /// availability request.
        /// </summary>
        public void StartInProgressRace(long startMicrosecondsUTC)
        {
            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                return;
            }

            if (ScoringEngineGlobal.IsRaceRunning)
            {
                return;
            }

            if (ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(ScoringEngineGlobal.SelectedEvent!.LID).Where(x => x.IsRegistered).Count() > PlanTypeHelper.GetEventRegistrationLimitPerEvent())
            {
                PlanTypeHelper.ShowRaceStartNotAllowedBecauseOfEventRegistrationLimitDialog();
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            ScoringEngineGlobal.OnRaceStart(startMicrosecondsUTC);
            IsStartEnabled = false;
            IsStartQueuedStaggeredStartsEnabled = true;
            IsFalseStartEnabled = true;
            IsFinishRaceEnabled = true;
            // Whether the next race can be started or false-started is computed, not assumed,
            // unlike the fixed true and false values around it.
            IsStartNextRaceEnabled = IsNextRaceStartable();
            IsFalseStartNextRaceEnabled = IsNextRaceFalseStartable();
            IsCautionFlagsEnabled = true;
            IsLightsEnabled = true;
            IsSettingsFlyoutTabsEnabled = true;
            UpdateDragRaceResultVisibility();
            _isDecoderDisconnectDetected = false;
            _isX2ServerDisconnectDetected = false;

            // Keeps only lap and passing records: first and qualifying passing-loop, manual lap
            // count, and moved staggered start. Flag and light records from before the restart are
            // dropped.
            RaceTimelineRecordLiveViewModels = RaceTimelineRecordLiveViewModels.Where(x => x.TimelineRecordType == TimelineRecordType.FirstRacingLapPassingLoop || x.TimelineRecordType == TimelineRecordType.QualifyingRacingLapPassingLoop || x.TimelineRecordType == TimelineRecordType.ManualLapCountEntered || x.TimelineRecordType == TimelineRecordType.FirstRacingLapPassingLooporMovedStaggeredStart).ToList();

            // The green flag is placed at the race's stored start time. Its position in the
            // timeline comes from that field, not from the startMicrosecondsUTC argument.
            AddFlagRaceTimelineRecord(FlagType.Green, _currentRaceSelectionRaceViewModel!.StartMicrosecondsUTC!.Value);

            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels!.ToArray())
            {
                raceEntryLiveViewModel.StartRace(true);
            }

            // A staggered start waits for every entry to pass the loop. Every other start type
            // goes straight to racing.
            if (StartType == StartType.Staggered)
            {
                _raceState = RaceState.StaggeredStartAwaitingAllToPassLoop;
            }
            else
            {
                _raceState = RaceState.Racing;
            }
            UpdateRaceState();

            ScoringEngineGlobal.OnRaceRunningChange(true);

            NotifyPropertyChanged(nameof(IsRaceRunning));

            ShowTimeUntilStartIfAvailable();

            // Both broadcast timestamps are seeded with the start time converted to local time, so
            // broadcast timing counts from the race start.
            _broadcastLastSecondUpdateSent = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(_currentRaceSelectionRaceViewModel!.StartMicrosecondsUTC!.Value);
            _broadcastLastDateTimeSent = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(_currentRaceSelectionRaceViewModel!.StartMicrosecondsUTC!.Value);

            if (ScoringEngineGlobal.BroadcastIsAutoStart)
            {
                if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
                {
                    Task.Run(() => LiveDataHelper.StartLiveData(false));
                }
            }

            // The null-conditional makes a missing worker compare as null, and null == false is
            // false, so no broadcast starts in that case.
            if (ScoringEngineGlobal.AlvedorBroadcastIsAutoStart)
            {
                if (ScoringEngineGlobal.AlvedorBroadcastWorker?.IsBroadcasting == false)
                {
                    Task.Run(() => AlvedorLiveDataHelper.StartLiveData(false));
                }
            }

            StartRaceRVAPublish();

            // Top-driver announcements are timed from now. The all-finished announcement is
            // re-armed for this race.
            _lastTopDriversAnnouncedMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
            _isAllDriversFinishedAnnounced = false;

            BroadcastAllRaceData();

            DeviceCenterBroadcastLiveRaceState();

            LoadRacesIntoRaceBrowserRaceViewModels();

            ShowRaceTool(_raceSetting!.ToolWhenRaceStarted);

            // Both retrievals run one after the other without being awaited, so passings missed
            // while the desk was down are pulled in the background. Each one that stores records
            // sets the recalculation flag again.
            _ = RetrieveDecoderPassingRecordsForInProgressRaceAsync(null, true).ContinueWith(t => RetrieveX2ServerPassingRecordsForInProgressRaceAsync(null, true)).Unwrap();

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: StartInProgressRace"}{Environment.NewLine}", "WorkerLog.txt");
            // The race is marked for recalculation at once. The background retrievals set this
            // flag again if they store records.
            _isRecalculateRaceTriggered = true;

            ScoringEngineGlobal.OnAvailableRequest();
        }
    }
}
