/*
 * Shuts down the scoring engine's background workers and timers, either to close the application
 * or to turn a child database into a parent and start everything again. Both paths first stop the
 * heartbeat and save-records timers and then call StopBackgroundThreads. That method begins with
 * StopDecoderManager, which saves decoder settings and records and waits for the decoder servers
 * to stop. It then detaches event handlers, signals each worker to shut down, and polls the worker
 * tasks until they finish. Promotion then clears the child flag, saves it, restarts workers and
 * timers, and raises before and after events so views can clean up and reinitialise. The class
 * also keeps a concurrent stack of manual passing records that is drained in batches, resets
 * timing columns and colours to defaults, and exposes static events for the window.
 */
using TorteRex.Broadcasting;
using TorteRex.Cloud;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.Decoder.MYLAPSX2Server;
using TorteRex.Decoder.MYLAPSX2LinkServer;
using TorteRex.Decoder.FlagtronicsTrackDirector;
using TorteRex.DeviceCenter.Service.Client;
using TorteRex.DeviceCenter.Service.Module;
using TorteRex.DeviceCenter.RIDE.Module;
using TorteRex.DeviceCenter.RMonitor.Module;
using TorteRex.DeviceCenter.MultiLoopTiming.Module;
using TorteRex.DeviceCenter.LorreFen.Module;
using TorteRex.DeviceCenter.RaceLight.Module;
using TorteRex.DeviceCenter.Web.Module;
using TorteRex.DeviceCenter.RaceBoardWeb.Module;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Collections.Concurrent;

namespace TorteRex.ScoringEngine.ViewModel;

public static partial class ScoringEngineGlobal
{
    #region Methods - Start Stop

    /// <summary>
    /// Works in two phases. First every non-null worker has its handlers detached and is told to
    /// shut down, so the workers wind down in parallel. Only after that does the method block,
    /// polling each task in turn. The total wait is therefore close to the slowest worker rather
    /// than the sum of all of them. The calling thread sleeps for the whole wait.
    /// </summary>
    public static void StopBackgroundThreads()
    {
        // The decoder manager is stopped first and synchronously. StopDecoderManager returns only
        // after decoder settings are saved, the X2 servers have left Running and records are
        // saved, so this log line marks all of that as done.
        StopDecoderManager();
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Decoder Manager Shutdown Complete"}{Environment.NewLine}", "WorkerLog.txt");

