/*
 * Handles two jobs for the race screen: it builds race summaries and timing figures, and it
 * carries out queued remote-control actions. The start, false-start and finish hooks each pass an
 * action word to RVAPublish, which builds a payload from the current race, round and event on a
 * thread-pool thread and hands it to the cloud worker. CalculateRaceTimeRemaining and
 * CalculateLapsLeft work out the countdown values for timed and lap races.
 * ProcessForcedActionItems empties the _forcedActionItems queue and sends each item, by its
 * ForcedActionType, to a handler that changes flags, race selection, start/finish state,
 * transponders, bump-ups or staggered starts. The child-promotion handlers unhook and rehook
 * events around a promotion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using TorteRex.Cloud.Objects.Methods.RVAPublish;
using TorteRex.Decoder.Manager;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using System.Linq.Expressions;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region Race Stats

        /// <summary>
        /// Publishes the "start" action; child instances and forced-login mode publish nothing.
        /// </summary>
        private void StartRaceRVAPublish()
        {
            if (ScoringEngineGlobal.IsChild)
            {
                return;
            }

            if (ScoringEngineGlobal.IsForcedLoginMode)
            {
                return;
            }

            RVAPublish("start");
        }

        /// <summary>
        /// Publishes the "cancel" action when a race is false-started, with the same child and
        /// forced-login checks as the start hook.
        /// </summary>
        private void FalseStartRaceRVAPublish()
        {
            if (ScoringEngineGlobal.IsChild)
            {
                return;
            }

            if (ScoringEngineGlobal.IsForcedLoginMode)
            {
                return;
            }

            RVAPublish("cancel");
        }

        /// <summary>
        /// Publishes the "stop" action when a race finishes; RenderRVAResults only fills in results
        /// once the race is complete.
        /// </summary>
        private void FinishRaceRVAPublish()
        {
            if (ScoringEngineGlobal.IsChild)
            {
                return;
            }

            if (ScoringEngineGlobal.IsForcedLoginMode)
            {
                return;
            }

            RVAPublish("stop");
        }

        /// <summary>
        /// Repeats the child and forced-login checks so that any caller gets the same rules, then
        /// also needs a selected event and a current race. The payload is built inside Task.Run, so
        /// race fields, Information, _currentRound and the results are read when the thread-pool
        /// task runs, not when this method is called.
        /// </summary>
        private void RVAPublish(string publishAction)
        {
            if (ScoringEngineGlobal.IsChild)
            {
                return;
            }

            if (ScoringEngineGlobal.IsForcedLoginMode)
            {
                return;
            }

            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return;
            }

            if (_currentRaceSelectionRaceViewModel == null)
            {
                return;
            }

            // The task is discarded, so the caller never waits for the publish or sees its errors.
            _ = Task.Run(() =>
            {
                // Dates use the "yyyy-MM-dd HH:mm:ss" format. A race with no start time uses the
                // local current time. A missing event ID or race ID is sent as "0".
                var rvaPublishVariables = new RVAPublish
                {
                    publish_action = publishAction,
                    class_name = _currentRaceSelectionRaceViewModel.Name,
                    race_info = Information,
                    race_number = _currentRaceSelectionRaceViewModel.RaceOrderNumber.ToString(),
                    round_number_display = DisplayHelper.RoundLetterTypeOrderNumberDisplay(_currentRound.Type, _currentRound.TypeOrderNumber),
                    race_start_date = _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC == null ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value.ConvertMicrosecondsUTCToDateTimeLocal().ToString("yyyy-MM-dd HH:mm:ss"),
                    record_timeout = CalculateRVARecordTimeout(),
                    account_name = ScoringEngineGlobal.Account.Name,
                    event_start_date = ScoringEngineGlobal.SelectedEvent.StartDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    event_end_date = ScoringEngineGlobal.SelectedEvent.EndDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    event_id = ScoringEngineGlobal.SelectedEvent.ID == null ? "0" : ScoringEngineGlobal.SelectedEvent.ID.Value.ToString(),
                    event_name = ScoringEngineGlobal.SelectedEvent.Name,
                    account_id = ScoringEngineGlobal.Account.ID.ToString(),
                    race_guid = _currentRaceSelectionRaceViewModel.RaceGUID.ToString(),
                    race_id = _currentRaceSelectionRaceViewModel.RaceID == null ? "0" : _currentRaceSelectionRaceViewModel.RaceID.ToString(),
                    results = RenderRVAResults(),
                };

                // Sending happens on the same background thread, after the whole payload has been
                // built.
                ScoringEngineGlobal.CloudWorker.SendRVAPublish(rvaPublishVariables);
            });
        }

        /// <summary>
        /// Returns a record timeout in seconds, as a string, based on the race length type. Timed
        /// races use LengthSeconds and unlimited races a fixed "300". Lap races allow 90 seconds
        /// per lap, so a 12-lap race gives "1080". Any other length type falls back to
        /// LengthSeconds, and no current race gives "0".
        /// </summary>
        private string CalculateRVARecordTimeout()
        {
            if (_currentRaceSelectionRaceViewModel == null)
            {
                return "0";
            }

            switch (_currentRaceSelectionRaceViewModel.LengthType)
            {
                case LengthType.Time:
                    return LengthSeconds.ToString();

                case LengthType.Laps:
                    return $"{LengthLaps * 90}";

                case LengthType.Unlimited:
                    return "300";

                default:
                    return LengthSeconds.ToString();
            }
        }

        /// <summary>
        /// Builds one text line per live entry in the list's current order, in the form "position.
        /// driver (result)" followed by "\n". It returns an empty string until the current race is
        /// marked complete, so start and cancel publishes carry no results.
        /// </summary>
        private string RenderRVAResults()
        {
            if (_currentRaceSelectionRaceViewModel.IsComplete == false)
            {
                return string.Empty;
            }

            var results = string.Empty;

            // Iterates over an array snapshot, so a change to the live collection during the loop
            // does not affect this pass.
            var raceEntryLiveViewModels = _raceEntryLiveViewModels.ToArray();

            foreach (var raceEntryLiveViewModel in raceEntryLiveViewModels)
            {
                // Concatenation rebuilds the string for each entry. The result text comes from the
                // entry's disqualified, laps, time, did-not-start, false-start and did-not-finish
                // values.
                results = $"{results}{raceEntryLiveViewModel.Position}. {DisplayHelper.DriverNameDisplay(raceEntryLiveViewModel.Driver)} ({DisplayHelper.RaceResult(raceEntryLiveViewModel.IsDisqualified, raceEntryLiveViewModel.SortCompletedLaps, raceEntryLiveViewModel.SortCompletedTime, raceEntryLiveViewModel.IsDidNotStart, raceEntryLiveViewModel.IsFalseStart, raceEntryLiveViewModel.IsDidNotFinish)})\n";
            }

            return results;
        }

        /// <summary>
        /// Returns the countdown for a timed race. Missing round, race or class settings give zero.
        /// A race that has not started, or a first-passing start that has not yet been tripped,
        /// shows the full LengthSeconds.
        /// </summary>
        private TimeSpan CalculateRaceTimeRemaining()
        {
            if (_currentRound == null)
            {
                return new TimeSpan();
            }

            if (_currentRaceSelectionRaceViewModel == null)
            {
                return new TimeSpan();
            }

            if (_eventRaceClassSetting == null)
            {
                return new TimeSpan();
            }

            if (_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC == null)
            {
                return TimeSpan.FromSeconds(LengthSeconds);
            }

            if (StartType == StartType.FirstPassing && _isStartOnFirstPassingTripped == false)
            {
                return TimeSpan.FromSeconds(LengthSeconds);
            }

            TimeSpan timeRemaining = TimeSpan.Zero;

            // While the clock is paused under caution, total caution time is added back, so
            // caution periods do not use up the race length. Example: 300 s length, 20 s of
            // caution and 100.4 s since start gives 300 + 20 − 100.4 = 219.6 s.
            if (IsClockPausedUnderCaution)
            {
                timeRemaining = TimeSpan.FromSeconds(LengthSeconds);
                
                timeRemaining = timeRemaining.Add(TimeSpan.FromSeconds((double)TotalCautionMicroseconds.ConvertMicrosecondsToSeconds()));
                
                var nowMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
                // Elapsed time is current UTC microseconds minus the race start, converted to
                // milliseconds so that fractions of a second are kept.
                timeRemaining = timeRemaining.Subtract(TimeSpan.FromMilliseconds((double)(nowMicrosecondsUTC - _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value).ConvertMicrosecondsToMilliseconds()));
            }
            else
            {
                timeRemaining = TimeSpan.FromSeconds(LengthSeconds);

                var nowMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
                // Without the caution pause, remaining time is simply length minus elapsed, so 300
                // s with 100.4 s elapsed gives 199.6 s.
                timeRemaining = timeRemaining.Subtract(TimeSpan.FromMilliseconds((double)(nowMicrosecondsUTC - _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value).ConvertMicrosecondsToMilliseconds()));
            }

            // A positive fraction of a second rounds up to the next whole second, so 219.6 s shows
            // as 220 s and the display reaches 0 only when time is really up. Negative remainders
            // have negative Milliseconds and are left as they are.
            if (timeRemaining.Milliseconds > 0)
            {
                // Seconds + 1 may reach 60. The TimeSpan constructor carries that over into
                // minutes.
                timeRemaining = new TimeSpan(timeRemaining.Days, timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds + 1, 0);
            }

            return timeRemaining;
        }

        /// <summary>
        /// Returns laps still to run, and only for lap races. Any missing context or other length
        /// type gives 0.
        /// </summary>
        private long CalculateLapsLeft()
        {
            if (_currentRound == null)
            {
                return 0;
            }

            if (_currentRaceSelectionRaceViewModel == null)
            {
                return 0;
            }

            if (_eventRaceClassSetting == null)
            {
                return 0;
            }

            if (LengthType != LengthType.Laps)
            {
                return 0;
            }

            long maxLaps = 0;

            // With no entries maxLaps stays 0, so the full LengthLaps is returned.
            if (_raceEntryLiveViewModels.Count > 0)
            {
                // The leader's SortLaps sets the count. With 20 laps and a leader on 7, the result
                // is 13. It goes negative if the leader passes LengthLaps.
                maxLaps = _raceEntryLiveViewModels.Max(x => x.SortLaps);
            }

            return LengthLaps - maxLaps;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Empties the concurrent queue one item at a time until TryDequeue fails, so items added
        /// during the loop are also handled in this pass. Each item is cast to the subtype that
        /// matches its ForcedActionType. A type with no case is dequeued and dropped.
        /// </summary>
        private void ProcessForcedActionItems()
        {
            if (_forcedActionItems == null)
            {
                return;
            }

            ForcedActionItem forcedActionItem;

            while (_forcedActionItems.TryDequeue(out forcedActionItem))
            {
                switch (forcedActionItem.ForcedActionType)
                {
                    case ForcedActionType.ForceFlagAdd:
                        var forcedActionItemForcedFlagAdd = (ForcedActionItemForcedFlagAdd)forcedActionItem;
                        ProcessForceFlagAdd(forcedActionItemForcedFlagAdd.FlagType, forcedActionItemForcedFlagAdd.MicrosecondsUTC);
                        break;

                    case ForcedActionType.ForceFlagChange:
                        var forcedActionItemForcedFlagChange = (ForcedActionItemForcedFlagChange)forcedActionItem;
                        ProcessForceFlagChange(forcedActionItemForcedFlagChange.FlagType, forcedActionItemForcedFlagChange.PriorMicrosecondsUTC, forcedActionItemForcedFlagChange.MicrosecondsUTC);
                        break;

                    case ForcedActionType.ForceFlagRemove:
                        var forcedActionItemForcedFlagRemove = (ForcedActionItemForcedFlagRemove)forcedActionItem;
                        ProcessForceFlagRemove(forcedActionItemForcedFlagRemove.FlagType, forcedActionItemForcedFlagRemove.MicrosecondsUTC);
                        break;

                    case ForcedActionType.ForceRaceChangeByRoundLIDRaceLID:
                        var forcedActionItemForceRaceChangeByRoundLIDRaceLID = (ForcedActionItemForceRaceChangeByRoundLIDRaceLID)forcedActionItem;
                        ProcessForceRaceChangeByRoundLIDRaceLID(forcedActionItemForceRaceChangeByRoundLIDRaceLID.RoundLID, forcedActionItemForceRaceChangeByRoundLIDRaceLID.RaceLID);
                        break;

                    case ForcedActionType.ForceRaceChangeByOrderNumber:
                        var forcedActionItemForceRaceChangeByOrderNumber = (ForcedActionItemForceRaceChangeByOrderNumber)forcedActionItem;
                        ProcessForceRaceChangeByOrderNumber(forcedActionItemForceRaceChangeByOrderNumber.RoundOrderNumber, forcedActionItemForceRaceChangeByOrderNumber.RaceOrderNumber);
                        break;

                    case ForcedActionType.ForceRaceStart:
                        var forcedActionItemForceRaceStart = (ForcedActionItemForceRaceStart)forcedActionItem;

                        // The returned task is not awaited, so the loop moves on to the next item
                        // while the start may still be running.
                        ProcessForceRaceStartAsync(forcedActionItemForceRaceStart.StartMicrosecondsUTC);

                        break;

                    case ForcedActionType.ForceRaceFalseStart:
                        var forcedActionItemForceRaceFalseStart = (ForcedActionItemForceRaceFalseStart)forcedActionItem;
                        
                        ProcessForceRaceFalseStart();

                        break;

                    case ForcedActionType.ForceRaceFinish:
                        var forcedActionItemForceRaceFinish = (ForcedActionItemForceRaceFinish)forcedActionItem;

                        // Also not awaited: later items can be processed before the finish
                        // completes.
                        ProcessForceRaceFinishAsync(forcedActionItemForceRaceFinish.EndMicrosecondsUTC);

                        break;

                    case ForcedActionType.ForceStartNextRace:
                        var forcedActionItemForceStartNextRace = (ForcedActionItemForceStartNextRace)forcedActionItem;
                        ProcessForceStartNextRace(forcedActionItemForceStartNextRace.StartMicrosecondsUTC);
                        break;

                    case ForcedActionType.ForceFalseStartNextRace:
                        var forcedActionItemForceFalseStartNextRace = (ForcedActionItemForceFalseStartNextRace)forcedActionItem;
                        ProcessForceFalseStartNextRace();
                        break;

                    case ForcedActionType.SetTransponderToLiveRaceEntry:
                        var forcedActionItemSetTransponderToLiveRaceEntry = (ForcedActionItemSetTransponderToLiveRaceEntry)forcedActionItem;
                        ProcessSetTransponderToLiveRaceEntry(forcedActionItemSetTransponderToLiveRaceEntry.RaceEntryLID, forcedActionItemSetTransponderToLiveRaceEntry.TransponderType, 
                            forcedActionItemSetTransponderToLiveRaceEntry.TransponderNumber, forcedActionItemSetTransponderToLiveRaceEntry.CarID, 
                            forcedActionItemSetTransponderToLiveRaceEntry.IsTransponderRental, forcedActionItemSetTransponderToLiveRaceEntry.TransponderRentalColor, 
                            forcedActionItemSetTransponderToLiveRaceEntry.TranspondeRentalNumber);
                        break;

                    case ForcedActionType.RemoveTransponderFromLiveRaceEntry:
                        var forcedActionItemRemoveTransponderFromLiveRaceEntry = (ForcedActionItemRemoveTransponderFromLiveRaceEntry)forcedActionItem;
                        ProcessRemoveTransponderFromLiveRaceEntry(forcedActionItemRemoveTransponderFromLiveRaceEntry.RaceEntryLID);
                        break;

                    case ForcedActionType.SetBumpUpToRaceEntry:
                        var forcedActionItemSetBumpUpToRaceEntry = (ForcedActionItemSetBumpUpToRaceEntry)forcedActionItem;
                        ProcessSetBumpUpToRaceEntry(forcedActionItemSetBumpUpToRaceEntry.RaceEntryLID, forcedActionItemSetBumpUpToRaceEntry.IsBumpUp);
                        break;

                    case ForcedActionType.ForceBumpUpFinishRequest:
                        var forcedActionForceBumpUpFinishRequest = (ForcedActionItemForceBumpUpFinishRequest)forcedActionItem;
                        ProcessForceBumpUpFinishRequest();
                        break;

                    case ForcedActionType.StartQueuedStaggeredStarts:
                        var forcedActionItemStartQueuedStaggeredStarts = (ForcedActionItemStartQueuedStaggeredStarts)forcedActionItem;
                        ProcessStartQueuedStaggeredStarts(forcedActionItemStartQueuedStaggeredStarts.RaceEntryLIDs, forcedActionItemStartQueuedStaggeredStarts.MicrosecondsUTC);
                        break;
                }
            }
        }

        /// <summary>
        /// Hands the flag and its timestamp straight to the global flag handler with true as the
        /// third argument, where the change path passes false.
        /// </summary>
        private void ProcessForceFlagAdd(FlagType flagType, long microsecondsUTC)
        {
            ScoringEngineGlobal.OnFlagTypeChange(flagType, microsecondsUTC, true);
        }

        /// <summary>
        /// Moves an existing flag record from priorMicrosecondsUTC to microsecondsUTC. Both flag
        /// type and old timestamp must match exactly, or nothing happens.
        /// </summary>
        private void ProcessForceFlagChange(FlagType flagType, long priorMicrosecondsUTC, long microsecondsUTC)
        {
            var raceTimelineRecordLiveViewModel = _raceTimelineRecordLiveViewModels.Where(x => x.FlagType == flagType && x.MicrosecondsUTC == priorMicrosecondsUTC).FirstOrDefault();

            if (raceTimelineRecordLiveViewModel == null)
            {
                return;
            }

            raceTimelineRecordLiveViewModel.MicrosecondsUTC = microsecondsUTC;

            // The new time is saved to the database right after the in-memory record is changed,
            // so both hold the same time.
            raceTimelineRecordLiveViewModel.UpdateDatabaseRaceTimelineRecordMicrosecondsUTC();

            // After the move, the record with the latest time may be a different flag. The current
            // flag is therefore taken again from the newest flag-history record, ordered by time.
            var latestFlagRaceTimelineRecord = RaceTimelineRecordLiveViewModels.Where(x => x.TimelineRecordType == TimelineRecordType.FlagHistory && x.FlagType != null).OrderBy(x => x.MicrosecondsUTC).LastOrDefault();

            // Here a matching record was found above, so at least one flag-history record is
            // expected. If none carried a FlagType, the null result would throw here.
            ScoringEngineGlobal.OnFlagTypeChange(latestFlagRaceTimelineRecord.FlagType.Value, latestFlagRaceTimelineRecord.MicrosecondsUTC, false);

            NotifyPropertyChanged("FlagType");

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: ProcessForceFlagChange"}{Environment.NewLine}", "WorkerLog.txt");
            // Sets a flag so the race is recalculated later, because moving a flag in time can
            // change caution totals and lap scoring.
            _isRecalculateRaceTriggered = true;
        }

        /// <summary>
        /// Removes the flag record that matches both type and exact timestamp through its own
        /// DeleteCommand, so any work that command does also runs. No match means no change.
        /// </summary>
        private void ProcessForceFlagRemove(FlagType flagType, long microsecondsUTC)
        {
            var raceTimelineRecordLiveViewModel = _raceTimelineRecordLiveViewModels.Where(x => x.FlagType == flagType && x.MicrosecondsUTC == microsecondsUTC).FirstOrDefault();

            if (raceTimelineRecordLiveViewModel == null)
            {
                return;
            }

            raceTimelineRecordLiveViewModel.DeleteCommand.Execute(null);
        }

        /// <summary>
        /// Selects a round and race by their LIDs. It is ignored while a race runs or a modal
        /// window is open, so a remote request cannot switch races mid-race or behind a dialog.
        /// </summary>
        private void ProcessForceRaceChangeByRoundLIDRaceLID(long roundLID, long raceLID)
        {
           if (_rounds == null)
            {
                return;
            }

            if (_raceSelectionRaceViewModels == null)
            {
                return;
            }

            if (IsRaceRunning)
            {
                return;
            }
            
               if (ScoringEngineGlobal.IsShowingModalWindow)
            {
                return;
            }

            // Round and race are looked up separately. An unknown round LID leaves the round
            // unchanged but still lets the race change.
            var round = _rounds.Where(x => x.LID == roundLID).FirstOrDefault();

            if (round != null)
            {
                CurrentRound = round;
            }

            // This lookup runs after CurrentRound is assigned, so it searches whatever
            // _raceSelectionRaceViewModels holds after that assignment.
            var raceSelectionRaceViewModel = _raceSelectionRaceViewModels.Where(x => x.RaceLID == raceLID).FirstOrDefault();

            if (raceSelectionRaceViewModel != null)
            {
                CurrentRaceSelectionRaceViewModel = raceSelectionRaceViewModel;
            }
        }

        /// <summary>
        /// Does the same as the LID variant but matches on round OrderNumber and race
        /// RaceOrderNumber, with the same running and modal checks.
        /// </summary>
        private void ProcessForceRaceChangeByOrderNumber(long roundOrderNumber, long raceOrderNumber)
        {
            if (_rounds == null)
            {
                return;
            }

            if (_raceSelectionRaceViewModels == null)
            {
                return;
            }

            if (IsRaceRunning)
            {
                return;
            }

               if (ScoringEngineGlobal.IsShowingModalWindow)
            {
                return;
            }

            var round = _rounds.Where(x => x.OrderNumber == roundOrderNumber).FirstOrDefault();

            if (round != null)
            {
                CurrentRound = round;
            }

            var raceSelectionRaceViewModel = _raceSelectionRaceViewModels.Where(x => x.RaceOrderNumber == raceOrderNumber).FirstOrDefault();

            if (raceSelectionRaceViewModel != null)
            {
                CurrentRaceSelectionRaceViewModel = raceSelectionRaceViewModel;
            }
        }

        /// <summary>
        /// Starts the current race with the given start time, but only if it is not running, not
        /// pre-triggered and not complete, so repeated or late requests do not start it twice.
        /// ScoringEngineGlobal.IsChild is passed through as a StartRaceAsync argument.
        /// </summary>
        private async Task ProcessForceRaceStartAsync(long startMicrosecondsUTC)
        {
            if (_currentRound == null)
            {
                return;
            }

            if (_currentRaceSelectionRaceViewModel == null)
            {
                return;
            }

            if (_raceEntryLiveViewModels == null)
            {
                return;
            }

            if (IsRaceRunning == false && _currentRaceSelectionRaceViewModel.IsStartPreTriggered == false && _currentRaceSelectionRaceViewModel.IsComplete == false)
            {
                await StartRaceAsync(true, true, ScoringEngineGlobal.IsChild, startMicrosecondsUTC);
            }

            // Broadcast auto-start is checked whether or not a start happened above, so a forced
            // start can still bring up live data for a race that was already running.
            if (ScoringEngineGlobal.BroadcastIsAutoStart && ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
            {
                LiveDataHelper.StartLiveData(false);
            }

            if (ScoringEngineGlobal.AlvedorBroadcastIsAutoStart)
            {
                // With a null worker, the ?. comparison gives null, which is not equal to false,
                // so nothing starts.
                if (ScoringEngineGlobal.AlvedorBroadcastWorker?.IsBroadcasting == false)
                {
                    AlvedorLiveDataHelper.StartLiveData(false);
                }
            }
        }

        /// <summary>
        /// False-starts the race only while it is running; otherwise the request is ignored.
        /// </summary>
        private void ProcessForceRaceFalseStart()
        {
            if (IsRaceRunning)
            {
                FalseStartRace(false);
            }
        }

        /// <summary>
        /// Turns off the finish, caution and lights controls before anything else, so they cannot
        /// be used while the forced finish runs.
        /// </summary>
        private async Task ProcessForceRaceFinishAsync(long endMicrosecondsUTC)
        {
            IsFinishRaceEnabled = false;
            IsCautionFlagsEnabled = false;
            IsLightsEnabled = false;

            if (IsRaceRunning)
            {
                // FinishRaceAsync gets the remote end time, so the finish is recorded at that
                // moment and not at local now.
                await FinishRaceAsync(false, false, endMicrosecondsUTC);
            }

            // Remaining time is worked out again and the properties are notified even when no race
            // was running, so the display matches the current state.
            _raceTimeRemaining = CalculateRaceTimeRemaining();

            NotifyPropertyChanged("TimeElapsed");
            NotifyPropertyChanged("TimeLeft");

            NotifyPropertyChanged("TotalCautionMicroseconds");
        }

        /// <summary>
        /// Passes the remote start time on to StartNextRace without checking race state here.
        /// </summary>
        private void ProcessForceStartNextRace(long startMicrosecondsUTC)
        {
            StartNextRace(startMicrosecondsUTC);
        }

        /// <summary>
        /// Runs the same handler as the next-race false-start command, with a null parameter.
        /// </summary>
        private void ProcessForceFalseStartNextRace()
        {
            falseStartNextRaceCommand_OnExecuting(null);
        }

        /// <summary>
        /// Adds the given transponder details to the live entry that matches the LID.
        /// UpdateRaceState runs even when no entry matched.
        /// </summary>
        private void ProcessSetTransponderToLiveRaceEntry(long raceEntryLID, TransponderType transponderType, long transponderNumber, long carID, bool isTransponderRental, TransponderRentalColor? transponderRentalColor, long? transponderRentalNumber)
        {
            var raceEntryLiveViewModel = _raceEntryLiveViewModels.Where(x => x.RaceEntryLID == raceEntryLID).FirstOrDefault();

            if (raceEntryLiveViewModel != null)
            {
                // The null argument is the FPV-frequency slot; the final true is passed through to
                // AddTransponderOrFPVFrequency.
                raceEntryLiveViewModel.AddTransponderOrFPVFrequency(transponderType, transponderNumber, carID, null, isTransponderRental, transponderRentalColor, transponderRentalNumber, true);
            }

            UpdateRaceState();
        }

        /// <summary>
        /// Runs the entry's own delete-transponder handler, so removal goes through the same path
        /// as the command. Unlike the set path, it does not call UpdateRaceState.
        /// </summary>
        private void ProcessRemoveTransponderFromLiveRaceEntry(long raceEntryLID)
        {
            var raceEntryLiveViewModel = _raceEntryLiveViewModels.Where(x => x.RaceEntryLID == raceEntryLID).FirstOrDefault();

            if (raceEntryLiveViewModel != null)
            {
                raceEntryLiveViewModel.deleteTransponderCommand_OnExecuting(null);
            }
        }

        /// <summary>
        /// Sets or clears the bump-up mark on the matching entry; an unknown LID is ignored.
        /// </summary>
        private void ProcessSetBumpUpToRaceEntry(long raceEntryLID, bool isBumpUp)
        {
            var raceEntryLiveViewModel = _raceEntryLiveViewModels.Where(x => x.RaceEntryLID == raceEntryLID).FirstOrDefault();

            if (raceEntryLiveViewModel != null)
            {
                raceEntryLiveViewModel.IsBumpUp = isBumpUp;
            }
        }

        /// <summary>
        /// Finishes bump-ups only while they are visible, so a late or repeated request has no
        /// effect.
        /// </summary>
        private void ProcessForceBumpUpFinishRequest()
        {
            if (IsBumpUpsVisible)
            {
                FinishBumpUps(false);
            }
        }

        /// <summary>
        /// Starts a batch of entries in a staggered race by giving each one a manual lap at the
        /// shared timestamp. It runs only for staggered starts during a running race. LIDs that
        /// match no live entry are skipped.
        /// </summary>
        private void ProcessStartQueuedStaggeredStarts(List<long> raceEntryLIDs, long microsecondsUTC)
        {
            if (StartType != StartType.Staggered)
            {
                return;
            }

            if (IsRaceRunning == false)
            {
                return;
            }

            var raceEntryLiveViewModels = _raceEntryLiveViewModels.Where(x => raceEntryLIDs.Contains(x.RaceEntryLID)).ToList();

            // The start sound plays once per batch, not once per entry.
            if (ScoringEngineGlobal.RaceSoundsStartOfTheRace)
            {
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsStartOfTheRace);
            }

            foreach (var raceEntryLiveViewModel in raceEntryLiveViewModels.ToArray())
            {
                // Each entry is scored by its ManualNumber at microsecondsUTC. The flags are
                // passed through to AddManualLap.
                AddManualLap(raceEntryLiveViewModel.ManualNumber, microsecondsUTC, true, false, false);
            }
        }

        /// <summary>
        /// Unhooks event handlers before a child is promoted, so no events reach this view model
        /// during the switch.
        /// </summary>
        private void ScoringEngineGlobal_BeforeChildPromotion(object? sender, EventArgs e)
        {
            DisconnectEvents();
        }

        /// <summary>
        /// Hooks the handlers up again once promotion is done; this pairs with the disconnect
        /// above.
        /// </summary>
        private void ScoringEngineGlobal_AfterChildPromotion(object? sender, EventArgs e)
        {
            ConnectEvents();
        }
        #endregion
    }
}
