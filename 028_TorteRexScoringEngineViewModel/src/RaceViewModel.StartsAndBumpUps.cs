/*
 * Handles the operator actions around starting, false-starting and finishing a race, and the timed
 * announcements made while it runs. For staggered starts, a list of spoken callouts is built and
 * played on a background task; FalseStartRace cancels that task through the shared
 * _calloutStaggeredStartCancellationTokenSource field. The countdown method plays ticks or spoken
 * numbers and then waits a fixed or random start delay before returning to its caller.
 * AnnounceTimeRemaining compares the current remaining time with the value saved from its previous
 * call in _lastRaceTimeRemaining, so it has to be called repeatedly as the clock runs. Bump-up
 * finishing picks a path by main type, adds the flagged winners to their target races, reports the
 * result, then reloads the current race.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region Private Methods

        /// <summary>
        /// The callout texts are built up front on the calling thread, so the background task
        /// speaks a fixed snapshot of the entries. For non-staggered starts, or when callouts are
        /// turned off, no task is created and the three callout fields keep their earlier values.
        /// </summary>
        private void GenerateStaggeredStartCalloutTask()
        {
            if (StartType != StartType.Staggered) //This should only happen for staggered starts
            {
                return;
            }

            if (!_eventRaceClassSetting.IsStaggeredStartCalloutAnnounced)
            {
                return;
            }

            var callouts = new List<string>();
            // ToArray iterates a snapshot of the entries. The two checks compare the same setting,
            // so each entry adds at most one callout. Any other audio type leaves the list empty,
            // and the task then only sleeps through the initial delay.
            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                if (_eventRaceClassSetting.StaggeredStartCalloutAudioType == StaggeredStartCalloutAudioType.DriverName)
                {
                    callouts.Add(raceEntryLiveViewModel.Driver.PhoneticName);
                }
                if (_eventRaceClassSetting.StaggeredStartCalloutAudioType == StaggeredStartCalloutAudioType.VehicleType)
                {
                    // When permanent numbers are visible, the callout is the vehicle-type text
                    // followed by the permanent number. Otherwise it uses the car number.
                    if (IsPermanentNumberVisible)
                    {
                        callouts.Add($"{DisplayHelper.VehicleTypeDisplay(false, false)} {raceEntryLiveViewModel.PermanentNumber}");
                    }
                    else
                    {
                        callouts.Add($"{DisplayHelper.VehicleTypeDisplay(false, false)} {raceEntryLiveViewModel.CarNumber}");
                    }
                }
            }

            // Both settings hold seconds, and the task multiplies them by 1000 before sleeping.
            // For example, 2.5 becomes Math.Round(2500) = 2500 ms.
            var delayBeforeStartMilliseconds = _eventRaceClassSetting.StaggeredStartCalloutDelayBeforeStartSeconds;
            var delayBetweenDriversMilliseconds = _eventRaceClassSetting.StaggeredStartCalloutDelayBetweenDriversSeconds;

            // A fresh token source is stored in a field so FalseStartRace can cancel the callouts.
            // The token is also handed to the Task constructor.
            _calloutStaggeredStartCancellationTokenSource = new CancellationTokenSource();
            _calloutStaggeredStartCancellationToken = _calloutStaggeredStartCancellationTokenSource.Token;
            // Thread.Sleep holds one pool thread for the whole sequence. Cancellation is only
            // checked before each callout, so a cancel during a sleep takes effect at the next
            // check. With three drivers, a 3 s start delay and 2 s between drivers, the callouts
            // come at about 3 s, 5 s and 7 s.
            _calloutStaggeredStartTask = new Task(() =>
            {
                Thread.Sleep((int)Math.Round(delayBeforeStartMilliseconds * 1000));
                foreach (var callout in callouts)
                {
                    //Check to see if we have cancelled and want to halt the callouts
                    if (_calloutStaggeredStartCancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately($"{callout}");
                    Thread.Sleep((int)Math.Round(delayBetweenDriversMilliseconds * 1000));
                }
            }, _calloutStaggeredStartCancellationToken);
            _calloutStaggeredStartTask.Start();
        }

        /// <summary>
        /// Ticks play countdownTicks - 1 times with a delay after each, then the final tick plays
        /// without a trailing delay, and then the start delay runs. Example: 3 ticks, a 1 s tick
        /// delay and the Announcer type say "3", wait 1 s, "2", wait 1 s, "1", then wait the start
        /// delay. Because the method is awaited, the caller's next step waits for the whole
        /// sequence.
        /// </summary>
        private async Task PlayCountdownToStartRaceTonesAsync(CountdownAudioType countdownAudioType,long countdownTicks,decimal countdownTickDelaySeconds,bool isStartDelayRandom,decimal startDelayRandomFromSeconds,decimal startDelayRandomToSeconds,decimal startDelaySeconds)
        {
            try
            {
                //Pause for countdown ticks
                //Pause for static start delay
                //Pause for random start delay

                if (CountdownTicks > 0)
                {
                    for (int i = 0; i < countdownTicks - 1; i++)
                    {
                        switch (countdownAudioType)
                        {
                            case CountdownAudioType.Sounds:
                                {
                                    // A sounds countdown stays silent when the global countdown
                                    // sound setting is off, but the tick delays still run.
                                    if (ScoringEngineGlobal.RaceSoundsCountdownToStart)
                                    {
                                        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsCountdownToStart);
                                    }
                                    break;
                                }
                            case CountdownAudioType.Announcer:
                                {
                                    // i0 counts down from countdownTicks. With 3 ticks, i = 0 says
                                    // "3" and i = 1 says "2".
                                    var i0 = countdownTicks - i;
                                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately($"{i0}");
                                    break;
                                }
                            default:
                                break;
                        }

                        await Task.Delay((int)Math.Round(countdownTickDelaySeconds * 1000));
                    }
                    // The last tick is played outside the loop so no tick delay follows it. The
                    // announcer version always says "1" here.
                    switch (countdownAudioType)
                    {
                        case CountdownAudioType.Sounds:
                            {
                                if (ScoringEngineGlobal.RaceSoundsCountdownToStart)
                                {
                                    ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsCountdownToStart);
                                }
                                break;
                            }
                        case CountdownAudioType.Announcer:
                            {
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("1");
                                break;
                            }
                        default:
                            break;
                    }
                }

                // The fixed delay is the default. For example, 1.5 s becomes 1500 ms.
                var startDelayMilliseconds = (int)Math.Round(startDelaySeconds * 1000);
                if (isStartDelayRandom)
                {
                    // Random.Next excludes its upper bound, so a 2 to 4 s range gives 2000 to 3999
                    // ms, and equal bounds give exactly the lower value. When the range check
                    // fails, the delay is 1000 ms.
                    if (startDelayRandomFromSeconds <= StartDelayRandomToSeconds)
                    {
                        var rand = new Random();
                        var startDelayRandomFromMilliseconds = (int)Math.Round(startDelayRandomFromSeconds * 1000);
                        var startDelayRandomToMilliseconds = (int)Math.Round(startDelayRandomToSeconds * 1000);
                        startDelayMilliseconds = rand.Next(startDelayRandomFromMilliseconds, startDelayRandomToMilliseconds);
                    }
                    else
                    {
                        startDelayMilliseconds = 1000;
                    }
                }
                await Task.Delay(startDelayMilliseconds);
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so the returned task completes normally
                // and the caller goes on as if the countdown had finished.
                Logging.Logger.LogAndSend("PlayCountdownToStartRaceTones Error", e.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Starts every entry whose queue checkbox is checked, all at the single timestamp
        /// microsecondsUTC. It returns silently unless the start is staggered, the race is running
        /// and at least one entry is queued.
        /// </summary>
        private void StartQueuedStaggeredStarts(long microsecondsUTC)
        {
            if (StartType != StartType.Staggered) //This should only happen for staggered starts
            {
                return;
            }

            if (!IsRaceRunning)
            {
                return;
            }

            if (!_raceEntryLiveViewModels.Where(x => x.IsQueueStaggeredStartCheckboxChecked).Any())
            {
                return;
            }

            if (ScoringEngineGlobal.RaceSoundsStartOfTheRace)
            {
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsStartOfTheRace);
            }

            // The IDs are collected before any manual laps are recorded. The same checkbox filter
            // then picks the entries that get laps below.
            var raceEntryLIDsRequestedToStart = _raceEntryLiveViewModels.Where(x => x.IsQueueStaggeredStartCheckboxChecked).Select(x => x.RaceEntryLID).ToList();

            //Create race timeline records...
            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.Where(x => x.IsQueueStaggeredStartCheckboxChecked).ToArray())
            {
                // Each queued entry gets a manual lap stamped with the same microsecondsUTC, so
                // all of them start at the same instant.
                AddManualLap(raceEntryLiveViewModel.ManualNumber, microsecondsUTC, true, false, false);
            }

            // The child is sent the same ID list and timestamp that were used locally.
            ServiceHelper.SendChildStartQueuedStaggeredStartsRequest(raceEntryLIDsRequestedToStart, microsecondsUTC);
        }

        /// <summary>
        /// The confirmation is asked before the state check. In any other state the method returns
        /// after the prompt without changing anything.
        /// </summary>
        private void FalseStartRace(bool bypassPrompt)
        {
            if (!bypassPrompt)
            {
                var warningAdd = string.Empty;
                // The loop stops at the first entry that has adjustments. Only that case adds the
                // warning suffix.
                foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels)
                {
                    if (raceEntryLiveViewModel.RaceAdjustmentViewModels.Count > 0)
                    {
                        warningAdd = "  Adjustments will not be removed.";
                        break;
                    }
                }

                if (!ScoringEngineGlobal.ShowYesNoWarningMessage("False Start", "Are you sure you would like to false start the race?  All race data will be lost." + warningAdd))
                {
                    return;
                }
            }

            if (
               !(_raceState == RaceState.StaggeredStartAwaitingAllToPassLoop
               || _raceState == RaceState.Racing
               || _raceState == RaceState.RaceTimerFinishedWaitingForDrivers)
               )
            {
                return;
            }

            // The stored timeline records for the race are deleted in bulk and the in-memory list
            // is cleared. A single RaceFalseStart record is then added, so the timeline afterwards
            // holds only the false start.
            var raceTimelineRecords = ScoringEngineGlobal.DataManager.GetRaceTimelineRecordsByRaceLID(_currentRaceSelectionRaceViewModel.RaceLID);
            ScoringEngineGlobal.DataManager.BulkDeleteRaceTimelineRecords(raceTimelineRecords);
            _raceTimelineRecordLiveViewModels.Clear();
            RefreshFilteredRaceTimelineRecordLiveViewModels();

            var raceTimelineRecordLiveViewModel = new RaceTimelineRecordLiveViewModel(this,
                                                                                      TimingEngine.Enums.TimelineRecordType.RaceFalseStart,
                                                                                      TimeHelper.MicrosecondsUTCNow,
                                                                                      true,
                                                                                      true,
                                                                                      null, null, null, null, null, null, null, null, null, false,
                                                                                      "Race False Start", null, null, null, null, null);

            AddRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);

            // Staggered callouts that are still running are cancelled. The task stops at its next
            // token check.
            if (_calloutStaggeredStartTask != null && !_calloutStaggeredStartTask.IsCompleted)
            {
                if (_calloutStaggeredStartCancellationTokenSource != null)
                {
                    _calloutStaggeredStartCancellationTokenSource.Cancel();
                }
            }

            ScoringEngineGlobal.DecoderManager.FalseStartRace();

            //Reset any cautions back to Green...
            if (IsInCaution)
            {
                // The sound player is switched off around the green flag command so clearing the
                // caution makes no sound. Afterwards it is set back to its earlier value, not
                // forced on.
                var wasWorkerEnabled = ScoringEngineGlobal.SoundPlayerWorker.IsEnabled;
                ScoringEngineGlobal.SoundPlayerWorker.IsEnabled = false;
                greenFlagCommand_OnExecuting(null);
                ScoringEngineGlobal.SoundPlayerWorker.IsEnabled = wasWorkerEnabled;
            }

            DecoderHelper.SaveRecordsToDatabase();

            ScoringEngineGlobal.OnRaceRunningChange(false);
            NotifyPropertyChanged("IsRaceRunning");

            ShowTimeUntilStartIfAvailable();
            ScoringEngineGlobal.OnWaitingRequest();
            ScoringEngineGlobal.OnRaceFalseStart();

            //FalseStart
            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                raceEntryLiveViewModel.FalseStart();
            }

            // After the race is cleared, the pre-trigger flag, start time and caution time are
            // reset, so the next start begins without earlier timing.
            RaceHelper.ClearRace(_currentRaceSelectionRaceViewModel.Race, null);

            CurrentRaceSelectionRaceViewModel.IsStartPreTriggered = false;
            CurrentRaceSelectionRaceViewModel.StartMicrosecondsUTC = null;
            CurrentRaceSelectionRaceViewModel.CautionMicroseconds = null;

            LoadSettingsClearUnknownTransponders();
            SortAndAssignAndRefreshRaceEntryLiveViewModels(false);

            // After a false start, Start is the only current-race control left enabled. The
            // next-race buttons are recomputed from the race list.
            IsStartEnabled = true;
            IsStartQueuedStaggeredStartsEnabled = false;
            IsFalseStartEnabled = false;
            IsFinishRaceEnabled = false;
            IsStartNextRaceEnabled = IsNextRaceStartable();
            IsFalseStartNextRaceEnabled = IsNextRaceFalseStartable();
            IsCautionFlagsEnabled = false;
            IsLightsEnabled = false;
            _isDragRaceFinished = false;
            UpdateDragRaceResultVisibility();

            // A rounds reload that was requested during the race runs now, once.
            if (_refreshRoundsRacesOnceFinished)
            {
                _refreshRoundsRacesOnceFinished = false;
                LoadRounds();
            }

            // These one-shot flags are reset so the forced start, the first-passing start and the
            // first-two-laps check can trigger again on the next start.
            _isForcedStartTripped = false;
            _isStartOnFirstPassingTripped = false;
            _isFirstTwoLapsBrokenCheckDone = false;
            ClearRaceAnnouncements();

            // The broadcasts run after every field has been reset, so listeners receive the
            // cleared state. OnAvailableRequest is raised last.
            BroadcastAllRaceData();
            BroadcastClockData();
            BroadcastAllDriverData();
            BroadcastEstimatedPositionDataDriverChanges(true);
            BroadcastSeriesPointsDataChanges();
            DeviceCenterBroadcastLiveRaceState();
            DeviceCenterBroadcastLiveRaceEntries(false, null, false);
            DeviceCenterBroadcastLiveEstimatedPosition(false);
            FalseStartRaceRVAPublish();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// This sets the lastRaceTimeRemaining variable.
        /// </summary>
        private void AnnounceTimeRemaining()
        {
            // Non-timed races make no announcements, but they still update _lastRaceTimeRemaining
            // at the end.
            if (LengthType == LengthType.Timed)
            {
                //=======================================
                //AnnounceMinutesRemaining

                if (ScoringEngineGlobal.IsRaceClockMinutesRemainingAnnounced)
                {
                    // Minutes are rounded up: 4:30 left counts as 5 and 3:59 counts as 4. Going
                    // from 4:01 to 3:59 runs the loop once with i = 5.
                    var lastTestRaceTimeRemainingTotalMinutes = (int)Math.Ceiling(_lastRaceTimeRemaining.TotalMinutes);
                    var testRaceTimeRemainingTotalMinutes = (int)Math.Ceiling(_raceTimeRemaining.TotalMinutes);

                    if (lastTestRaceTimeRemainingTotalMinutes != testRaceTimeRemainingTotalMinutes)
                    {
                        for (int i = lastTestRaceTimeRemainingTotalMinutes; i > testRaceTimeRemainingTotalMinutes; i--)
                        {
                            // Traces: with the starting minute set to 5, moving from 4:01 to 3:59
                            // gives i = 5 and says "4 minutes left". Moving from 1:01 to 0:59
                            // gives i = 2 and says "1 minute left". Moving from 0:01 to 0 gives i
                            // = 1, which matches neither branch.
                            if (i > 2 && ScoringEngineGlobal.RaceClockMinutesRemainingAnnouncedStartingAtMinute >= testRaceTimeRemainingTotalMinutes)
                            {
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately($"{testRaceTimeRemainingTotalMinutes} minutes left");
                            }
                            else if (i > 1 && ScoringEngineGlobal.RaceClockMinutesRemainingAnnouncedStartingAtMinute >= testRaceTimeRemainingTotalMinutes)
                            {
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately($"1 minute left");
                            }
                        }
                    }
                }

                //=======================================
                //AnnounceCountdown15Seconds

                if (ScoringEngineGlobal.IsRaceClockAnnounceFifteenSecondIntervals)
                {
                    // Each threshold fires only in the call where the time crosses it. For
                    // example, 46.2 s then 45.9 s says "45 seconds left". Because of the else-if
                    // chain, at most one of these is spoken per call.
                    if (_lastRaceTimeRemaining >= TimeSpan.FromSeconds(46) && TimeSpan.FromSeconds(46) > _raceTimeRemaining)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("45 seconds left");
                    }
                    else if (_lastRaceTimeRemaining >= TimeSpan.FromSeconds(31) && TimeSpan.FromSeconds(31) > _raceTimeRemaining)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("30 seconds left");
                    }
                    else if (_lastRaceTimeRemaining >= TimeSpan.FromSeconds(16) && TimeSpan.FromSeconds(16) > _raceTimeRemaining)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("15 seconds left");
                    }
                }

                //=======================================
                //AnnounceSecondsRemaining

                var lastRaceTimeRemainingTotalSeconds = Math.Floor(_lastRaceTimeRemaining.TotalSeconds);
                // Floor turns 5.7 s into 5. A number is spoken when the whole second drops, is at
                // or below the configured start, and is at least 1, so zero is never spoken. With
                // a start of 10, moving from 11.0 to 10.9 says "10".
                var raceTimeRemainingTotalSeconds = Math.Floor(_raceTimeRemaining.TotalSeconds);

                if (ScoringEngineGlobal.IsRaceFinishCountdownSecondsAnnounced
                       && ScoringEngineGlobal.RaceFinishCountdownSecondsAnnouncedStart >= raceTimeRemainingTotalSeconds
                       && lastRaceTimeRemainingTotalSeconds > raceTimeRemainingTotalSeconds
                       && raceTimeRemainingTotalSeconds >= 1)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately($"{raceTimeRemainingTotalSeconds}");
                }
            }

            // This is stored last so the next call compares against this call's value, including
            // for non-timed races.
            _lastRaceTimeRemaining = _raceTimeRemaining;
        }

        /// <summary>
        /// Letter and Ladder mains share one path. Any other main type does nothing.
        /// </summary>
        private void FinishBumpUps(bool bypassPrompt)
        {
            var mainType = _eventRaceClassSetting.MainType;
            switch (mainType)
            {
                case MainType.Letter:
                    FinishBumpUpsForLetterOrLadderMain(bypassPrompt);
                    break;

                case MainType.Ladder:
                    FinishBumpUpsForLetterOrLadderMain(bypassPrompt);
                    break;

                case MainType.Bracket:
                    FinishBumpUpsForBracketMain(bypassPrompt);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Adds the entries flagged IsBumpUp to every target race returned for the current race,
        /// and builds one report section per target race. It then queues the lineup, optionally
        /// prints and archives it, and reloads the current race.
        /// </summary>
        private void FinishBumpUpsForLetterOrLadderMain(bool bypassPrompt)
        {
            var reportMessage = string.Empty;
            var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
            var bumpUpToRaces = RaceHelper.GetBumpUpToRaces(_currentRaceSelectionRaceViewModel.RaceLID);
            if (bumpUpToRaces != null && bumpUpToRaces.Count > 0)
            {
                foreach (var bumpUpToRace in bumpUpToRaces)
                {
                    var bumpUpToRaceClass = ScoringEngineGlobal.DataManager.GetRaceClass(bumpUpToRace.RaceClassLID);
                    reportMessage += string.Format("{0} bumped to Race #{1} ({2} {3}):\n", DisplayHelper.DriverDisplay(true, true, false), bumpUpToRace.OrderNumber, bumpUpToRaceClass.Name, DisplayHelper.RaceInformationDisplay(bumpUpToRace, true));

                    // The winner list is rebuilt for each target race, so every target race
                    // receives all flagged entries.
                    var raceEntryLiveViewModelWinners = _raceEntryLiveViewModels.Where(x => x.IsBumpUp).ToList();
                    var raceEntriesCreated = RaceHelper.AddBumpUpsToRace(_currentRaceSelectionRaceViewModel.RaceLID, bumpUpToRace.LID, raceEntryLiveViewModelWinners);
                    foreach (var raceEntryLiveViewModelWinner in raceEntryLiveViewModelWinners.ToArray())
                    {
                        // Created entries are matched to winners by event registration LID. A
                        // winner with no match is reported as needing to be added by hand.
                        var raceEntryCreated = raceEntriesCreated.Where(x => x.EventRegistrationLID == raceEntryLiveViewModelWinner.EventRegistration.LID).FirstOrDefault();
                        if (raceEntryCreated != null)
                        {
                            if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.FPV)
                            {
                                // For FPV, the report shows the new entry's frequency and adds
                                // "CHANGED" when it differs from the winner's current frequency.
                                // The lookup can yield null if the event has no matching
                                // frequency.
                                var eventFPVFrequency = eventFPVFrequencies.Where(x => x.Frequency == raceEntryCreated.VideoFrequency).FirstOrDefault();
                                reportMessage += $"{raceEntryLiveViewModelWinner.DriverName}  [Frequency: {DisplayHelper.EventFPVFrequencyFullDisplay(eventFPVFrequency)} {(raceEntryLiveViewModelWinner?.VideoFrequency == raceEntryCreated.VideoFrequency ? string.Empty : "CHANGED")}]\n";
                            }
                            else
                            {
                                // For other editions, the report shows the start position and the
                                // number. The permanent number is used when the event uses
                                // permanent car numbers; otherwise it is the new entry's car
                                // number.
                                reportMessage += $"{raceEntryLiveViewModelWinner.DriverName}  [Position: {raceEntryCreated.OrderNumber} {DisplayHelper.VehicleTypeDisplay(true, false)} Number: {(ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers ?? false ? raceEntryLiveViewModelWinner.PermanentNumber : raceEntryCreated.CarNumber.ToString())}]\n";
                            }
                        }
                        else
                        {
                            reportMessage += $"{raceEntryLiveViewModelWinner.DriverName} was NOT added and will need to be added manually\n";
                        }
                    }

                    reportMessage += Environment.NewLine;
                } }

            // The report is non-empty whenever at least one target race exists, since each one
            // adds a header line.
            if (!bypassPrompt && reportMessage != string.Empty)
            {
                ScoringEngineGlobal.ShowInformationMessage("Finish Bump-Ups", reportMessage);
            }

            // The lineup for the current round is queued whether or not any bump-ups happened.
            CloudHelper.QueueLineup(_currentRound.LID);

            //Send Bump up race to PR Printing, Archiving
            if (bumpUpToRaces != null && bumpUpToRaces.Count() > 0)
            {
                if (ScoringEngineGlobal.IsLineupBumpUpsAutoPrinting)
                {
                    PrintLineups(bumpUpToRaces.Select(x => x.LID).ToList());
                }

                if (ScoringEngineGlobal.IsLineupArchived)
                {
                    ArchiveLineups(bumpUpToRaces.Select(x => x.LID).ToList());
                }
            }

            // The current race is reloaded so its view reflects the bump-ups, and then the child
            // is told to finish its bump-ups as well.
            LoadRace(_currentRaceSelectionRaceViewModel);
            ServiceHelper.SendChildForceBumpUpFinishRequest();
        }
        #endregion Private Methods
    }
}