        // Cloud Worker Shutdown
        if (_cloudWorker != null)
        {
            // Handlers are removed before Shutdown, so events the cloud worker raises while
            // winding down no longer reach this class's handlers.
            _cloudWorker.SessionExpired -= _cloudWorker_SessionExpired;
            _cloudWorker.RequestBatch -= _cloudWorker_RequestBatch;
            _cloudWorker.BatchComplete -= _cloudWorker_BatchComplete;
            _cloudWorker.LogUpdate -= _cloudWorker_LogUpdate;
            _cloudWorker.Shutdown();
            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Cloud Worker Shutdown Initiated"}{Environment.NewLine}", "WorkerLog.txt");
        }

        // Client Worker Shutdown
        if (_clientWorker != null)
        {
            // Logout is called before Shutdown, so the client worker logs out while it is still
            // running.
            _clientWorker.Logout();
            _clientWorker.Shutdown();
            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Client Worker Shutdown Initiated"}{Environment.NewLine}", "WorkerLog.txt");
        }

        // Device Center Worker Shutdown
        if (_deviceCenterManager != null)
        {
            // The manager's own events are detached before Shutdown. The ServiceModule request
            // handlers below are detached after it, and only when a service module exists.
            _deviceCenterManager.LoggingRequest -= _deviceCenterManager_LoggingRequest;
            _deviceCenterManager.ErrorOccurred -= _deviceCenterManager_ErrorOccurred;
            _deviceCenterManager.Shutdown();
            if (_deviceCenterManager.ServiceModule != null)
            {
                // Each removal here must mirror a subscription made when the service module was
                // wired. A request event added there needs a matching line here, or its handler
                // stays attached to the module after shutdown.
                _deviceCenterManager.ServiceModule.DriverOnlineRegistrationRequest -= _serviceModuleWorker_DriverOnlineRegistrationRequest;
                _deviceCenterManager.ServiceModule.DriverOnlineRegistrationUpdateRequest -= _serviceModuleWorker_DriverOnlineRegistrationUpdateRequest;
                _deviceCenterManager.ServiceModule.DriverRaceClassTransponderAddRequest -= _serviceModuleWorker_DriverRaceClassTransponderAddRequest;
                _deviceCenterManager.ServiceModule.DriverRaceClassTranspondersByEventRequest -= _serviceModuleWorker_DriverRaceClassTranspondersByEventRequest;
                _deviceCenterManager.ServiceModule.DriverRaceClassTransponderRequest -= _serviceModuleWorker_DriverRaceClassTransponderRequest;
                _deviceCenterManager.ServiceModule.EventRequest -= _serviceModuleWorker_EventRequest;
                _deviceCenterManager.ServiceModule.EventByDriverRequest -= _serviceModuleWorker_EventByDriverRequest;
                _deviceCenterManager.ServiceModule.EventByDateRangeDriverRequest -= _serviceModuleWorker_EventByDateRangeDriverRequest;
                _deviceCenterManager.ServiceModule.EventDriverRaceClassTransponderRentalAddRequest -= _serviceModuleWorker_EventDriverRaceClassTransponderRentalAddRequest;
                _deviceCenterManager.ServiceModule.EventDriverRaceClassTransponderRentalsRequest -= _serviceModuleWorker_EventDriverRaceClassTransponderRentalsRequest;
                _deviceCenterManager.ServiceModule.FinalResultsReportPDFRequest -= _serviceModuleWorker_FinalResultsReportPDFRequest;
                _deviceCenterManager.ServiceModule.LeaderboardReportPDFRequest -= _serviceModuleWorker_LeaderboardReportPDFRequest;
                _deviceCenterManager.ServiceModule.LiveGPSDriverRequest -= _serviceModule_LiveGPSDriverRequest;
                _deviceCenterManager.ServiceModule.LiveGPSMapRequest -= _serviceModule_LiveGPSMapRequest;
                _deviceCenterManager.ServiceModule.LiveSettingRequest -= _serviceModuleWorker_LiveSettingRequest;
                _deviceCenterManager.ServiceModule.LiveStateRequest -= _serviceModuleWorker_LiveEventStateRequest;
                _deviceCenterManager.ServiceModule.LineupReportPDFRequest -= _serviceModuleWorker_LineupReportPDFRequest;
                _deviceCenterManager.ServiceModule.LocalDriverByAmericanMotorcyclistAssociationNumberRequest -= _serviceModuleWorker_LocalDriverByAmericanMotorcyclistAssociationNumberRequest;
                _deviceCenterManager.ServiceModule.LocalDriverByEventRaceClassNameRequest -= _serviceModuleWorker_LocalDriverByEventRaceClassNameRequest;
                _deviceCenterManager.ServiceModule.LocalDriverByEventRaceClassPermanentCarNumberRequest -= _serviceModuleWorker_LocalDriverByEventRaceClassPermanentCarNumberRequest;
                _deviceCenterManager.ServiceModule.LocalDriverByNameRequest -= _serviceModuleWorker_LocalDriverByNameRequest;
                _deviceCenterManager.ServiceModule.LocalDriverByTransponderRequest -= _serviceModuleWorker_LocalDriverByTransponderRequest;
                _deviceCenterManager.ServiceModule.OnlineRegistrationSyncChangesRequest -= _serviceModuleWorker_OnlineRegistrationSyncChangesRequest;
                _deviceCenterManager.ServiceModule.PracticeLapRequest -= _serviceModuleWorker_PracticeLapRequest;
                _deviceCenterManager.ServiceModule.PracticeSessionReportPDFRequest -= _serviceModuleWorker_PracticeSessionReportPDFRequest;
                _deviceCenterManager.ServiceModule.PracticeSessionRequest -= _serviceModuleWorker_PracticeSessionRequest;
                _deviceCenterManager.ServiceModule.RaceByRoundDriverRequest -= _serviceModuleWorker_RaceByRoundDriverRequest;
                _deviceCenterManager.ServiceModule.RaceByRoundRaceOrderNumberRequest -= _serviceModuleWorker_RaceByRoundRaceOrderNumberRequest;
                _deviceCenterManager.ServiceModule.RaceClassesByEventRequest -= _serviceModuleWorker_RaceClassesByEventRequest;
                _deviceCenterManager.ServiceModule.RaceEntryByDriverRequest -= _serviceModuleWorker_RaceEntryByDriverRequest;
                _deviceCenterManager.ServiceModule.RaceEntryByDriverEventRequest -= _serviceModuleWorker_RaceEntryByDriverEventRequest;
                _deviceCenterManager.ServiceModule.RaceEntryByRacePriorRequest -= _serviceModuleWorker_RaceEntryByRacePriorRequest;
                _deviceCenterManager.ServiceModule.RaceEntryByRaceRequest -= _serviceModuleWorker_RaceEntryByRaceRequest;
                _deviceCenterManager.ServiceModule.RaceLapByRaceResultRequest -= _serviceModuleWorker_RaceLapByRaceResultRequest;
                _deviceCenterManager.ServiceModule.RaceResultReportPDFRequest -= _serviceModuleWorker_RaceResultReportPDFRequest;
                _deviceCenterManager.ServiceModule.RoundByEventDriverRequest -= _serviceModuleWorker_RoundByEventDriverRequest;
                _deviceCenterManager.ServiceModule.TransponderRentalRequest -= _serviceModuleWorker_TransponderRentalRequest;
                _deviceCenterManager.ServiceModule.WorkstationIDRequest -= _serviceModuleWorker_WorkstationIDRequest;
            }
            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Device Center Manager Shutdown Initiated"}{Environment.NewLine}", "WorkerLog.txt");
        }

        // CalneVo Worker Shutdown
        if (_calneVoWorker != null)
        {
            // The same order applies here: detach the batch handlers, then signal shutdown. The
            // wait for the task comes later in the second phase.
            _calneVoWorker.RequestBatch -= _calneVoWorker_RequestBatch;
            _calneVoWorker.BatchComplete -= _calneVoWorker_BatchComplete;
            _calneVoWorker.Shutdown();
            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"CalneVo Worker Shutdown Initiated"}{Environment.NewLine}", "WorkerLog.txt");
        }

        // Broadcast Worker Shutdown
        if (_broadcastWorker != null)
        {
            // Only LogUpdate is detached for the broadcast worker before it is told to shut down.
            _broadcastWorker.LogUpdate -= _broadcastWorker_LogUpdate;
            _broadcastWorker.Shutdown();
            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Broadcast Worker Shutdown Initiated"}{Environment.NewLine}", "WorkerLog.txt");
        }

