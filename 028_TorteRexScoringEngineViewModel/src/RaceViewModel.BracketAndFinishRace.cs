/*
 * Finishes a live race and, for bracket races, moves drivers into their next bracket races.
 * FinishRaceAsync is the entry point. It uses a busy flag to block overlapping calls, checks the
 * race state through CanTheRaceBeFinished, and asks for confirmation unless AreAllDriversFinished
 * holds. It then recalculates or pulls late passing records when needed, completes the race, and
 * sets the next state and broadcasts it. FinishBumpUpsForBracketMain is separate. It splits the
 * live entries by their IsBumpUp flag into the winners' and losers' next races, reports what was
 * created, queues lineups, and reloads the current race.
 */
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.TimeTable;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region Private Methods

        /// <summary>
        /// Places every live entry flagged IsBumpUp into the winners' next race and every other
        /// entry into the losers' next race, using the bracket position of the current race. The
        /// operator sees one summary message unless bypassPrompt is true, and the message is also
        /// skipped when neither next race exists.
        /// </summary>
        private void FinishBumpUpsForBracketMain(bool bypassPrompt)
        {
            #region Cached Data

            // Despite its name, this collects both the winners' and the losers' sections. If
            // neither next race is found it stays empty, and that suppresses the message below.
            string winnerInformationMessage = string.Empty;

            (BracketRoundType? winnerNextBracketMainRoundType, long? winnerNextBracketMainRoundOrderNumber, long? winnerNextBracketMainRaceOrderNumber, BracketRoundType? loserNextBracketMainRoundType, long? loserNextBracketMainRoundOrderNumber, long? loserNextBracketMainRaceOrderNumber) = BracketHelper.GetBracketBumpUpInfoForCurrentRace(_eventRaceClassSetting.BracketType, _eventRaceClassSetting.BracketNumberOfInitialRaces, _currentRaceSelectionRaceViewModel.Race);

            // Either lookup may return null. The matching block below is then skipped and that
            // race is left out of the lineup queue.
            Race winnerNextRace = BracketHelper.GetRaceActiveByRaceClassMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(_currentRound.LID, _eventRaceClassSetting.RaceClassLID, winnerNextBracketMainRoundType, winnerNextBracketMainRoundOrderNumber, winnerNextBracketMainRaceOrderNumber);
            Race loserNextRace = BracketHelper.GetRaceActiveByRaceClassMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(_currentRound.LID, _eventRaceClassSetting.RaceClassLID, loserNextBracketMainRoundType, loserNextBracketMainRoundOrderNumber, loserNextBracketMainRaceOrderNumber);

            // Event frequencies are loaded once, before both loops, so each created entry's
            // VideoFrequency can be shown in its event display form.
            List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
            FPVFrequency[] fpvFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency().ToArray();

            #endregion

            // When no winners' next race exists, the flagged entries are not added anywhere.
            if (winnerNextRace != null)
            {
                #region Set Information

                RaceClass winnerNextRaceClass = ScoringEngineGlobal.DataManager.GetRaceClass(winnerNextRace.RaceClassLID);
                winnerInformationMessage += $"Winning {DisplayHelper.DriverDisplay(false, false)} advance to race #{winnerNextRace.OrderNumber}\n({winnerNextRaceClass.Name} {DisplayHelper.RaceInformationDisplay(winnerNextRace, true)}):\n";

                #endregion

                // The winners and the losers come from the same live list with opposite IsBumpUp
                // filters, so each live entry falls into exactly one of the two groups.
                List<RaceEntryLiveViewModel> raceEntryLiveViewModelsToBeBumpedUp = _raceEntryLiveViewModels.Where(x => x.IsBumpUp).ToList();
                // The helper returns the entries it created. Each driver is matched back to its
                // created entry by EventRegistrationLID, because the returned list can hold fewer
                // entries than were requested.
                List<RaceEntry> raceEntriesCreated = RaceHelper.AddBumpUpsToRace(_currentRaceSelectionRaceViewModel.RaceLID, winnerNextRace.LID, raceEntryLiveViewModelsToBeBumpedUp);

                // Iterates over a copy of the list, so the loop does not run over the list passed
                // to the helper.
                foreach (RaceEntryLiveViewModel raceEntryLiveViewModelWinner in raceEntryLiveViewModelsToBeBumpedUp.ToArray())
                {
                    #region Validation

                    // A null match means no entry was created for this driver, and the message
                    // asks the operator to add it by hand.
                    RaceEntry raceEntryCreated = raceEntriesCreated.Where(x => x.EventRegistrationLID == raceEntryLiveViewModelWinner.EventRegistration.LID).FirstOrDefault();
                    if (raceEntryCreated != null)
                    {
                        #region Set Information

                        // FPV events show the frequency the driver was given. "CHANGED" is
                        // appended when it differs from the frequency the driver had in the race
                        // just run.
                        if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.FPV)
                        {
                            EventFPVFrequency eventFPVFrequency = eventFPVFrequencies.Where(x => x.Frequency == raceEntryCreated.VideoFrequency).FirstOrDefault();
                            winnerInformationMessage += $"{raceEntryLiveViewModelWinner.DriverName}  [Frequency: {DisplayHelper.EventFPVFrequencyFullDisplay(eventFPVFrequency)} {(raceEntryLiveViewModelWinner?.VideoFrequency == raceEntryCreated.VideoFrequency ? string.Empty : "CHANGED")}]\n";
                        }
                        else
                        {
                            // Shows the permanent number when the event uses permanent car
                            // numbers. With no selected event, GetValueOrDefault yields false and
                            // the created entry's CarNumber is used.
                            winnerInformationMessage += $"{raceEntryLiveViewModelWinner.DriverName}  [Position: {raceEntryCreated.OrderNumber} {DisplayHelper.VehicleTypeDisplay(true, false)} Number: {((ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers).GetValueOrDefault() ? raceEntryLiveViewModelWinner.PermanentNumber : raceEntryCreated.CarNumber.ToString())}]\n";
                        }

                        #endregion
                    }
                    else
                    {
                        // The driver stays listed in the summary so the operator can see who was
                        // left out.
                        winnerInformationMessage += $"{raceEntryLiveViewModelWinner.DriverName} was NOT added and will need to be added manually\n";
                    }

                    #endregion
                }
            }

            // Mirrors the winners' block for the non-flagged entries, and appends its text to the
            // same message after a blank line.
            if (loserNextRace != null)
            {
                #region Set Information

                RaceClass loserNextRaceClass = ScoringEngineGlobal.DataManager.GetRaceClass(loserNextRace.RaceClassLID);
                winnerInformationMessage += $"\nLosing {DisplayHelper.DriverDisplay(false, false)} move to race #{loserNextRace.OrderNumber}\n({loserNextRaceClass.Name} {DisplayHelper.RaceInformationDisplay(loserNextRace, true)}):\n";

                #endregion

                // Losers are every entry not flagged for bump-up, including any driver who did not
                // finish.
                List<RaceEntryLiveViewModel> raceEntryLiveViewModelsNotToBeBumpedUp = _raceEntryLiveViewModels.Where(x => !x.IsBumpUp).ToList();
                List<RaceEntry> raceEntriesCreated = RaceHelper.AddBumpUpsToRace(_currentRaceSelectionRaceViewModel.RaceLID, loserNextRace.LID, raceEntryLiveViewModelsNotToBeBumpedUp);

                foreach (RaceEntryLiveViewModel raceEntryLiveViewModelLoser in raceEntryLiveViewModelsNotToBeBumpedUp.ToArray())
                {
                    #region Validation

                    // Same EventRegistrationLID match as for the winners. A missing created entry
                    // leads to the manual-add note.
                    RaceEntry raceEntryCreated = raceEntriesCreated.Where(x => x.EventRegistrationLID == raceEntryLiveViewModelLoser.EventRegistration.LID).FirstOrDefault();
                    if (raceEntryCreated != null)
                    {
                        #region Set Information

                        // Same frequency display and "CHANGED" test as for the winners, applied to
                        // the losing driver.
                        if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.FPV)
                        {
                            EventFPVFrequency eventFPVFrequency = eventFPVFrequencies.Where(x => x.Frequency == raceEntryCreated.VideoFrequency).FirstOrDefault();
                            winnerInformationMessage += $"{raceEntryLiveViewModelLoser.DriverName}  [Frequency: {DisplayHelper.EventFPVFrequencyFullDisplay(eventFPVFrequency)} {(raceEntryLiveViewModelLoser?.VideoFrequency == raceEntryCreated.VideoFrequency ? string.Empty : "CHANGED")}]\n";
                        }
                        else
                        {
                            // Same permanent-number rule as for the winners. A null selected event
                            // falls back to CarNumber.
                            winnerInformationMessage += $"{raceEntryLiveViewModelLoser.DriverName}  [Position: {raceEntryCreated.OrderNumber} {DisplayHelper.VehicleTypeDisplay(true, false)} Number: {((ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers).GetValueOrDefault() ? raceEntryLiveViewModelLoser.PermanentNumber : raceEntryCreated.CarNumber.ToString())}]\n";
                        }

                        #endregion
                    }
                    else
                    {
                        winnerInformationMessage += $"{raceEntryLiveViewModelLoser.DriverName} was NOT added and will need to be added manually\n";
                    }

                    #endregion
                }
            }

            #region Show Message

            // The summary is shown only when prompting is allowed and at least one next race
            // produced text.
            if (!bypassPrompt && winnerInformationMessage != string.Empty)
            {
                ScoringEngineGlobal.ShowInformationMessage("Finish Bump-Ups", winnerInformationMessage);
            }

            #endregion

            #region Queue Lineup

            // Collects the LIDs of the next races that exist: zero, one or two of them.
            List<long> raceLIDsQueueConditionallyPrintAndArchiveLineups = new List<long>();
            if (winnerNextRace != null)
            {
                raceLIDsQueueConditionallyPrintAndArchiveLineups.Add(winnerNextRace.LID);
            }
            if (loserNextRace != null)
            {
                raceLIDsQueueConditionallyPrintAndArchiveLineups.Add(loserNextRace.LID);
            }

            // An empty list becomes null, so the check below needs both the null test and the
            // count.
            raceLIDsQueueConditionallyPrintAndArchiveLineups = raceLIDsQueueConditionallyPrintAndArchiveLineups.Count == 0 ? null : raceLIDsQueueConditionallyPrintAndArchiveLineups;

            // The whole current round's lineup is queued to the cloud even when no next race was
            // found.
            CloudHelper.QueueLineup(_currentRound.LID);
            // Printing and archiving only run when at least one next race exists, and each has its
            // own global setting.
            if (raceLIDsQueueConditionallyPrintAndArchiveLineups != null && raceLIDsQueueConditionallyPrintAndArchiveLineups.Count() > 0)
            {
                if (ScoringEngineGlobal.IsLineupBumpUpsAutoPrinting)
                {
                    PrintLineups(raceLIDsQueueConditionallyPrintAndArchiveLineups);
                }
                if (ScoringEngineGlobal.IsLineupArchived)
                {
                    ArchiveLineups(raceLIDsQueueConditionallyPrintAndArchiveLineups);
                }
            }
            #endregion

            // Reloading the current race refreshes the view after entries were added to other
            // races.
            LoadRace(_currentRaceSelectionRaceViewModel);
            // Child instances are told that bump-ups were finished, after the local work is done.
            ServiceHelper.SendChildForceBumpUpFinishRequest();
        }

        /// <summary>
        /// Finishes the current race. bypassPrompt skips both confirmation dialogs.
        /// isManuallyInitiated gates the automatic move to the next race. endMicrosecondsUTC, when
        /// given, is passed both to late-record retrieval and to CompleteRace.
        /// </summary>
        private async Task FinishRaceAsync(bool bypassPrompt, bool isManuallyInitiated, long? endMicrosecondsUTC = null)
        {
            // Re-entry guard. The method awaits decoder retrieval, so a second finish request
            // during that wait returns at once without doing anything.
            if (!_isProcessingRaceFinish)
            {
                _isProcessingRaceFinish = true;

                try
                {
                    // Rejects states from which a race cannot be finished, before any prompt is
                    // shown.
                    if (!CanTheRaceBeFinished())
                    {
                        _isProcessingRaceFinish = false;
                        return;
                    }

                    // The confirmation appears only while some driver is still running. If every
                    // entry is complete, broken or disqualified, the race finishes without asking.
                    if (!bypassPrompt && !AreAllDriversFinished() && !ScoringEngineGlobal.ShowYesNoWarningMessage("Finish", "Are you sure you would like to finish the race?  Results will be immediately saved and no further laps will be counted."))
                    {
                        _isProcessingRaceFinish = false;
                        return;
                    }

                    // The same state test is repeated after the operator answers the confirmation.
                    if (_raceState != RaceState.StaggeredStartAwaitingAllToPassLoop &&
                        _raceState != RaceState.Racing &&
                        _raceState != RaceState.RaceTimerFinishedWaitingForDrivers)
                    {
                        _isProcessingRaceFinish = false;
                        return;
                    }

                    // Puts the application into its waiting state. Both the normal path and the
                    // catch block return it to available.
                    ScoringEngineGlobal.OnWaitingRequest();

                    // Passings recorded out of order by time or by passing number make the live
                    // standings unreliable. The race is rebuilt once and both triggers are cleared
                    // so they do not fire again.
                    if (_isLiveRaceMicrosecondsUTCOutOfOrderTriggered ||
                        _isLiveRacePassingNumberOutOfOrderTriggered)
                    {
                        if (_isLiveRaceMicrosecondsUTCOutOfOrderTriggered)
                        {
                            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Out of order MicrosecondsUTC passing record recalculation triggered"}" + Environment.NewLine, "ErrorLog.txt");
                        }
                        if (_isLiveRacePassingNumberOutOfOrderTriggered)
                        {
                            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Out of order PassingNumber passing record recalculation triggered"}" + Environment.NewLine, "ErrorLog.txt");
                        }

                        _isLiveRaceMicrosecondsUTCOutOfOrderTriggered = false;
                        _isLiveRacePassingNumberOutOfOrderTriggered = false;

                        RecalculateRace();
                    }

                    // Optionally collects passings that arrived late, first from decoders and then
                    // from the server. The two counts are added, and the alert and the
                    // recalculation each depend on their own setting and a total above zero.
                    if (ScoringEngineGlobal.IsFinishRaceDecoderRetrievalActive)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"FinishRaceAsync IsFinishRaceDecoderRetrievalActive"}" + Environment.NewLine, "WorkerLog.txt");

                        var newRecordsFromDecodersCount = await RetrieveDecoderPassingRecordsForInProgressRaceAsync(endMicrosecondsUTC);
                        var newRecordsFromX2ServerCount = await RetrieveX2ServerPassingRecordsForInProgressRaceAsync(endMicrosecondsUTC);
                        var newRecordsFromY = newRecordsFromDecodersCount + newRecordsFromX2ServerCount;

                        if (ScoringEngineGlobal.IsFinishRaceDecoderRetrievalAlertDisplayActive && newRecordsFromY > 0)
                        {
                            ScoringEngineGlobal.ShowWarningMessage("Additional Record(s) Retrieved", $"{newRecordsFromY} additional passing record(s) were retrieved at the conclusion of the race.");
                        }

                        if (ScoringEngineGlobal.IsFinishRaceDecoderRetrievalRecalculateIfFoundActive && newRecordsFromY > 0)
                        {
                            RecalculateRace();
                        }
                    }

                    ScoringEngineGlobal.OnRaceFinish();
                    // The lines below read EndMicrosecondsUTC with the null-forgiving operator, so
                    // it must hold a value by this point. If it is null, .Value throws and the
                    // catch below handles it.
                    CompleteRace(endMicrosecondsUTC);

                    ServiceHelper.SendChildForceRaceFinishRequest(_currentRaceSelectionRaceViewModel.EndMicrosecondsUTC!.Value);

                    #region Publish State

                    // Adds a "Race Finish" marker to the race timeline at the recorded end time.
                    AddRaceTimelineRecordLiveViewModel(new RaceTimelineRecordLiveViewModel(this, TimelineRecordType.Race, _currentRaceSelectionRaceViewModel.EndMicrosecondsUTC!.Value, true, true, null, null, null, null, null, null, null, null, null, false, "Race Finish"));

                    // A race that can take bump-ups enters BumpUpSelection instead of
                    // RaceFinished. That also rules out the automatic next race further down.
                    if (RaceHelper.IsRaceBumpable(_currentRaceSelectionRaceViewModel.RaceLID))
                    {
                        _raceState = RaceState.BumpUpSelection;
                    }
                    else
                    {
                        _raceState = RaceState.RaceFinished;
                    }
                    UpdateRaceState();

                    // After the state change, the finish is published, estimated positions are
                    // reloaded and all data is broadcast, so listeners see the finished state
                    // together with the final data.
                    FinishRaceRVAPublish();

                    LoadEventEstimatedPositionData();
                    LoadSeriesEventEstimatedPositionData();

                    BroadcastAllRaceData();
                    BroadcastClockData();
                    BroadcastAllDriverData();
                    BroadcastEstimatedPositionDataDriverChanges(true);
                    BroadcastSeriesPointsDataChanges();

                    DeviceCenterBroadcastLiveRaceState();
                    DeviceCenterBroadcastLiveRaceEntries(true);
                    DeviceCenterBroadcastLiveEstimatedPosition(true);

                    // Results are queued to CalneVo only when the selected event is linked to a
                    // CalneVo race.
                    if (ScoringEngineGlobal.SelectedEvent.CalneVoRaceID != null)
                    {
                        CalneVoHelper.QueueRaceResultsToCalneVo(_currentRaceSelectionRaceViewModel.RaceLID);
                    }

                    // Raises the finished flag, stamped with the current time rather than the race
                    // end time.
                    ScoringEngineGlobal.OnFlagTypeChange(FlagType.Finished, TimeHelper.MicrosecondsUTCNow, false);

                    #endregion

                    #region Automatic Next Round

                    // Moves on automatically only when the operator finished the race by hand, the
                    // race did not enter bump-up selection, and the detailed time table has
                    // automatic next race turned on.
                    if (isManuallyInitiated &&
                        _raceState == RaceState.RaceFinished &&
                        ScoringEngineGlobal.TimeTableWorker.IsTimeTableDetailed &&
                        ScoringEngineGlobal.TimeTableWorker.IsAutomaticNextRace)
                    {
                        raceUpArrowCommand_OnExecuting(null);
                    }

                    #endregion

                    // Refreshes the race browser so the finished race shows its new status.
                    LoadRacesIntoRaceBrowserRaceViewModels();

                    // On an exception this line is skipped, and the catch below clears the waiting
                    // state raised above.
                    ScoringEngineGlobal.OnAvailableRequest();
                }
                catch (Exception ex)
                {
                    // Logs the error and sends it, then clears the waiting state. The exception is
                    // not rethrown to the caller.
                    Logger.LogAndSend("FinishRace Error", $"{ex}", "ErrorLog.txt");
                    ScoringEngineGlobal.OnAvailableRequest();
                }
                finally
                {
                    // Always releases the re-entry guard, so a failed finish does not block later
                    // attempts.
                    _isProcessingRaceFinish = false;
                }
            }
        }

        /// <summary>
        /// A race can be finished only while it is racing, waiting for a staggered start to pass
        /// the loop, or waiting for drivers after the timer has ended.
        /// </summary>
        private bool CanTheRaceBeFinished()
        {
            if (_raceState != RaceState.StaggeredStartAwaitingAllToPassLoop &&
                        _raceState != RaceState.Racing &&
                        _raceState != RaceState.RaceTimerFinishedWaitingForDrivers)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false as soon as one entry is neither complete, broken nor disqualified. For
        /// example, three entries where one is complete, one is broken and one is still running
        /// give false. An empty entry list gives true.
        /// </summary>
        private bool AreAllDriversFinished()
        {
            // Iterates over a copy, so changes to the live list during the check do not affect
            // this loop.
            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                if (!raceEntryLiveViewModel.IsComplete &&
                    !raceEntryLiveViewModel.IsBroken &&
                    !raceEntryLiveViewModel.IsDisqualified)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
