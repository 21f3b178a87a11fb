/*
 * Runs the race view's commands: replaying a recorded race in real time, cancelling that replay,
 * switching the side flyouts, acting on the race picked in the race browser, and adding a manual
 * adjustment to a selected entry. Each command is a CommandStub built on first read of its
 * property, with its handler attached once. Replay loads the stored passing, GPS and timeline
 * records for the race's range and applies the edited laps, sectors and segments to the passings.
 * It then shifts every timestamp so the race seems to start now, and a background task releases
 * the records in heartbeat-sized time windows. The replay task and the cancel command share the
 * cancellation token source, _replayTask and _isReplaying. When the task ends without being
 * cancelled, it runs the cancel command itself on the UI thread, so every replay finishes through
 * the same reset path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.Decoder.Manager;
using TorteRex.Reporting.Rdlc;

using DisplayHelper = TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, System.ComponentModel.IDataErrorInfo
    {
        #region Code for Replay command
        /// <summary>
        /// Built on first read and cached in _replayCommand, so views bound to this property all
        /// share one instance and one handler subscription.
        /// </summary>
        public ICommand ReplayCommand
        {
            get 
            {
                if (_replayCommand == null)
                {
                    _replayCommand = new CommandStub();
                    _replayCommand.OnExecuting += new CommandStub.ExecutingEventHandler(replayCommand_OnExecuting);
                }

                return _replayCommand;
            }
        }
        /// <summary>
        /// Rebuilds the selected race as a live run from its stored data: gathers and time-shifts
        /// the records, resets the live entries, timeline and announcements, marks the race as
        /// racing, then starts the task that feeds records in as wall-clock time reaches them.
        /// </summary>
        private void replayCommand_OnExecuting(object parameter)
        {
            // A replay needs both ends of the recorded range; if either is missing the command
            // returns at once and leaves the current state untouched.
            if (StartMicrosecondsUTC == null)
            {
                return;
            }

            if (EndMicrosecondsUTC == null)
            {
                return;
            }

            try
            {
                // Set before any loading; the only place in these commands that clears it again is
                // the cancel handler.
                _isReplaying = true;

                LoadEventEstimatedPositionData();
                LoadSeriesEventEstimatedPositionData();

                // Only records inside the stored start-to-end range are fetched; they then pass
                // the decoder manager's filter before being turned into view models.
                List<PassingRecord> passingRecords = ScoringEngineGlobal.DataManager.GetPassingRecordsWithinMicrosecondsUTCRange(StartMicrosecondsUTC.Value, EndMicrosecondsUTC.Value);
                passingRecords = TorteRex.ScoringEngine.ViewModel.Helpers.DecoderHelper.GetDecoderManagerFilteredPassingRecords(passingRecords);
                List<PassingRecordViewModel> passingRecordViewModels = TimingEngineHelper.ConvertPassingRecordsToPassingRecordViewModels(passingRecords);

                List<PassingRecordEditViewModel> passingRecordEditViewModels = new List<PassingRecordEditViewModel>();

                // Taken from the live entries before the loop further down clears them, so the
                // edits read here still hold the entries' current edited laps, sectors and
                // segments.
                List<RaceEntryViewModel> raceEntryViewModels = TimingEngineHelper.ConvertRaceEntryLiveViewModelsToRaceEntryViewModels(_raceEntryLiveViewModels).ToList();
                foreach (RaceEntryViewModel raceEntryViewModel in raceEntryViewModels)
                {
                    List<PassingRecordEditViewModel> racedLapPassingRecordEditViewModels = TimingEngineHelper.ConvertRaceEntryViewModelEditedRaceLapsToPassingRecordEditViewModels(raceEntryViewModel, true);
                    passingRecordEditViewModels.AddRange(racedLapPassingRecordEditViewModels);

                    List<PassingRecordEditViewModel> racedSectorPassingRecordEditViewModels = TimingEngineHelper.ConvertRaceEntryViewModelEditedRaceSectorsToPassingRecordEditViewModels(raceEntryViewModel, false);
                    passingRecordEditViewModels.AddRange(racedSectorPassingRecordEditViewModels);

                    List<PassingRecordEditViewModel> racedSegmentPassingRecordEditViewModels = TimingEngineHelper.ConvertRaceEntryViewModelEditedRaceSegmentsToPassingRecordEditViewModels(raceEntryViewModel, false);
                    passingRecordEditViewModels.AddRange(racedSegmentPassingRecordEditViewModels);
                }

                // Edits from every entry are applied in one call to the raw passings, so the
                // passings queued by the replay carry the edited results rather than only the raw
                // decoder reads.
                TimingEngineManager.UpdatePassingRecordsWithEdits(passingRecordViewModels, passingRecordEditViewModels, true);

                // Sorting on IsForced second puts false before true, so at an equal timestamp a
                // normal passing comes ahead of a forced one.
                passingRecordViewModels = passingRecordViewModels.OrderBy(x => x.MicrosecondsUTC).ThenBy(x => x.IsForced).ToList();

                List<GPSRecord> gpsRecords = ScoringEngineGlobal.DataManager.GetGPSRecordsByMicrosecondsUTCRange(StartMicrosecondsUTC.Value, EndMicrosecondsUTC.Value);
                List<GPSRecordViewModel> gpsRecordViewModels = TimingEngineHelper.ConvertGPSRecordsToGPSRecordViewModels(gpsRecords);

                // Timeline records are fetched by race LID, not by time range, so any of them
                // whose shifted time falls outside the replay windows is never released.
                List<RaceTimelineRecord> raceTimelineRecords = ScoringEngineGlobal.DataManager.GetRaceTimelineRecordsByRaceLID(CurrentRaceSelectionRaceViewModel.RaceLID);

                // Clears the forced-start state and every live entry's laps and completion so the
                // replay builds results from an empty race.
                _isForcedStartTripped = false;

                foreach (RaceEntryLiveViewModel subRaceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    subRaceEntryLiveViewModel.Clear();
                    subRaceEntryLiveViewModel.NotifyRaceLapLiveViewModelLists();
                    subRaceEntryLiveViewModel.IsComplete = false;
                }

                RaceTimelineRecordLiveViewModels.Clear();
                FilteredRaceTimelineRecordLiveViewModels.Clear();

                ClearRaceAnnouncements();

                _isAllDriversFinishedAnnounced = false;
                // Start of the first release window. It is read before the offset below, so a
                // record stamped exactly at the race start shifts to a time at or after this value
                // and is still released.
                long fromMicrosecondsUTCCheck = TimeHelper.MicrosecondsUTCNow;

                // Offset that moves the recorded race to the present. Example: race start
                // 1,000,000 µs, now 5,000,000 µs, offset 4,000,000; a passing recorded at
                // 1,200,000 becomes 5,200,000, released about 0.2 s into the replay.
                long currentDayMicrosecondsUTCOffset = TimeHelper.MicrosecondsUTCNow - _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value;
                // The loop runs until its window start passes this shifted end, so the replay
                // lasts about as long as the recorded race.
                long endMicrosecondUTCWithOffset = EndMicrosecondsUTC.Value + currentDayMicrosecondsUTCOffset;

                // Moving the start to now and clearing the end makes the race look open and in
                // progress to the timing logic and the elapsed and remaining displays.
                _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC += currentDayMicrosecondsUTCOffset;
                _currentRaceSelectionRaceViewModel.EndMicrosecondsUTC = null;

                // Every record list gets the same offset, so passings, GPS fixes and flag changes
                // keep their recorded spacing relative to each other.
                foreach (PassingRecordViewModel passingRecordViewModel in passingRecordViewModels)
                {
                    passingRecordViewModel.MicrosecondsUTC += currentDayMicrosecondsUTCOffset;
                }

                foreach (GPSRecordViewModel gpsRecordViewModel in gpsRecordViewModels)
                {
                    gpsRecordViewModel.MicrosecondsUTC += currentDayMicrosecondsUTCOffset;
                }

                foreach (RaceTimelineRecord raceTimelineRecord in raceTimelineRecords)
                {
                    raceTimelineRecord.MicrosecondsUTC += currentDayMicrosecondsUTCOffset;
                }
                
                // The start-of-race sound plays only when the global setting is on.
                if (ScoringEngineGlobal.RaceSoundsStartOfTheRace == true)
                {
                    ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsStartOfTheRace);
                }

                // The state is set to Racing and the displays, devices and broadcasts are
                // refreshed before the task starts, so the first released passings land in a race
                // that already shows as running.
                _raceState = RaceState.Racing;
                UpdateRaceState();

                SortAndAssignAndRefreshRaceEntryLiveViewModels(false);

                ScoringEngineGlobal.OnRaceRunningChange(true);
                NotifyPropertyChanged("IsRaceRunning");

                NotifyPropertyChanged("TimeElapsed");
                NotifyPropertyChanged("TimeLeft");
                NotifyPropertyChanged("LapsLeft");
                NotifyPropertyChanged("TotalCautionMicroseconds");

                RefreshAllRaceEntryRacingItems(_raceEntryLiveViewModels);

                DeviceCenterBroadcastAllRaceInformation();
                BroadcastAllRaceData();

                // A new token source is made for each replay; the cancel handler cancels whichever
                // one is current.
                _replayCancellationTokenSource = new CancellationTokenSource();
                _replayCancellationToken = _replayCancellationTokenSource.Token;

                // Created with the token and then started explicitly below, after the token fields
                // are set, so the loop body always reads the token of this replay.
                _replayTask = new Task(() =>
                {
                    // The loop runs until a window has covered the shifted recorded end, or until
                    // cancellation is requested. The loop polls once per heartbeat interval, so
                    // records are released up to one interval late.
                    while (fromMicrosecondsUTCCheck <= endMicrosecondUTCWithOffset)
                    {
                        // Cancellation is checked once per iteration, so a cancel takes effect
                        // within about one heartbeat interval.
                        if (_replayCancellationToken.IsCancellationRequested == true)
                        {
                            break;
                        }

                        // Each window is half-open, [from, to), and the next one starts exactly at
                        // this end, so a record whose time lies on a boundary is released in
                        // exactly one batch.
                        long toMicrosecondsUTCCheck = TimeHelper.MicrosecondsUTCNow;

                        // Each batch scans the full list. Only passings are removed after release;
                        // timeline and GPS records stay in their lists, and the non-overlapping
                        // windows alone keep them from being released twice.
                        List<RaceTimelineRecord> raceTimelineRecordBatch = raceTimelineRecords.Where(x => x.MicrosecondsUTC >= fromMicrosecondsUTCCheck && x.MicrosecondsUTC < toMicrosecondsUTCCheck).ToList();
                        List<PassingRecordViewModel> passingRecordViewModelBatch = passingRecordViewModels.Where(x => x.MicrosecondsUTC >= fromMicrosecondsUTCCheck && x.MicrosecondsUTC < toMicrosecondsUTCCheck).ToList();
                        List<GPSRecordViewModel> gpsRecordViewModelBatch = gpsRecordViewModels.Where(x => x.MicrosecondsUTC >= fromMicrosecondsUTCCheck && x.MicrosecondsUTC < toMicrosecondsUTCCheck).ToList();

                        fromMicrosecondsUTCCheck = toMicrosecondsUTCCheck;

                        foreach (RaceTimelineRecord raceTimelineRecord in raceTimelineRecordBatch)
                        {
                            // Only timeline records that carry a flag type are replayed; records
                            // without one are skipped.
                            if (raceTimelineRecord.FlagType != null)
                            {
                                // Raises the global flag change with the record's shifted time and
                                // then adds the change to this race's timeline.
                                ScoringEngineGlobal.OnFlagTypeChange(raceTimelineRecord.FlagType.Value, raceTimelineRecord.MicrosecondsUTC, false);
                                LoadFlagChangeToRaceTimeline(raceTimelineRecord);
                            }
                        }

                        foreach (PassingRecordViewModel passingRecordViewModel in passingRecordViewModelBatch)
                        {
                            // Passings are queued for the timing queue's consumer instead of being
                            // scored on this background thread.
                            _timingRecordViewModelQueue.Enqueue(passingRecordViewModel);
                        }

                        foreach (PassingRecordViewModel passingRecordViewModel in passingRecordViewModelBatch)
                        {
                            // Removed after the enqueue loop rather than inside it, since a List
                            // cannot be changed while it is enumerated; this also shortens later
                            // scans.
                            passingRecordViewModels.Remove(passingRecordViewModel);
                        }

                        foreach (GPSRecordViewModel gpsRecordViewModel in gpsRecordViewModelBatch)
                        {
                            // GPS fixes are queued only when a GPS view model exists; otherwise
                            // they are dropped without error.
                            ScoringEngineGlobal.GPSViewModel?.AddFakeGPSInfoToQueue(gpsRecordViewModel);
                        }

                        // The pause sets the window size, so released records can trail their
                        // shifted time by up to one heartbeat interval.
                        Thread.Sleep((int)ScoringEngineGlobal.HeartbeatTimerIntervalMilliseconds);
                    }

                    // A user cancel already runs the cancel handler, so only a replay that reaches
                    // its end triggers it here. Dispatcher.Invoke marshals the call to the UI
                    // thread and blocks the task until it returns.
                    if (!_replayCancellationToken.IsCancellationRequested)
                    {
                        ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                        {
                            _cancelReplayCommand.Execute(null);
                        });
                    }
                }, _replayCancellationToken);

                _replayTask.Start();
            }
            catch (Exception ex)
            {
                // Only failures during setup reach this handler; exceptions thrown inside the task
                // after Start returns are not caught here.
                ScoringEngineGlobal.ShowErrorMessage("ReplayCommand Error", ex.ToString());
            }
        }
        #endregion

        #region Code for CancelReplay command
        /// <summary>
        /// Cached like the other commands; the replay task also calls this instance directly to end
        /// a finished replay.
        /// </summary>
        public ICommand CancelReplayCommand
        {
            get 
            {
                if (_cancelReplayCommand == null)
                {
                    _cancelReplayCommand = new CommandStub();
                    _cancelReplayCommand.OnExecuting += new CommandStub.ExecutingEventHandler(cancelReplayCommand_OnExecuting);
                }

                return _cancelReplayCommand;
            }
        }
        /// <summary>
        /// Cancels the token only while a replay task is still running, then always clears the
        /// replay flag, signals that the race is no longer running and reloads the current round.
        /// This holds even when no replay was ever started.
        /// </summary>
        private void cancelReplayCommand_OnExecuting(object parameter)
        {
            if (_replayTask != null && _replayTask.IsCompleted == false)
            {
                if (_replayCancellationTokenSource != null)
                {
                    // Only signals the token: the loop sees it at its next check, and this handler
                    // does not wait for the task to stop.
                    _replayCancellationTokenSource.Cancel();
                }
            }
            
            _isReplaying = false;
            ScoringEngineGlobal.OnRaceRunningChange(false);
            LoadRound(_currentRound);
        }
        #endregion

        #region Code for DismissAll command
        public ICommand DismissAllCommand
        {
            get 
            {
                if (_dismissAllCommand == null)
                {
                    _dismissAllCommand = new CommandStub();
                    _dismissAllCommand.OnExecuting += new CommandStub.ExecutingEventHandler(dismissAllCommand_OnExecuting);
                }

                return _dismissAllCommand;
            }
        }
        /// <summary>
        /// Passes true to ClearUnknownTransponders so every pending unknown transponder is
        /// dismissed in a single call.
        /// </summary>
        private void dismissAllCommand_OnExecuting(object parameter)
        {
            ClearUnknownTransponders(true);
        }
        #endregion

        #region Code for RaceBrowserFlyoutToggle command
        public ICommand RaceBrowserFlyoutToggleCommand
        {
            get
            {
                if (_raceBrowserFlyoutToggleCommand == null)
                {
                    _raceBrowserFlyoutToggleCommand = new CommandStub();
                    _raceBrowserFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceBrowserFlyoutToggleCommand_OnExecuting);
                }

                return _raceBrowserFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Flips the race browser flyout and sets the other seven flyout flags to false, so after
        /// any toggle at most one flyout is open; every toggle handler below follows this pattern
        /// for its own flag.
        /// </summary>
        private void raceBrowserFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsRaceBrowserFlyoutVisible = !IsRaceBrowserFlyoutVisible;
            IsRaceLapsFlyoutVisible = false;
            IsRaceAdjustmentFlyoutVisible = false;
            IsRaceLineupFlyoutVisible = false;
            IsRaceTimelineFlyoutVisible = false;
            IsEstimatedPositionFlyoutVisible = false;
            IsAnalysisFlyoutVisible = false;
            IsAnnouncementsFlyoutVisible = false;
        }
        #endregion
        #region Code for RaceLapsFlyoutToggle command
        public ICommand RaceLapsFlyoutToggleCommand
        {
            get
            {
                if (_raceLapsFlyoutToggleCommand == null)
                {
                    _raceLapsFlyoutToggleCommand = new CommandStub();
                    _raceLapsFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceLapsFlyoutToggleCommand_OnExecuting);
                }

                return _raceLapsFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Same exclusive toggle pattern, this time for the laps flyout.
        /// </summary>
        private void raceLapsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsRaceBrowserFlyoutVisible = false;
            IsRaceLapsFlyoutVisible = !IsRaceLapsFlyoutVisible;
            IsRaceAdjustmentFlyoutVisible = false;
            IsRaceLineupFlyoutVisible = false;
            IsRaceTimelineFlyoutVisible = false;
            IsEstimatedPositionFlyoutVisible = false;
            IsAnalysisFlyoutVisible = false;
            IsAnnouncementsFlyoutVisible = false;
        }
        #endregion
        #region Code for RaceAdjustmentsFlyoutToggle command
        public ICommand RaceAdjustmentsFlyoutToggleCommand
        {
            get
            {
                if (_raceAdjustmentsFlyoutToggleCommand == null)
                {
                    _raceAdjustmentsFlyoutToggleCommand = new CommandStub();
                    _raceAdjustmentsFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceAdjustmentsFlyoutToggleCommand_OnExecuting);
                }

                return _raceAdjustmentsFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Same exclusive toggle pattern; the command is named Adjustments but the flag it flips is
        /// IsRaceAdjustmentFlyoutVisible.
        /// </summary>
        private void raceAdjustmentsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsRaceBrowserFlyoutVisible = false;
            IsRaceLapsFlyoutVisible = false;
            IsRaceAdjustmentFlyoutVisible = !IsRaceAdjustmentFlyoutVisible;
            IsRaceLineupFlyoutVisible = false;
            IsRaceTimelineFlyoutVisible = false;
            IsEstimatedPositionFlyoutVisible = false;
            IsAnalysisFlyoutVisible = false;
            IsAnnouncementsFlyoutVisible = false;
        }
        #endregion
        #region Code for RaceLineupFlyoutToggle command
        public ICommand RaceLineupFlyoutToggleCommand
        {
            get 
            {
                if (_raceLineupFlyoutToggleCommand == null)
                {
                    _raceLineupFlyoutToggleCommand = new CommandStub();
                    _raceLineupFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceLineupFlyoutToggleCommand_OnExecuting);
                }

                return _raceLineupFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Same exclusive toggle pattern for the lineup flyout.
        /// </summary>
        private void raceLineupFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsRaceBrowserFlyoutVisible = false;
            IsRaceLapsFlyoutVisible = false;
            IsRaceAdjustmentFlyoutVisible = false;
            IsRaceLineupFlyoutVisible = !IsRaceLineupFlyoutVisible;
            IsRaceTimelineFlyoutVisible = false;
            IsEstimatedPositionFlyoutVisible = false;
            IsAnalysisFlyoutVisible = false;
            IsAnnouncementsFlyoutVisible = false;
        }
        #endregion
        #region Code for RaceTimelineFlyoutToggle command
        public ICommand RaceTimelineFlyoutToggleCommand
        {
            get 
            {
                if (_raceTimelineFlyoutToggleCommand == null)
                {
                    _raceTimelineFlyoutToggleCommand = new CommandStub();
                    _raceTimelineFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceTimelineFlyoutToggleCommand_OnExecuting);
                }

                return _raceTimelineFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Same exclusive toggle pattern for the timeline flyout.
        /// </summary>
        private void raceTimelineFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsRaceBrowserFlyoutVisible = false;
            IsRaceLapsFlyoutVisible = false;
            IsRaceAdjustmentFlyoutVisible = false;
            IsRaceLineupFlyoutVisible = false;
            IsRaceTimelineFlyoutVisible = !IsRaceTimelineFlyoutVisible;
            IsEstimatedPositionFlyoutVisible = false;
            IsAnalysisFlyoutVisible = false;
            IsAnnouncementsFlyoutVisible = false;
        }
        #endregion
        #region Code for EstimatedPositionFlyoutToggle command
        public ICommand EstimatedPositionFlyoutToggleCommand
        {
            get
            {
                if (_estimatedPositionFlyoutToggleCommand == null)
                {
                    _estimatedPositionFlyoutToggleCommand = new CommandStub();
                    _estimatedPositionFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(estimatedPositionFlyoutToggleCommand_OnExecuting);
                }

                return _estimatedPositionFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Same exclusive toggle pattern for the estimated position flyout.
        /// </summary>
        private void estimatedPositionFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsRaceBrowserFlyoutVisible = false;
            IsRaceLapsFlyoutVisible = false;
            IsRaceAdjustmentFlyoutVisible = false;
            IsRaceLineupFlyoutVisible = false;
            IsRaceTimelineFlyoutVisible = false;
            IsEstimatedPositionFlyoutVisible = !IsEstimatedPositionFlyoutVisible;
            IsAnalysisFlyoutVisible = false;
            IsAnnouncementsFlyoutVisible = false;
        }
        #endregion
        #region Code for AnalysisFlyoutToggle command
        public ICommand AnalysisFlyoutToggleCommand
        {
            get
            {
                if (_analysisFlyoutToggleCommand == null)
                {
                    _analysisFlyoutToggleCommand = new CommandStub();
                    _analysisFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(analysisFlyoutToggleCommand_OnExecuting);
                }

                return _analysisFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Same exclusive toggle pattern for the analysis flyout.
        /// </summary>
        private void analysisFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsRaceBrowserFlyoutVisible = false;
            IsRaceLapsFlyoutVisible = false;
            IsRaceAdjustmentFlyoutVisible = false;
            IsRaceLineupFlyoutVisible = false;
            IsRaceTimelineFlyoutVisible = false;
            IsEstimatedPositionFlyoutVisible = false;
            IsAnalysisFlyoutVisible = !IsAnalysisFlyoutVisible;
            IsAnnouncementsFlyoutVisible = false;
        }
        #endregion
        #region Code for AnnouncementsFlyoutToggle command
        public ICommand AnnouncementsFlyoutToggleCommand
        {
            get
            {
                if (_announcementsFlyoutToggleCommand == null)
                {
                    _announcementsFlyoutToggleCommand = new CommandStub();
                    _announcementsFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(announcementsFlyoutToggleCommand_OnExecuting);
                }

                return _announcementsFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Same exclusive toggle pattern for the announcements flyout.
        /// </summary>
        private void announcementsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsRaceBrowserFlyoutVisible = false;
            IsRaceLapsFlyoutVisible = false;
            IsRaceAdjustmentFlyoutVisible = false;
            IsRaceLineupFlyoutVisible = false;
            IsRaceTimelineFlyoutVisible = false;
            IsEstimatedPositionFlyoutVisible = false;
            IsAnalysisFlyoutVisible = false;
            IsAnnouncementsFlyoutVisible = !IsAnnouncementsFlyoutVisible;
        }
        #endregion

        #region Code for RefreshFlyoutDriverList command
        public ICommand RefreshFlyoutDriverListCommand
        {
            get 
            {
                if (_refreshFlyoutDriverListCommand == null)
                {
                    _refreshFlyoutDriverListCommand = new CommandStub();
                    _refreshFlyoutDriverListCommand.OnExecuting += new CommandStub.ExecutingEventHandler(refreshFlyoutDriverListCommand_OnExecuting);
                }

                return _refreshFlyoutDriverListCommand;
            }
        }
        /// <summary>
        /// Rebuilds the collection view source behind the flyout driver list so it reflects the
        /// current live entries.
        /// </summary>
        private void refreshFlyoutDriverListCommand_OnExecuting(object parameter)
        {
            RefreshRaceEntryLiveViewModelsFlyoutCollectionViewSource();
        }
        #endregion

        #region Code for RaceBrowserAnnounce command
        public ICommand RaceBrowserAnnounceCommand
        {
            get 
            {
                if (_raceBrowserAnnounceCommand == null)
                {
                    _raceBrowserAnnounceCommand = new CommandStub();
                    _raceBrowserAnnounceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceBrowserAnnounceCommand_OnExecuting);
                }

                return _raceBrowserAnnounceCommand;
            }
        }
        /// <summary>
        /// Announces the race chosen in the race browser, which must be selected beforehand since
        /// its LID is read directly. Any announce type except ComingUp gives a marshals
        /// announcement with a long race order. ComingUp gives a "Coming up" announcement that uses
        /// the global announcement settings.
        /// </summary>
        private void raceBrowserAnnounceCommand_OnExecuting(object parameter)
        {
            if (_raceBrowserAnnounceType != RaceBrowserAnnounceType.ComingUp)
            {
                // The staff type display text from DisplayHelper starts the spoken phrase,
                // followed by "are".
                string announcement = $"{DisplayHelper.StaffTypeDisplay(true, true)} are";

                TextToSpeechHelper.AnnounceRaceInformation(announcement, false, RaceInformationAnnouncementType.Marshals, true, RaceInformationRaceOrderAnnouncedType.Long, _raceBrowserSelectedRaceBrowserRaceViewModel.Race.LID);
            }
            else
            {
                TextToSpeechHelper.AnnounceRaceInformation("Coming up", true, ScoringEngineGlobal.RaceInformationAnnouncementType, ScoringEngineGlobal.IsRaceInformationRaceOrderAnnounced, ScoringEngineGlobal.RaceInformationRaceOrderAnnouncedType, _raceBrowserSelectedRaceBrowserRaceViewModel.Race.LID);
            }
        }
        #endregion

        #region Code for RaceBrowserViewResults command
        public ICommand RaceBrowserViewResultsCommand
        {
            get
            {
                if (_raceBrowserViewResultsCommand == null)
                {
                    _raceBrowserViewResultsCommand = new CommandStub();
                    _raceBrowserViewResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceBrowserViewResultsCommand_OnExecuting);
                }

                return _raceBrowserViewResultsCommand;
            }
        }
        /// <summary>
        /// Shows the result report of the race selected in the browser, wrapped in the waiting and
        /// available requests so the UI shows a busy state while the report is built.
        /// </summary>
        private void raceBrowserViewResultsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            ScoringEngineGlobal.ReportViewModel.DisplayRaceResultReport(_raceBrowserSelectedRaceBrowserRaceViewModel.Race.LID);
            ScoringEngineGlobal.OnAvailableRequest();
        }
        #endregion

        #region Code for RaceBrowserPrintResults command
        public ICommand RaceBrowserPrintResultsCommand
        {
            get
            {
                if (_raceBrowserPrintResultsCommand == null)
                {
                    _raceBrowserPrintResultsCommand = new CommandStub();
                    _raceBrowserPrintResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceBrowserPrintResultsCommand_OnExecuting);
                }

                return _raceBrowserPrintResultsCommand;
            }
        }
        /// <summary>
        /// Builds the result report data from the global result-layout settings and sends one copy
        /// to the primary printer, inside the same waiting/available pair as the view command.
        /// </summary>
        private void raceBrowserPrintResultsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            TorteRex.Reporting.Objects.ReportData.ReportData reportData = TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.GetRaceResultReportData(_raceBrowserSelectedRaceBrowserRaceViewModel.Race.LID, ScoringEngineGlobal.IsRaceResultSplitPerClass, ScoringEngineGlobal.RaceResultColumn1StatisticType, ScoringEngineGlobal.RaceResultColumn2StatisticType, ScoringEngineGlobal.RaceResultColumn3StatisticType, ScoringEngineGlobal.RaceResultColumn4StatisticType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations, ScoringEngineGlobal.IsPaceAfterEachLapInRaceResults, ScoringEngineGlobal.IsTQListInRaceResults, ScoringEngineGlobal.IsLapsInRaceResults, ScoringEngineGlobal.IsSectorsInRaceResults, ScoringEngineGlobal.TQListInRaceResultsCount, ScoringEngineGlobal.IsTQIndicatorVisible, ScoringEngineGlobal.IsHSIndicatorVisible);

            // Printing runs only on Windows version 6.1 or later; on older versions the report
            // data is still built, nothing is printed, and the available request still follows.
            if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
            {
                RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), 1, ScoringEngineGlobal.IsUsingMinimumInk);
            }
            
            ScoringEngineGlobal.OnAvailableRequest();
        }
        #endregion

        #region Code for RaceBrowserEdit command
        public ICommand RaceBrowserEditCommand
        {
            get
            {
                if (_raceBrowserEditCommand == null)
                {
                    _raceBrowserEditCommand = new CommandStub();
                    _raceBrowserEditCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceBrowserEditCommand_OnExecuting);
                }

                return _raceBrowserEditCommand;
            }
        }
        /// <summary>
        /// Moves to the editor view with the race editor open on the round and race chosen in the
        /// race browser; both selections must be set, since their LIDs are read directly.
        /// </summary>
        private void raceBrowserEditCommand_OnExecuting(object parameter)
        {
            EditorViewNavigationOptions editorViewNavigationOptions = new EditorViewNavigationOptions();
            editorViewNavigationOptions.Type = EditorViewNavigationOptionType.RaceEditor;
            editorViewNavigationOptions.RoundLID = _raceBrowserSelectedRound.LID;
            editorViewNavigationOptions.RaceLID = _raceBrowserSelectedRaceBrowserRaceViewModel.Race.LID;

            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Editor, editorViewNavigationOptions);
        }
        #endregion

        #region Code for AddRaceAdjustment command
        public ICommand AddAdjustmentCommand
        {
            get 
            {
                if (_addAdjustmentCommand == null)
                {
                    _addAdjustmentCommand = new CommandStub();
                    _addAdjustmentCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addAdjustmentCommand_OnExecuting);
                }

                return _addAdjustmentCommand;
            }
        }
        /// <summary>
        /// Adds a manual adjustment to the entry chosen in the adjustments flyout, then resets the
        /// input fields for the next entry.
        /// </summary>
        private void addAdjustmentCommand_OnExecuting(object parameter)
        {
            // With no entry selected the command does nothing.
            if (_selectedRaceAdjustmentsRaceEntryLiveViewModel == null)
            {
                return;
            }

            // An adjustment needs a non-zero amount in at least one of the two number fields; for
            // example long 0 with decimal 0.5 passes, while 0 and 0 is ignored and the inputs are
            // kept.
            if (_adjustmentLongNumber == 0 && _adjustmentDecimalNumber == 0)
            {
                return;
            }

            // Every adjustment added here has the type LapTimeStart; only the field type, the two
            // numbers and the notes come from the inputs.
            _selectedRaceAdjustmentsRaceEntryLiveViewModel.AddRaceAdjustment(TorteRex.TimingEngine.Enums.AdjustmentType.LapTimeStart, _adjustmentFieldType, _adjustmentLongNumber, _adjustmentDecimalNumber, _adjustmentNotes);

            // Reset through the properties rather than the fields, so the bound inputs are cleared
            // as well once the adjustment has been added.
            AdjustmentLongNumber = 0;
            AdjustmentDecimalNumber = 0;
            AdjustmentNotes = string.Empty;
        }
        #endregion
    }
}