// Announcer Worker Shutdown
if (_announcerWorker != null)
{
    // The announcer, sound player, time table, weather and Alvedor workers have no handlers
    // detached here; they are only signalled.
    _announcerWorker.Shutdown();
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Announcer Worker Shutdown Initiated"}{Environment.NewLine}", "WorkerLog.txt");
}

// Sound Player Worker Shutdown
if (_soundPlayerWorker != null)
{
    _soundPlayerWorker.Shutdown();
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Sound Player Worker Shutdown Initiated"}{Environment.NewLine}", "WorkerLog.txt");
}

// Time Table Worker Shutdown
if (_timeTableWorker != null)
{
    _timeTableWorker.Shutdown();
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Time Table Worker Shutdown Initiated"}{Environment.NewLine}", "WorkerLog.txt");
}

// Weather Worker Shutdown
if (_weatherWorker != null)
{
    _weatherWorker.Shutdown();
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Weather Worker Shutdown Initiated"}{Environment.NewLine}", "WorkerLog.txt");
}

// Alvedor Broadcast Worker Shutdown
if (_alvedorBroadcastWorker != null)
{
    _alvedorBroadcastWorker.Shutdown();
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Alvedor Broadcast Worker Shutdown Initiated"}{Environment.NewLine}", "WorkerLog.txt");
}

// Wait for Background Tasks to Complete
// Cloud

if (_cloudWorkerTask != null)
{
    // IsCompleted is polled once a second instead of waiting on the task, so a task that ends just
    // after a check costs up to another second. There is no timeout, so a worker that never
    // finishes keeps this loop running indefinitely.
    while (!_cloudWorkerTask.IsCompleted)
    {
        Thread.Sleep(1000);
    }
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Cloud Worker Shutdown Complete"}{Environment.NewLine}", "WorkerLog.txt");
}

// Client

if (_clientWorkerTask != null)
{
    // The client task is awaited only after every worker has been signalled, so it may already be
    // complete and the loop is skipped.
    while (!_clientWorkerTask.IsCompleted)
    {
        Thread.Sleep(1000);
    }
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Client Worker Shutdown Complete"}{Environment.NewLine}", "WorkerLog.txt");
}

