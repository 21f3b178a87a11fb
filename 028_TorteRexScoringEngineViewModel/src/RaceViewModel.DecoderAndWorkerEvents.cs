/*
 * Reacts to events from the decoder manager, the scoring engine globals, several workers and the
 * client worker on behalf of the race view model. Decoder GPS, CAN, passing and photocell handlers
 * check that a track and race are selected, validate the record and push it onto the shared
 * _timingRecordViewModelQueue for later recalculation. Client requests are turned into forced
 * action items and queued on _forcedActionItems rather than acted on here. Status handlers for the
 * decoder and the X2 server set a disconnect flag while a race runs, and on reconnect re-pull
 * passing records for the race. The first primary decoder time is stored once and signals three
 * wait handles used by the start paths.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Cloud.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.Logging;
using TorteRex.CalneVo.Objects.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.SharedResources;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
{
    #region Event Handlers

    /// <summary>
    /// Raises a change notification for each of the twenty sector name properties so bindings
    /// re-read them after the decoder sectors change. It then pushes the full race data out through
    /// both broadcast paths so remote consumers also get the new names.
    /// </summary>
    private void ScoringEngineGlobal_DecoderSectorsChange(object sender, EventArgs e)
    {
        NotifyPropertyChanged(nameof(Sector1Name));
        NotifyPropertyChanged(nameof(Sector2Name));
        NotifyPropertyChanged(nameof(Sector3Name));
        NotifyPropertyChanged(nameof(Sector4Name));
        NotifyPropertyChanged(nameof(Sector5Name));
        NotifyPropertyChanged(nameof(Sector6Name));
        NotifyPropertyChanged(nameof(Sector7Name));
        NotifyPropertyChanged(nameof(Sector8Name));
        NotifyPropertyChanged(nameof(Sector9Name));
        NotifyPropertyChanged(nameof(Sector10Name));
        NotifyPropertyChanged(nameof(Sector11Name));
        NotifyPropertyChanged(nameof(Sector12Name));
        NotifyPropertyChanged(nameof(Sector13Name));
        NotifyPropertyChanged(nameof(Sector14Name));
        NotifyPropertyChanged(nameof(Sector15Name));
        NotifyPropertyChanged(nameof(Sector16Name));
        NotifyPropertyChanged(nameof(Sector17Name));
        NotifyPropertyChanged(nameof(Sector18Name));
        NotifyPropertyChanged(nameof(Sector19Name));
        NotifyPropertyChanged(nameof(Sector20Name));

        BroadcastAllRaceData();
        DeviceCenterBroadcastAllRaceInformation();
    }

    /// <summary>
    /// Mirrors the sector handler for the twenty segment name properties, followed by the same two
    /// full broadcasts.
    /// </summary>
    private void ScoringEngineGlobal_DecoderSegmentsChange(object sender, EventArgs e)
    {
        NotifyPropertyChanged(nameof(Segment1Name));
        NotifyPropertyChanged(nameof(Segment2Name));
        NotifyPropertyChanged(nameof(Segment3Name));
        NotifyPropertyChanged(nameof(Segment4Name));
        NotifyPropertyChanged(nameof(Segment5Name));
        NotifyPropertyChanged(nameof(Segment6Name));
        NotifyPropertyChanged(nameof(Segment7Name));
        NotifyPropertyChanged(nameof(Segment8Name));
        NotifyPropertyChanged(nameof(Segment9Name));
        NotifyPropertyChanged(nameof(Segment10Name));
        NotifyPropertyChanged(nameof(Segment11Name));
        NotifyPropertyChanged(nameof(Segment12Name));
        NotifyPropertyChanged(nameof(Segment13Name));
        NotifyPropertyChanged(nameof(Segment14Name));
        NotifyPropertyChanged(nameof(Segment15Name));
        NotifyPropertyChanged(nameof(Segment16Name));
        NotifyPropertyChanged(nameof(Segment17Name));
        NotifyPropertyChanged(nameof(Segment18Name));
        NotifyPropertyChanged(nameof(Segment19Name));
        NotifyPropertyChanged(nameof(Segment20Name));

        BroadcastAllRaceData();
        DeviceCenterBroadcastAllRaceInformation();
    }

    /// <summary>
    /// No bound properties depend on series events here, so only the two full race broadcasts are
    /// sent.
    /// </summary>
    private void ScoringEngineGlobal_SeriesEventsChange(object sender, EventArgs e)
    {
        BroadcastAllRaceData();
        DeviceCenterBroadcastAllRaceInformation();
    }

    /// <summary>
    /// Only the live race time sync is sent to the device center, not the full race information.
    /// </summary>
    private void TimeTableWorker_TimerSyncChange(object sender, EventArgs e)
    {
        DeviceCenterBroadcastLiveRaceTimeSync();
    }

    /// <summary>
    /// Every status change of the broadcast worker is routed to StartStopRaceBroadcasting, which
    /// decides whether broadcasting should run.
    /// </summary>
    private void BroadcastWorker_StatusChanged(object sender, EventArgs e)
    {
        StartStopRaceBroadcasting();
    }
    
    private void DecoderManager_DecoderChanged(object sender, EventArgs e)
    {
        // refresh if TorteRex Drag Race decoder is primary because SoundPlayerWorker depends on it
        NotifyPropertyChanged(nameof(IsCalraTiaPrimary));        
    }

    /// <summary>
    /// Tracks decoder outages during a running race through _isDecoderDisconnectDetected. A
    /// StartFinishError or Off status while running sets the flag. A later AllConnected or
    /// StartFinishConnectedSplitError status while still running clears it and re-pulls passing
    /// records for the race in progress. Any other status leaves the flag as it is.
    /// </summary>
    private void DecoderManager_StatusChanged(object sender, EventArgs e)
    {
        //** handle decoder disconnect
        if (!ScoringEngineGlobal.DecoderManager.IsStartFinishLineAndIsStartTriggerRetrievalAvailable)
        {
            // When this retrieval capability is not available the handler does nothing, so the
            // flag is neither set nor cleared and no recovery retrieval can happen.
            return;
        }

        //Start Finish Line or Start trigger Error OR Off... set _isDecoderDisconnectDetected, if race running and will not restart if decoder off
        if (ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus == DecoderWorkerStatus.StartFinishError ||
            ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus == DecoderWorkerStatus.Off)
        {
            // The flag is only set while a race runs, so a decoder turned off between races never
            // leads to a retrieval later.
            if (IsRaceRunning)
            {
                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {$"DecoderManager_StatusChanged Start Finish Error or Off"}{Environment.NewLine}", "WorkerLog.txt");
                _isDecoderDisconnectDetected = true;
                return;
            }
        }
        //All decoders connected OR Start finish line is connected but split errors... restart race if _isDecoderDisconnectDetected was true
        else if (ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus == DecoderWorkerStatus.StartFinishConnectedSplitError ||
                 ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus == DecoderWorkerStatus.AllConnected)
            
        {
            // Both conditions are needed: a reconnect with no recorded outage, or after the race
            // has stopped, triggers nothing.
            if (IsRaceRunning && _isDecoderDisconnectDetected)
            {
                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {$"DecoderManager_StatusChanged All Connected or Start Finish Connected But Split Errors"}{Environment.NewLine}", "WorkerLog.txt");

                // The flag is cleared before the retrieval starts. With Off, then AllConnected,
                // then StartFinishConnectedSplitError, only the first reconnect retrieves records.
                _isDecoderDisconnectDetected = false;

                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {$"DecoderManager_StatusChanged RetrieveDecoderPassingRecordsForInProgressRaceAsync Triggered"}{Environment.NewLine}", "WorkerLog.txt");

                RetrieveDecoderPassingRecordsForInProgressRaceAsync(null, true);
            }
        }
    }

    /// <summary>
    /// Uses the same guard chain as the passing handler but has no duplicate filter and no sound.
    /// Records that fail a guard or validation are dropped silently.
    /// </summary>
    private void DecoderManager_GPSReceived(object sender, EventArgs e)
    {
        try
        {
            // exit if track is not selected
            if (ScoringEngineGlobal.SelectedTrack == null)
            {
                return;
            }

            // exit if current race selection has not been set
            if (_currentRaceSelectionRaceViewModel == null)
            {
                return;
            }

            // cast event arg
            var arg = (GPSRecordViewModelArguments)e;

            // validate record and exit if not valid
            if (!TimingEngineHelper.IsGPSRecordViewModelArgumentsValid(arg))
            {
                return;
            }

            // queue recalculation for current track and current race for GPSRecordViewModel
            _timingRecordViewModelQueue.Enqueue(arg.GPSRecordViewModel);
        }
        catch (Exception exception)
        {
            Logger.LogAndSend("DecoderManager_PassingReceived Error", exception.ToString(), "ErrorLog.txt");
            // A bare throw keeps the original stack trace while the exception still reaches the
            // code that raised the event.
            throw;
        }
    }

    /// <summary>
    /// Follows the same pattern as the GPS handler, but for CAN records.
    /// </summary>
    private void DecoderManager_CANReceived(object sender, EventArgs e)
    {
        try
        {
            // exit if track is not selected
            if (ScoringEngineGlobal.SelectedTrack == null)
            {
                return;
            }

            // exit if current race selection has not been set
            if (_currentRaceSelectionRaceViewModel == null)
            {
                return;
            }

            // cast event arg
            var arg = (CANRecordViewModelArguments)e;

            // validate record
            if (!TimingEngineHelper.IsCANRecordViewModelArgumentsValid(arg))
            {
                return;
            }

            // queue recalculation for current track and current race for CANRecordViewModel
            _timingRecordViewModelQueue.Enqueue(arg.CANRecordViewModel);
        }
        catch (Exception exception)
        {
            Logger.LogAndSend("DecoderManager_PassingReceived Error", exception.ToString(), "ErrorLog.txt");
            throw;
        }
    }

    /// <summary>
    /// The order is guards, validation, duplicate filter, optional sound, then enqueue. Filtering
    /// comes before the sound, so a dropped duplicate never plays it.
    /// </summary>
    private void DecoderManager_PassingReceived(object sender, EventArgs e)
    {
        try
        {
            // exit if track is not selected
            if (ScoringEngineGlobal.SelectedTrack == null)
            {
                return;
            }

            // exit if current race selection has not been set
            if (_currentRaceSelectionRaceViewModel == null)
            {
                return;
            }

            // cast event arg
            var arg = (PassingRecordViewModelArguments)e;

            // validate record and exit if not valid
            if (!TimingEngineHelper.IsPassingRecordViewModelArgumentsValid(arg))
            {
                return;
            }

            // skip record if it meets the conditions for duplicate passing or started but no finish
            if (DecoderHelper.IsPassingRecordFiltered(DecoderHelper.ConvertPassingRecordViewModelToPassingRecord(arg.PassingRecordViewModel)))
            {
                return;
            }

            // notify when transponder detected if user has enabled race sounds
            if (ScoringEngineGlobal.RaceSoundsDecoderNumberCrossed && ScoringEngineGlobal.RaceSoundsDecoderNumber == arg.PassingRecordViewModel.DecoderOrderNumber)
            {
                // Dispatcher.Invoke runs the sound call on the UI thread and blocks this handler
                // until it returns, so the record is enqueued only after that.
                ScoringEngineGlobal.App.Dispatcher.Invoke(new Action(() =>
                {
                    ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsDecoderNumberCrossed);
                }));
            }

            // queue recalculation for current track and current race for PassingRecordViewModel
            _timingRecordViewModelQueue.Enqueue(arg.PassingRecordViewModel);
        }
        catch (Exception exception)
        {
            Logger.LogAndSend("DecoderManager_PassingReceived Error", exception.ToString(), "ErrorLog.txt");
            throw;
        }
    }

    /// <summary>
    /// Only sets a flag when the matching live recalculation trigger setting is active. The
    /// out-of-order record itself is not handled here.
    /// </summary>
    private void DecoderManager_PassingOutOfOrderMicrosecondsUTCReceived(object sender, EventArgs e)
    {
        if (ScoringEngineGlobal.IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive)
        {
            // Set to true here and never cleared by this handler.
            _isLiveRaceMicrosecondsUTCOutOfOrderTriggered = true;

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {$"Out of order MicrosecondsUTC passing record received"}{Environment.NewLine}", "ErrorLog.txt");
        }
    }

    /// <summary>
    /// The same flag-only pattern as the MicrosecondsUTC case, controlled by its own setting and
    /// flag.
    /// </summary>
    private void DecoderManager_PassingOutOfOrderPassingNumberReceived(object sender, EventArgs e)
    {
        if (ScoringEngineGlobal.IsLiveRecalculationOutOfOrderPassingNumberTriggerActive)
        {
            _isLiveRacePassingNumberOutOfOrderTriggered = true;

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {$"Out of order PassingNumber passing record received"}{Environment.NewLine}", "ErrorLog.txt");
        }
    }

    /// <summary>
    /// Resent passings skip the track, race-selection and duplicate checks and go to a separate
    /// queue from live passings.
    /// </summary>
    private void DecoderManager_ResendPassingReceived(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (PassingRecordViewModelArguments)e;

        // validate record and exit if not valid
        if (!TimingEngineHelper.IsPassingRecordViewModelArgumentsValid(arg))
        {
            return;
        }

        _resendPassingRecordViewModelsQueue.Enqueue(arg.PassingRecordViewModel);

        // Local wall-clock time of the latest resend, updated only for records that pass
        // validation.
        _lastResendPassingReceived = DateTime.Now;
    }

    /// <summary>
    /// Captures a single timestamp from the primary decoder and wakes anything waiting to start a
    /// race on it. Non-primary decoders and later times are ignored.
    /// </summary>
    private void DecoderManager_TimeReceived(object sender, EventArgs e)
    {
        // exit if track is not selected
        if (ScoringEngineGlobal.SelectedTrack == null)
        {
            return;
        }

        // exit if current race selection has not been set
        if (_currentRaceSelectionRaceViewModel == null)
        {
            return;
        }

        // cast event arg
        var arg = (TimeArguments)e;

        // exit if decoder is not primary
        if (!arg.IsDecoderPrimary)
        {
            return;
        }

        // exit if property already populated
        if (_decoderTimeReceivedMicrosecondsUTC.HasValue)
        {
            return;
        }

        // save value and trigger event handler
        _decoderTimeReceivedMicrosecondsUTC = arg.MicrosecondsUTC;

        // WaitOne(0) checks the handle's state without blocking, and Set is called only when it
        // reports not signalled.
        if (!_decoderTimeReceivedForStartRaceEvent.WaitOne(0))
        {
            _decoderTimeReceivedForStartRaceEvent.Set();
        }

        // Each start path has its own handle, so signalling one does not depend on another having
        // been consumed.
        if (!_decoderTimeReceivedForStartNextRaceEvent.WaitOne(0))
        {
            _decoderTimeReceivedForStartNextRaceEvent.Set();
        }

        // The third handle, for queued staggered starts, follows the same check-then-set rule.
        if (!_decoderTimeReceivedForStartQueuedStaggeredStartsEvent.WaitOne(0))
        {
            _decoderTimeReceivedForStartQueuedStaggeredStartsEvent.Set();
        }
    }    

    /// <summary>
    /// Copies the per-lane line flags from the event into properties. It updates the start mode and
    /// delay range only when they change, then derives the combined lane flags.
    /// </summary>
    private void DecoderManager_DragRaceLineStatusChanged(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (DragRaceLineStatusChangedArguments)e;

        // cache all refreshable properties
        IsLeftLaneStagingLineEnabled = arg.IsLeftLaneStagingLineEnabled;
        IsLeftLaneStagingLineConnected = arg.IsLeftLaneStagingLineConnected;
        IsLeftLaneStartLineConnected = arg.IsLeftLaneStartLineConnected;
        IsLeftLaneSixtyFootLineEnabled = arg.IsLeftLaneSixtyFootLineEnabled;
        IsLeftLaneSixtyFootLineConnected = arg.IsLeftLaneSixtyFootLineConnected;
        IsLeftLaneMidLineEnabled = arg.IsLeftLaneMidLineEnabled;
        IsLeftLaneMidLineConnected = arg.IsLeftLaneMidLineConnected;
        IsLeftLaneSpeedTrapLineEnabled = arg.IsLeftLaneSpeedTrapLineEnabled;
        IsLeftLaneSpeedTrapLineConnected = arg.IsLeftLaneSpeedTrapLineConnected;
        IsLeftLaneFinishLineConnected = arg.IsLeftLaneFinishLineConnected;
        IsRightLaneStagingLineEnabled = arg.IsRightLaneStagingLineEnabled;
        IsRightLaneStagingLineConnected = arg.IsRightLaneStagingLineConnected;
        IsRightLaneStartLineConnected = arg.IsRightLaneStartLineConnected;
        IsRightLaneSixtyFootLineEnabled = arg.IsRightLaneSixtyFootLineEnabled;
        IsRightLaneSixtyFootLineConnected = arg.IsRightLaneSixtyFootLineConnected;
        IsRightLaneMidLineEnabled = arg.IsRightLaneMidLineEnabled;
        IsRightLaneMidLineConnected = arg.IsRightLaneMidLineConnected;
        IsRightLaneSpeedTrapLineEnabled = arg.IsRightLaneSpeedTrapLineEnabled;
        IsRightLaneSpeedTrapLineConnected = arg.IsRightLaneSpeedTrapLineConnected;
        IsRightLaneFinishLineConnected = arg.IsRightLaneFinishLineConnected;

        // drag race 
        var tempStartMode = DecoderHelper.ConvertIntegerToCalraTiaStartMode(arg.StartMode);
        // The value is compared before assigning the backing field, so CalraTiaStartMode raises a
        // notification only on a real change.
        if (_calraTiaStartMode != tempStartMode)
        {
            _calraTiaStartMode = tempStartMode;
            NotifyPropertyChanged(nameof(CalraTiaStartMode));
        }

        // The same StartDelay string feeds both the From and the To conversion, each checked and
        // notified on its own.
        var tempStartDelayFrom = DecoderHelper.ConvertStringToCalraTiaStartDelayFrom(arg.StartDelay);
        if (_calraTiaStartDelayFrom != tempStartDelayFrom)
        {
            _calraTiaStartDelayFrom = tempStartDelayFrom;
            NotifyPropertyChanged(nameof(CalraTiaStartDelayFrom));
        }

        var tempStartDelayTo = DecoderHelper.ConvertStringToCalraTiaStartDelayTo(arg.StartDelay);
        if (_calraTiaStartDelayTo != tempStartDelayTo)
        {
            _calraTiaStartDelayTo = tempStartDelayTo;
            NotifyPropertyChanged(nameof(CalraTiaStartDelayTo));
        }

        // Each combined flag is true when either lane has that line enabled. For example, left mid
        // line off and right mid line on gives IsLaneMidLineEnabled true. The lane properties are
        // set above, so these read the new values.
        IsLaneStagingLineEnabled = IsLeftLaneStagingLineEnabled || IsRightLaneStagingLineEnabled;
        IsLaneSixtyFootLineEnabled = IsLeftLaneSixtyFootLineEnabled || IsRightLaneSixtyFootLineEnabled;
        IsLaneMidLineEnabled = IsLeftLaneMidLineEnabled || IsRightLaneMidLineEnabled;
        IsLaneSpeedTrapLineEnabled = IsLeftLaneSpeedTrapLineEnabled || IsRightLaneSpeedTrapLineEnabled;
    }

    /// <summary>
    /// The failure flag is set even when no race is running. Only a running race shows the error
    /// and is stopped.
    /// </summary>
    private void DecoderManager_DragRaceStartFailure(object sender, EventArgs e)
    {
        _isDragRaceStartFailure = true;

        if (IsRaceRunning)
        {
            ScoringEngineGlobal.ShowErrorMessage("Drag Race Start Failure", "The race was unable to start.  Check your sensors and restart the race.");

            // stop race without saving results
            FalseStartRace(true);
        }
    }

    /// <summary>
    /// Practice sessions return before the flag is set, so a practice finish changes neither
    /// _isDragRaceFinished nor result visibility.
    /// </summary>
    private void DecoderManager_DragRaceFinished(object sender, EventArgs e)
    {
        // if this is a practice, no need to action this...
        if (ScoringEngineGlobal.IsPracticeRunning)
        {
            return;
        }

        _isDragRaceFinished = true;

        UpdateDragRaceResultVisibility();
    }

    /// <summary>
    /// Each light event is persisted as a timeline record for the current race and added to the
    /// live list. Once the race has a start time, reaction times are recomputed for every entry.
    /// </summary>
    private void DecoderManager_LightInfoReceived(object sender, EventArgs e)
    {
        // exit if current race selection has not been set
        if (_currentRaceSelectionRaceViewModel == null)
        {
            return;
        }

        // cast event arg
        var arg = (LightInfoReceivedArguments)e;

        // persist record
        var raceTimelineRecordLiveViewModel = new RaceTimelineRecordLiveViewModel(ScoringEngineGlobal.DataManager
            .CreateRaceTimelineRecord(_currentRaceSelectionRaceViewModel.RaceLID, null, arg.LightType, arg.LaneNumber, arg.MicrosecondsUTC, null), this, arg.LightType, arg.LaneNumber, arg.MicrosecondsUTC);

        // add new record to list
        AddRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);

        // exit if start time has not been set
        if (!_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.HasValue)
        {
            return;
        }

        //load time predictions for each driver no matter the start type
        // process each race entry item
        foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
        {
            // The timeline list is copied again and cast to the base view model type for each
            // entry, so each calculation sees the records present at that moment.
            TimingEngineManager.CalculateReactionTime(
                raceEntryLiveViewModel,
                StartType,
                _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value,
                RaceTimelineRecordLiveViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList());
        }
    }

    /// <summary>
    /// Follows the passing handler's steps, except that the sound depends only on
    /// RaceSoundsPhotocellDetected and not on a decoder number.
    /// </summary>
    private void DecoderManager_PhotocellReceived(object sender, EventArgs e)
    {
        try
        {
            // exit if track is not selected
            if (ScoringEngineGlobal.SelectedTrack == null)
            {
                return;
            }

            // exit if current race selection has not been set
            if (_currentRaceSelectionRaceViewModel == null)
            {
                return;
            }

            // cast event arg
            var arg = (PassingRecordViewModelArguments)e;

            // validate record and exit if not valid
            if (!TimingEngineHelper.IsPassingRecordViewModelArgumentsValid(arg))
            {
                return;
            }

            // skip record if it meets the conditions for duplicate passing or started but no finish
            if (DecoderHelper.IsPassingRecordFiltered(DecoderHelper.ConvertPassingRecordViewModelToPassingRecord(arg.PassingRecordViewModel)))
            {
                return;
            }

            // notify when photocell has been detected if the user as enabled race sounds
            if (ScoringEngineGlobal.RaceSoundsPhotocellDetected)
            {
                ScoringEngineGlobal.App.Dispatcher.Invoke(new Action(() =>
                {
                    ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsPhotocellDetected);
                }));
            }

            // queue recalculation for current track and current race for PassingRecordViewModel
            _timingRecordViewModelQueue.Enqueue(arg.PassingRecordViewModel);
        }
        catch (Exception exception)
        {
            Logger.LogAndSend("DecoderManager_PassingReceived Error", exception.ToString(), "ErrorLog.txt");
            throw;
        }
    }


    /// <summary>
    /// Uses the same outage-flag scheme as the decoder status handler, but for the X2 server:
    /// Disconnected or SocketError while running sets the flag. Connected while running and flagged
    /// clears it, pauses, then retrieves server passing records. Other statuses leave the flag
    /// alone.
    /// </summary>
    private void DecoderManager_MYLAPSX2Server_StatusChanged(object sender, EventArgs e)
    {
        //X2 Server disconnected or socket error... set _isX2ServerDisconnectDetected, if race running
        if (ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.ServerStatus == ServerStatus.Disconnected ||
            ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.ServerStatus == ServerStatus.SocketError)
        {
            if (IsRaceRunning)
            {
                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {$"DecoderManager_MYLAPSX2Server_StatusChanged X2 Server Disconnected"}{Environment.NewLine}", "WorkerLog.txt");
                _isX2ServerDisconnectDetected = true;
                return;
            }
        }
        else if (ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.ServerStatus == ServerStatus.Connected)
        {
            if (IsRaceRunning && _isX2ServerDisconnectDetected)
            {
                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {$"DecoderManager_MYLAPSX2Server_StatusChanged X2 Server Connected"}{Environment.NewLine}", "WorkerLog.txt");

                // The flag is cleared before the pause, so a repeated Connected status does not
                // start a second retrieval.
                _isX2ServerDisconnectDetected = false;

                // give the server time to catch up before retrieving records missed during the disconnect
                Thread.Sleep(RACE_TIMEOUT_SECONDS);

                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {$"DecoderManager_MYLAPSX2Server_StatusChanged RetrieveX2ServerPassingRecordsForInProgressRaceAsync Triggered"}{Environment.NewLine}", "WorkerLog.txt");

                RetrieveX2ServerPassingRecordsForInProgressRaceAsync(null, true);
            }
        }
    }

    /// <summary>
    /// Each client request handler copies its request into a forced action item tagged with the
    /// matching ForcedActionType and queues it. No validation or race state check happens here.
    /// </summary>
    private void ClientWorker_ChildForceFlagAddRequest(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (ClientRequestEventArgs<ChildForceFlagAddRequest>)e;

        // save forced action item for later processing
        var item = new ForcedActionItemForcedFlagAdd
        {
            ForcedActionType = ForcedActionType.ForceFlagAdd,
            FlagType = arg.Request.FlagType,
            MicrosecondsUTC = arg.Request.MicrosecondsUTC,
        };

        _forcedActionItems.Enqueue(item);
    }

    /// <summary>
    /// Carries both the prior and the new time along with the flag type.
    /// </summary>
    private void ClientWorker_ChildForceFlagChangeRequest(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (ClientRequestEventArgs<ChildForceFlagChangeRequest>)e;

        // save forced action item for later processing
        var item = new ForcedActionItemForcedFlagChange
        {
            ForcedActionType = ForcedActionType.ForceFlagChange,
            FlagType = arg.Request.FlagType,
            PriorMicrosecondsUTC = arg.Request.PriorMicrosecondsUTC,
            MicrosecondsUTC = arg.Request.MicrosecondsUTC,
        };

        _forcedActionItems.Enqueue(item);
    }

    private void ClientWorker_ChildForceFlagRemoveRequest(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (ClientRequestEventArgs<ChildForceFlagRemoveRequest>)e;

        // save forced action item for later processing
        var item = new ForcedActionItemForcedFlagRemove
        {
            ForcedActionType = ForcedActionType.ForceFlagRemove,
            FlagType = arg.Request.FlagType,
            MicrosecondsUTC = arg.Request.MicrosecondsUTC,
        };

        _forcedActionItems.Enqueue(item);
    }

    /// <summary>
    /// This item carries only its action type, because the request supplies no data.
    /// </summary>
    private void ClientWorker_ChildForceFalseStartNextRaceRequest(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (ClientRequestEventArgs<ChildForceFalseStartNextRaceRequest>)e;

        // save forced action item for later processing
        var item = new ForcedActionItemForceFalseStartNextRace
        {
            ForcedActionType = ForcedActionType.ForceFalseStartNextRace,
        };

        _forcedActionItems.Enqueue(item);
    }

    /// <summary>
    /// The target race is identified by its round and race order numbers.
    /// </summary>
    private void ClientWorker_ChildForceRaceChangeRequest(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (ClientRequestEventArgs<ChildForceRaceChangeRequest>)e;

        // save forced action item for later processing
        var item = new ForcedActionItemForceRaceChangeByOrderNumber
        {
            ForcedActionType = ForcedActionType.ForceRaceChangeByOrderNumber,
            RoundOrderNumber = arg.Request.RoundOrderNumber,
            RaceOrderNumber = arg.Request.RaceOrderNumber,
        };

        _forcedActionItems.Enqueue(item);
    }

    /// <summary>
    /// The requested start time is copied unchanged onto the item.
    /// </summary>
    private void ClientWorker_ChildForceRaceStartRequest(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (ClientRequestEventArgs<ChildForceRaceStartRequest>)e;

        // save forced action item for later processing
        var item = new ForcedActionItemForceRaceStart
        {
            ForcedActionType = ForcedActionType.ForceRaceStart,
            StartMicrosecondsUTC = arg.Request.StartMicrosecondsUTC,
        };

        _forcedActionItems.Enqueue(item);
    }

    private void ClientWorker_ChildForceRaceFalseStartRequest(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (ClientRequestEventArgs<ChildForceRaceFalseStartRequest>)e;

        // save forced action item for later processing
        var item = new ForcedActionItemForceRaceFalseStart
        {
            ForcedActionType = ForcedActionType.ForceRaceFalseStart,
        };

        _forcedActionItems.Enqueue(item);
    }

    /// <summary>
    /// The requested end time is copied as given, and the race is finished when the item is
    /// processed.
    /// </summary>
    private void ClientWorker_ChildForceRaceFinishRequest(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (ClientRequestEventArgs<ChildForceRaceFinishRequest>)e;

        // save forced action item for later processing
        var item = new ForcedActionItemForceRaceFinish
        {
            ForcedActionType = ForcedActionType.ForceRaceFinish,
            EndMicrosecondsUTC = arg.Request.EndMicrosecondsUTC,
        };

        _forcedActionItems.Enqueue(item);
    }
    /// <summary>
    /// The requested start time for the next race is copied as given.
    /// </summary>
    private void ClientWorker_ChildForceStartNextRaceRequest(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (ClientRequestEventArgs<ChildForceStartNextRaceRequest>)e;

        // save forced action item for later processing
        var item = new ForcedActionItemForceStartNextRace
        {
            ForcedActionType = ForcedActionType.ForceStartNextRace,
            StartMicrosecondsUTC = arg.Request.StartMicrosecondsUTC,
        };

        _forcedActionItems.Enqueue(item);
    }

    /// <summary>
    /// The rental colour is converted from the service's rack colour to the local rental colour
    /// when queued. All other transponder and car fields are copied unchanged.
    /// </summary>
    private void ClientWorker_ChildSetTransponderToLiveRaceEntryRequest(object sender, EventArgs e)
    {
        // cast event arg
        var arg = (ClientRequestEventArgs<ChildSetTransponderToLiveRaceEntryRequest>)e;

        // save forced action item for later processing
        var item = new ForcedActionItemSetTransponderToLiveRaceEntry
        {
            ForcedActionType = ForcedActionType.SetTransponderToLiveRaceEntry,
            RaceEntryLID = arg.Request.RaceEntryLID,
            TransponderType = arg.Request.TransponderType,
            TransponderNumber = arg.Request.TransponderNumber,
            CarID = arg.Request.CarID,
            IsTransponderRental = arg.Request.IsTransponderRental,
            TransponderRentalColor = ServiceHelper.ConvertServiceRackColorToTransponderRentalColor(arg.Request.TransponderRentalColor),
            TranspondeRentalNumber = arg.Request.TransponderRentalNumber,
        };

        _forcedActionItems.Enqueue(item);
    }

    #endregion
}