// DeviceCenter

if (_deviceCenterManagerTask != null)
{
    // The device center task is awaited the same way. Its shutdown was signalled above, after its
    // manager events were detached.
    while (!_deviceCenterManagerTask.IsCompleted)
    {
        Thread.Sleep(1000);
    }
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Device Center Manager Shutdown Complete"}{Environment.NewLine}", "WorkerLog.txt");
}

// CalneVo

if (_calneVoWorkerTask != null)
{
    // The CalneVo task is polled with the same one-second interval and no timeout.
    while (!_calneVoWorkerTask.IsCompleted)
    {
        Thread.Sleep(1000);
    }
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"CalneVo Worker Shutdown Complete"}{Environment.NewLine}", "WorkerLog.txt");
}

// Broadcast

if (_broadcastWorkerTask != null)
{
    // The broadcast task is polled with the same one-second interval and no timeout.
    while (!_broadcastWorkerTask.IsCompleted)
    {
        Thread.Sleep(1000);
    }
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Broadcast Worker Shutdown Complete"}{Environment.NewLine}", "WorkerLog.txt");
}

// Announcer

if (_announcerWorkerTask != null)
{
    // The announcer task is polled with the same one-second interval and no timeout.
    while (!_announcerWorkerTask.IsCompleted)
    {
        Thread.Sleep(1000);
    }
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Announcer Worker Shutdown Complete"}{Environment.NewLine}", "WorkerLog.txt");
}

// Alvedor Broadcast

if (_alvedorBroadcastWorkerTask != null)
{
    // The Alvedor broadcast task is the last one awaited. Once this returns, the "Complete" log
    // lines show which waits actually ran.
    while (!_alvedorBroadcastWorkerTask.IsCompleted)
    {
        Thread.Sleep(1000);
    }
    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Alvedor Broadcast Worker Shutdown Complete"}{Environment.NewLine}", "WorkerLog.txt");
}
    }

    /// <summary>
    /// Order inside the null check: detach handlers, save decoder settings, call Shutdown, wait for
    /// each X2 server to leave Running, then save records. Records are therefore saved only after
    /// both servers have stopped running. When _decoderManager is null, nothing happens at all,
    /// including no record save. It is public so it can be called on its own, and
    /// StopBackgroundThreads calls it before any other worker is touched.
    /// </summary>
    public static void StopDecoderManager()  // Separate to stop in correct sequence on close and promote to parent
    {
        // Decoder Manager Shutdown
        if (_decoderManager != null)
        {
            _decoderManager.DecoderChanged -= _decoderManager_DecoderChanged;
            _decoderManager.DecoderSettingChanged -= _decoderManager_DecoderSettingChanged;
            _decoderManager.CriticalAlertReceived -= _decoderManager_CriticalAlertReceived;
            _decoderManager.LoggingRequest -= _decoderManager_LoggingRequest;
            // Settings are saved before Shutdown, while the manager is still fully running.
            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Decoder Manager SaveDecoderSettingsToDatabase Started"}{Environment.NewLine}", "WorkerLog.txt");
            DecoderHelper.SaveDecoderSettingsToDatabase();
            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Decoder Manager Shutdown Started"}{Environment.NewLine}", "WorkerLog.txt");
            _decoderManager.Shutdown();
            if (_decoderManager.MYLAPSX2Server != null)
            {
                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Decoder Manager X2 Server Waiting for Disconnect..."}{Environment.NewLine}", "WorkerLog.txt");
                // Polls every 100 ms with no timeout. The loop exits as soon as ServerStatus is
                // anything other than Running.
                while (_decoderManager.MYLAPSX2Server.ServerStatus == TorteRex.Decoder.Objects.Enums.ServerStatus.Running) 
                { 
                    Thread.Sleep(100);
                }
            }
            // This line sits outside the null check, so "Disconnected" is logged even when there
            // is no X2 server.
            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Decoder Manager X2 Server Disconnected"}{Environment.NewLine}", "WorkerLog.txt");
            if (_decoderManager.MYLAPSX2LinkServer != null)
            {
                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Decoder Manager X2 Link Server Waiting for Disconnect..."}{Environment.NewLine}", "WorkerLog.txt");
                // The link server is waited on the same way, after the X2 server, so the two waits
                // run one after the other rather than together.
                while (_decoderManager.MYLAPSX2LinkServer.ServerStatus == TorteRex.Decoder.Objects.Enums.ServerStatus.Running) 
                { 
                    Thread.Sleep(100);
                }
            }
            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Decoder Manager X2 Link Server Disconnected"}{Environment.NewLine}", "WorkerLog.txt");

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"DecoderHelper SaveRecordsToDatabase"}{Environment.NewLine}", "WorkerLog.txt");
            // Runs after both disconnect waits, so records are saved once the servers are no
            // longer Running.
            DecoderHelper.SaveRecordsToDatabase();
        }
    }

    /// <summary>
    /// A null timer is skipped by the null-conditional call, but its "Started" line is still
    /// logged. PromoteChildToParent calls this only after StartBackgroundThreads.
    /// </summary>
    public static void StartTimers()
    {
        // Start Heartbeat and Save Records Timers
        _heartbeatTimer?.Start();
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Heartbeat Timer Started"}{Environment.NewLine}", "WorkerLog.txt");
        _saveRecordsTimer?.Start();
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Save Records Timer Started"}{Environment.NewLine}", "WorkerLog.txt");
    }

    /// <summary>
    /// Stopping a timer does not end a save-records handler that is already running. The loop
    /// therefore waits, checking once a second, until _isSaveRecordsTimerElapsedExecuting is false.
    /// Only then do callers go on to stop workers.
    /// </summary>
    public static void StopTimers()
    {
        // Stop Heartbeat and Save Records Timers
        _heartbeatTimer?.Stop();
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Heartbeat Timer Stopping"}{Environment.NewLine}", "WorkerLog.txt");
        _saveRecordsTimer?.Stop();
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Save Records Timer Stopping"}{Environment.NewLine}", "WorkerLog.txt");
        // If the flag never clears, this loop never exits.
        while (_isSaveRecordsTimerElapsedExecuting) { Thread.Sleep(1000); }
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Save Records Timer Stopped Complete"}{Environment.NewLine}", "WorkerLog.txt");
    }

    #endregion // Methods - Start Stop
    #region Methods - Passing Record View Models

    /// <summary>
    /// Can be called from any thread, because ConcurrentStack handles concurrent pushes. Records
    /// stay here until GetManualPassingRecordViewModelsToSave drains them.
    /// </summary>
    public static void AddManualPassingRecordViewModelToStack(PassingRecordViewModel passingRecordViewModel)
    {
        _manualPassingRecordViewModelsStackToSave.Push(passingRecordViewModel);
    }

    /// <summary>
    /// The array is sized from Count at the moment of the call, and TryPopRange then pops up to
    /// that many items, newest first. For example, if A, B and C were pushed and Count is 3, the
    /// list is C, B, A. Items pushed after Count was read stay for the next call. If another thread
    /// pops in between, poppedCount is smaller, and Take drops the unfilled null slots at the end.
    /// </summary>
    public static List<PassingRecordViewModel> GetManualPassingRecordViewModelsToSave()
    {
        // ConcurrentStack
        PassingRecordViewModel[] manualPassingRecordViewModels = new PassingRecordViewModel[_manualPassingRecordViewModelsStackToSave.Count];
        // With Count 0, the empty array is returned as an empty list without touching the stack.
        if (manualPassingRecordViewModels.Length > 0)
        {
            int poppedCount = _manualPassingRecordViewModelsStackToSave.TryPopRange(manualPassingRecordViewModels, 0, manualPassingRecordViewModels.Length);
            return manualPassingRecordViewModels.Take(poppedCount).ToList();
        }
        return manualPassingRecordViewModels.ToList();
    }

    #endregion // Methods - Passing Record View Models
    #region Methods - Main View

    /// <summary>
    /// IsModalVisible also makes OnKeyPressed ignore every key, so showing the wait modal blocks
    /// keyboard handling.
    /// </summary>
    public static void ShowModalPleaseWait(bool isVisible)
    {
            _mainWindowViewModel.IsModalVisible = isVisible;
    }

    public static void ToggleShowTitleMenus()
    {
        // Each call flips the flag, so two calls restore the original state.
        ShowTitleMenus = !ShowTitleMenus;
    }

    public static void ToggleShowTopMenus()
    {
        ShowTopMenus = !ShowTopMenus;
    }

    #endregion // Methods - Main View
    #region Methods - Report View

    public static void ConnectReportViewModel(ReportViewModel reportViewModel)
    {
        // Stores the report view model in a static field, so the most recent call replaces any
        // earlier one.
        _reportViewModel = reportViewModel;
    }

    #endregion // Methods - Report View
    #region Methods - Misc

    public static Version GetVersion()
    {
        // Reads the version of the process's entry assembly, not of this library's assembly.
        Version version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
        return version;
    }

    /// <summary>
    /// Gives each timing column a distinct consecutive index from 0 to 69 in display order. A new
    /// column needs its own number here; reusing an index would give two columns the same position.
    /// </summary>
    public static void ResetTimingColumnSettingsOrder()
    {
        QueueStartCheckboxOrderNumber = 0;
        PositionOrderNumber = 1;
        TransPaceOrderNumber = 2;
        CarNumberOrderNumber = 3;
        PermanentCarNumberOrderNumber = 4;
        DriverPictureOrderNumber = 5;
        ManufacturerOrderNumber = 6;
        ChassisManufacturerOrderNumber = 7;
        CountryFlagOrderNumber = 8;
        GroupingsOrderNumber = 9;
        DriverNameOrderNumber = 10;
        DialInTimeOrderNumber = 11;
        ReactionTimeOrderNumber = 12;
        SixtyFootTimeOrderNumber = 13;
        MidElapsedTimeOrderNumber = 14;
        FinalElapsedTimeOrderNumber = 15;
        HoleShotTimeOrderNumber = 16;
        LapsOrderNumber = 17;
        AdjustmentLapsOrderNumber = 18;
        AdjustmentTimeOrderNumber = 19;
        LapTimeOrderNumber = 20;
        SpeedOrderNumber = 21;
        RaceLineOrderNumber = 22;
        Sector1OrderNumber = 23;
        Sector2OrderNumber = 24;
        Sector3OrderNumber = 25;
        Sector4OrderNumber = 26;
        Sector5OrderNumber = 27;
        Sector6OrderNumber = 28;
        Sector7OrderNumber = 29;
        Sector8OrderNumber = 30;
        Sector9OrderNumber = 31;
        Sector10OrderNumber = 32;
        Sector11OrderNumber = 33;
        Sector12OrderNumber = 34;
        Sector13OrderNumber = 35;
        Sector14OrderNumber = 36;
        Sector15OrderNumber = 37;
        Sector16OrderNumber = 38;
        Sector17OrderNumber = 39;
        Sector18OrderNumber = 40;
        Sector19OrderNumber = 41;
        Sector20OrderNumber = 42;
        JokerLaneOrderNumber = 43;
        PitTimeOrderNumber = 44;
        PitLastOrderNumber = 45;
        PaceOrderNumber = 46;
        BehindLeadOrderNumber = 47;
        BehindNextOrderNumber = 48;
        TimeOrderNumber = 49;
        ClockUpOrderNumber = 50;
        ClockDownOrderNumber = 51;
        AverageOrderNumber = 52;
        FastOrderNumber = 53;
        Top2ConsecutiveOrderNumber = 54;
        Top3ConsecutiveOrderNumber = 55;
        LiveEQPOrderNumber = 56;
        StartEQPOrderNumber = 57;
        TransponderInfoOrderNumber = 58;
        Top5AverageOrderNumber = 59;
        Top10AverageOrderNumber = 60;
        Top15AverageOrderNumber = 61;
        SectorOrderNumberOrderNumber = 62;
        SectorTimeSinceLastLapOrderNumber = 63;
        SplitOrderNumberOrderNumber = 64;
        SplitTimeSinceLastLapOrderNumber = 65;
        StartPositionOrderNumber = 66;
        EstimatedFinishDateTimeOrderNumber = 67;
        PositionsChangedOrderNumber = 68;
        ChargedYellowsOrderNumber = 69;
    }

    public static void ResetTimingColorSettings()
    {
        // The colours are "#RRGGBB" hex strings. The two chase groupings pair the thresholds 1 and
        // 2 with their own colours.
        ChaseGroupingsFirstSeconds = 1;
        ChaseGroupingsFirstColor = "#008000";
        ChaseGroupingsSecondSeconds = 2;
        ChaseGroupingsSecondColor = "#FF0000";
        ColorNotCheckedIn = "#DD7777";
        ColorLapCrossed = "#FFFF00";
        ColorInvalidLap = "#FF9999";
        ColorLastLapFastest = "#90EE90";
        ColorLastLapBad = "#FFC0CB";
        ColorFastestLapOfRace = "#90EE90";
        ColorSectorActive = "#FFDF00";
        ColorSegmentActive = "#FFDF00";
        ColorJokerLaneActive = "#66FF00";
        ColorPitLaneActive = "#F88FFF";
        ColorSpeedTrapActive = "#F88FFF";
        ColorFinalLap = "#FF9900";
        ColorLapCrossedForFinish = "#FFFF00";
        ColorRaceComplete = "#D3D3D3";
    }

    public static void RefreshSelectedEventSeries()
    {
        // With no selected event, the series list is cleared and the method returns without
        // calling OnSeriesEventsChange, so listeners are not told about the clear.
        if (_selectedEvent == null)
        {
            _selectedEventSeries = new List<Series>();
            return;
        }
        // The series are reloaded from DataManager by the event's LID. The change notification is
        // raised only on this path.
        _selectedEventSeries = DataManager.GetSeriesByEventLID(_selectedEvent.LID);
        OnSeriesEventsChange();
    }
    #endregion // Methods - Misc
    #region Methods - Close

    /// <summary>
    /// Stops the timers first and then the workers, so no save-records run overlaps the worker
    /// shutdown.
    /// </summary>
    public static void CloseApplication()
    {
        // This is logged before the duplicate check, so repeated calls still write "Started".
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"CloseApplication Started"}{Environment.NewLine}", "WorkerLog.txt");
        // Prevent duplicate close events
        if (_isCloseApplicationCalled) { return; }
        // The flag is set before the long stop sequence, so a second call made while stopping
        // returns at once. Nothing here clears it again.
        _isCloseApplicationCalled = true;
        // Stop Heartbeat and Save Records Timers
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"CloseApplication StopTimers Started"}{Environment.NewLine}", "WorkerLog.txt");
        StopTimers();
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"CloseApplication StopTimers Complete"}{Environment.NewLine}", "WorkerLog.txt");
        // Stop Workers
        StopBackgroundThreads();
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"CloseApplication Complete"}{Environment.NewLine}", "WorkerLog.txt");
    }

    #endregion // Methods - Close
    #region Methods - Promote To Parent

    /// <summary>
    /// Captures the cloud sync speed, stops timers and workers, raises BeforeChildPromotion, and
    /// then clears the child flag in memory and in the saved settings. It then reloads the time
    /// table, restarts the workers and timers, and raises AfterChildPromotion. Live data and device
    /// center modules are restarted only when their conditions hold, and the method ends by
    /// navigating to Home. The sync speed is read before StopBackgroundThreads shuts the cloud
    /// worker down. When there is no cloud worker it falls back to 5, and the value is passed to
    /// StartBackgroundThreads.
    /// </summary>
    public static void PromoteChildToParent()
    {
        // Show Status - Starting
        OnWaitingRequest();
        // Get CloudWorker.SyncSpeed - Default when CloudWorker is Null
        int startCloudWorkerSyncSpeed = CloudWorker == null ? 5 : CloudWorker.SyncSpeed;

        // Stop Heartbeat and Save Records Timers
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"PromoteChildToParent StopTimers Started"}{Environment.NewLine}", "WorkerLog.txt");
        // The timers are stopped before the workers; StopTimers waits until any running
        // save-records handler finishes.
        StopTimers();
        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"PromoteChildToParent StopTimers Complete"}{Environment.NewLine}", "WorkerLog.txt");
        // Stop Workers
        StopBackgroundThreads();
        // Fire Event to Cleanup Controls
        OnBeforeChildPromotion();
        // Change Child Status to Parent
        _isChild = false;
        // The parent state is saved through UpdateGeneralSetting before any worker is restarted.
        _generalSetting.IsChildDatabase = false;
        DataManager.UpdateGeneralSetting(_generalSetting);
        // Reload Event Time Table
        _timeTableWorker.ReloadEventTimeTable();
        // Start Workers
        StartBackgroundThreads(false, startCloudWorkerSyncSpeed, true);
        // Start Heartbeat and Save Records Timers
        StartTimers();
        // Re-Initialize Control Values
        OnAfterChildPromotion();
        // Show Status - Available
        OnAvailableRequest();
        // Start Real-Time Race Data Streaming
        if (_broadcastSetting.IsAutoStart && _isRaceRunning)
        {
            // Live data is restarted only when a race is already running and auto-start is on.
            LiveDataHelper.StartLiveData(false);
        }
            // Start Alvedor Real-Time Race Data Streaming
            if (_alvedorBroadcastSetting.IsAutoStart && _isRaceRunning)
        {
            // The Alvedor stream uses its own auto-start setting but the same running-race
            // condition.
            AlvedorLiveDataHelper.StartLiveData(false);
        }
        // Start Device Center Services
        if (DeviceCenterManager != null && DeviceCenterIsAutoStart && PlanTypeHelper.IsDeviceCenterAllowed())
        {
            // Modules start only when a manager exists, auto-start is on and PlanTypeHelper allows
            // the device center.
            DeviceCenterManager.StartModules();
        }
// Show Home View
        OnViewNavigation(ScoringEngineViewType.Home);
    }

    #endregion // Methods - Promote To Parent
    #region Events

    /// <summary>
    /// Raised after all workers have stopped but before the child flag changes, so subscribers
    /// still see the child state.
    /// </summary>
    public static event EventHandler BeforeChildPromotion;
    public static void OnBeforeChildPromotion()
    {
        if (BeforeChildPromotion != null)
        {
            // The sender is null because the class is static, and subscribers get EventArgs.Empty.
            BeforeChildPromotion(null, System.EventArgs.Empty);
        }
    }
    /// <summary>
    /// Raised after workers and timers are running again, and before the available status is shown.
    /// </summary>
    public static event EventHandler AfterChildPromotion;
    public static void OnAfterChildPromotion()
    {
        if (AfterChildPromotion != null)
        {
            AfterChildPromotion(null, System.EventArgs.Empty);
        }
    }
    public static event EventHandler KeyPressed;
    /// <summary>
    /// While the modal is visible, the method returns early, so neither the Escape handling nor
    /// KeyPressed subscribers see the key.
    /// </summary>
    public static void OnKeyPressed(System.Windows.Input.KeyEventArgs keyEventArgs)
    {
        // Disable Keypresses on Main Window while in Edit Mode
        if (_mainWindowViewModel.IsModalVisible)
        {
            return;
        }

        // Escape leaves full screen before subscribers receive the key, so they see IsFullScreen
        // already false.
        if (keyEventArgs.Key == System.Windows.Input.Key.Escape)
        {
            if (IsFullScreen)
            {
                IsFullScreen = false;
            }
        }

        if (KeyPressed != null)
        {
            // Unlike the other events, this one passes the original KeyEventArgs, so subscribers
            // can inspect the key.
            KeyPressed(null, keyEventArgs);
        }
    }
    public static event EventHandler MinimizeRequest;
    /// <summary>
    /// Raises MinimizeRequest with a null sender; nothing happens when there are no subscribers.
    /// </summary>
    public static void OnMinimizeRequest()
    {
        if (MinimizeRequest != null)
        {
            MinimizeRequest(null, System.EventArgs.Empty);
        }
    }
    public static event EventHandler MaximizeRestoreRequest;
    /// <summary>
    /// Raises MaximizeRestoreRequest with a null sender; whether the window maximises or restores
    /// is left to the subscriber.
    /// </summary>
    public static void OnMaximizeRestoreRequest()
    {
        if (MaximizeRestoreRequest != null)
        {
            MaximizeRestoreRequest(null, System.EventArgs.Empty);
        }
    }
    public static event EventHandler FullScreenRequest;
    /// <summary>
    /// Raises FullScreenRequest with a null sender; OnKeyPressed clears IsFullScreen on Escape.
    /// </summary>
    public static void OnFullScreenRequest()
    {
        if (FullScreenRequest != null)
        {
            FullScreenRequest(null, System.EventArgs.Empty);
        }
    }
    public static event EventHandler ClosingRequest;
    /// <summary>
    /// Raises ClosingRequest with a null sender. This does not call CloseApplication itself.
    /// </summary>
    public static void OnClosingRequest()
    {
        if (ClosingRequest != null)
        {
            ClosingRequest(null, System.EventArgs.Empty);
        }
    }
    /// <summary>
    /// PromoteChildToParent finishes by raising navigation to the Home view through
    /// OnViewNavigation.
    /// </summary>
    public static event EventHandler ViewNavigation;

    #endregion // Events
}
