/*
 * Glue for several background workers: it answers cloud and CalneVo batch requests, keeps a child
 * client connection alive, routes device-center and worker log output to text files, and forwards
 * service-module requests to ServiceHelper or GPSViewModel. Batch work runs on Task.Run so the
 * raising thread returns at once, and a finally block always hands the worker its reply or
 * completion signal. Reconnection relies on a shared timer: Disconnected starts it, each tick
 * connects or logs in, Connected logs in early, and an accepted login stops it. Log handlers
 * return early unless their static flag is set.
 */
#nullable enable

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows;

using TorteRex.DeviceCenter.Objects.EventArguments;

using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine;

namespace TorteRex.ScoringEngine.ViewModel
{
    public static partial class ScoringEngineGlobal
    {
        /// <summary>
        /// Serves a cloud worker's request for pending items; the worker gets its answer through
        /// CloudWorker.SupplyBatch rather than through this handler's return.
        /// </summary>
        private static void _cloudWorker_RequestBatch(object sender, EventArgs e)
        {
            // The cast runs on the raising thread, so args of another type throw here, before any
            // task starts and before the worker is answered.
            var requestBatchEventArgs = (Cloud.Objects.EventArguments.RequestCloudBatchEventArgs)e;
            // These defaults are what the worker receives if CloudHelper.SupplyBatch throws: zero
            // syncs left and an empty list.
            long cloudSyncsLeft = 0;
            List<Cloud.Objects.Methods.CloudBatchRequestItem> cloudBatchRequestItems = new();
            // Not awaited, so the handler returns immediately and the batch is built on a
            // thread-pool thread.
            Task.Run(() =>
            {
                string error = String.Empty;
                try
                {
                    // BatchMax caps how many items are asked for; the out parameter fills the
                    // count the finally block reports.
                    cloudBatchRequestItems = CloudHelper.SupplyBatch(requestBatchEventArgs.BatchMax, out cloudSyncsLeft);
                }
                catch (Exception exc)
                {
                    // Only the message text reaches the worker; the exception object and stack
                    // trace are not passed on or logged here.
                    error = exc.Message;
                }
                finally
                {
                    // Runs on success and on failure, so the worker is always answered; on failure
                    // error is non-empty.
                    CloudWorker!.SupplyBatch(cloudSyncsLeft, cloudBatchRequestItems, error);
                }
            });
        }

        /// <summary>
        /// Hands the cloud responses to CloudHelper and then tells the worker it may continue.
        /// </summary>
        private static void _cloudWorker_BatchComplete(object sender, EventArgs e)
        {
            var cloudBatchCompleteEventArgs = (Cloud.Objects.EventArguments.CloudBatchCompleteEventArgs)e;
            Task.Run(() =>
            {
                try
                {
                    // Exceptions from CompleteBatch are not caught; they stay in the unawaited
                    // task after the finally block runs.
                    CloudHelper.CompleteBatch(cloudBatchCompleteEventArgs.CloudBatchResponseDataItems);
                }
                finally
                {
                    // Signalled even when CompleteBatch throws, so the worker is released whatever
                    // the outcome.
                    CloudWorker!.SignalBatchCompleteProcessingDone();
                }
            });
        }

        private static void _cloudWorker_LogUpdate(object sender, EventArgs e)
        {
            // With cloud logging switched off, the event is dropped before the args are cast.
            if (!_logCloudOutput) return;
            var cloudWorkerLogUpdateEventArgs = (Cloud.Objects.EventArguments.CloudWorkerLogUpdateEventArgs)e;

            // The timestamp comes from the event args, not from the time of handling, in 24-hour
            // form with milliseconds; each entry ends with a newline.
            Logging.Logger.Log($"[{cloudWorkerLogUpdateEventArgs.UTCDateTime.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {cloudWorkerLogUpdateEventArgs.Endpoint}: {cloudWorkerLogUpdateEventArgs.LogEntry}" + Environment.NewLine, "CloudWorkerLog.txt");
        }

        /// <summary>
        /// Each tick does at most one step: connect if disconnected, otherwise log in if not yet
        /// logged in, so a full recovery can take two ticks unless Connected logs in first.
        /// </summary>
        private static void _clientWorkerAutoReconnectTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // With auto-reconnect switched off, a tick that still fires does nothing.
            if (_deviceCenterSetting.ServiceClientIsChildAutoReconnect)
            {
                if (!_clientWorker!.IsConnected)
                {
                    // Reconnects to the stored parent address; login is left to the Connected
                    // handler or a later tick.
                    _clientWorker.Connect(_parentIP);
                }
                else if (!_clientWorker.IsLoggedIn)
                {
                    _clientWorker.LoginForChild(_userName, _password, DateTime.Now);
                }
            }
        }

        /// <summary>
        /// Logs in as soon as the connection is up instead of waiting for the next timer tick.
        /// </summary>
        private static void _clientWorker_Connected(object sender, EventArgs e)
        {
            if (_deviceCenterSetting.ServiceClientIsChildAutoReconnect && !_clientWorker!.IsLoggedIn)
            {
                _clientWorker!.LoginForChild(_userName, _password, DateTime.Now);
            }
        }

        private static void _clientWorker_LoginResponse(object sender, EventArgs e)
        {
            var loginResponseEventArgs = (ClientResponseEventArgs<LoginResponse>)e;
            // A rejected login leaves the timer running, so later ticks keep retrying the login.
            if (loginResponseEventArgs.Response.IsLoginAccepted && _clientWorkerAutoReconnectTimer!.Enabled)
            {
                _clientWorkerAutoReconnectTimer.Stop();
            }
        }

        private static void _clientWorker_Disconnected(object sender, EventArgs e)
        {
            // The Enabled check avoids restarting a timer that is already running after repeated
            // disconnects.
            if (_deviceCenterSetting.ServiceClientIsChildAutoReconnect && !_clientWorkerAutoReconnectTimer!.Enabled)
            {
                _clientWorkerAutoReconnectTimer.Start();
            }
        }

        private static void _deviceCenterManager_LoggingRequest(object sender, EventArgs e)
        {
            // When device-center module logging is off, every entry is discarded.
            if (!_isDeviceCenterModulesLoggingEnabled) return;
            var deviceCenterLoggingEventArgs = (DeviceCenterLoggingEventArgs)e;
            // Only the two named modules are logged; any other module name falls through the
            // switch and its entry is dropped.
            switch (deviceCenterLoggingEventArgs.ModuleName)
            {
                case "RMonitor":
                    // The time stamped here is UtcNow at handling time, since the args carry no
                    // timestamp of their own.
                    Logging.Logger.Log($"[{DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {deviceCenterLoggingEventArgs.LogEntry}" + Environment.NewLine, "RMonitorModuleWorkerLog.txt");
                    break;
                case "Multiloop Timing":
                    Logging.Logger.Log($"[{DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {deviceCenterLoggingEventArgs.LogEntry}", "MultiLoopTimingModuleWorkerLog.txt");
                    break;
            }
        }

        private static void _deviceCenterManager_ErrorOccurred(object sender, EventArgs e)
        {
            var deviceCenterErrorEventArgs = (DeviceCenterErrorEventArgs)e;
            // Errors are logged whatever the logging flags say, with the module name in the
            // heading and the error passed separately.
            Logging.Logger.Log($"DeviceCenter [{deviceCenterErrorEventArgs.ModuleName}] Error", deviceCenterErrorEventArgs.Error, "DeviceCenterErrorLog.txt");
        }

        /// <summary>
        /// Each Send handler below answers the request on the worker's thread; exceptions are not
        /// caught here.
        /// </summary>
        private static void _serviceModuleWorker_DriverOnlineRegistrationRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendDriverOnlineRegistrationResponse(e);
        }

        private static void _serviceModuleWorker_DriverOnlineRegistrationUpdateRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendDriverOnlineRegistrationUpdateResponse(e);
        }

        private static void _serviceModuleWorker_DriverRaceClassTransponderAddRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendDriverRaceClassTransponderAddResponse(e);
        }

        private static void _serviceModuleWorker_DriverRaceClassTranspondersByEventRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendDriverRaceClassTranspondersByEventResponse(e);
        }

        private static void _serviceModuleWorker_DriverRaceClassTransponderRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendDriverRaceClassTransponderResponse(e);
        }

        private static void _serviceModuleWorker_EventRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendEventResponse(e);
        }

        private static void _serviceModuleWorker_EventByDriverRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendEventByDriverResponse(e);
        }

        private static void _serviceModuleWorker_EventByDateRangeDriverRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendEventByDateRangeDriverResponse(e);
        }

        private static void _serviceModuleWorker_EventDriverRaceClassTransponderRentalAddRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendEventDriverRaceClassTransponderRentalAddResponse(e);
        }

        private static void _serviceModuleWorker_EventDriverRaceClassTransponderRentalsRequest(object sender, EventArgs e)
        {
            ServiceHelper.EventDriverRaceClassTransponderRentalsResponse(e);
        }

        private static void _serviceModuleWorker_FinalResultsReportPDFRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendFinalResultsReportPDFResponse(e);
        }

        private static void _serviceModuleWorker_LiveEventStateRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLiveEventStateResponse(e);
        }

        private static void _serviceModuleWorker_LeaderboardReportPDFRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLeaderboardReportPDFResponse(e);
        }

        private static void _serviceModule_LiveGPSMapRequest(object sender, EventArgs e)
        {
            // Unlike the ServiceHelper handlers, the sender is passed along too; if GPSViewModel
            // is null the request is not handled here.
            GPSViewModel?.DeviceCenterLiveGPSMapRequest(sender, e);
        }

        private static void _serviceModule_LiveGPSDriverRequest(object sender, EventArgs e)
        {
            // Same null-conditional routing as the map request; with no GPS view model the call is
            // skipped.
            GPSViewModel?.DeviceCenterLiveGPSDriverRequest(sender, e);
        }

        private static void _serviceModuleWorker_LiveSettingRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLiveSettingResponse(e);
        }

        private static void _serviceModuleWorker_LineupReportPDFRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLineupReportPDFResponse(e);
        }

        private static void _serviceModuleWorker_LocalDriverByAmericanMotorcyclistAssociationNumberRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLocalDriverByAmericanMotorcyclistAssociationNumberResponse(e);
        }

        private static void _serviceModuleWorker_LocalDriverByEventRaceClassNameRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLocalDriverByEventRaceClassNameResponse(e);
        }

        private static void _serviceModuleWorker_LocalDriverByEventRaceClassPermanentCarNumberRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLocalDriverByEventRaceClassPermanentCarNumberResponse(e);
        }

        private static void _serviceModuleWorker_LocalDriverByNameRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLocalDriverByNameResponse(e);
        }

        private static void _serviceModuleWorker_LocalDriverByTransponderRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLocalDriverByTransponderResponse(e);
        }

        private static void _serviceModuleWorker_OnlineRegistrationSyncChangesRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendOnlineRegistrationSyncChangesResponse(e);
        }

        private static void _serviceModuleWorker_PracticeLapRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendPracticeLapResponse(e);
        }

        private static void _serviceModuleWorker_PracticeSessionReportPDFRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendPracticeSessionReportPDFResponse(e);
        }

        private static void _serviceModuleWorker_PracticeSessionRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendPracticeSessionResponse(e);
        }

        private static void _serviceModuleWorker_RaceByRoundDriverRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendRaceByRoundDriverResponse(e);
        }

        private static void _serviceModuleWorker_RaceByRoundRaceOrderNumberRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendRaceByRoundRaceOrderNumberResponse(e);
        }

        private static void _serviceModuleWorker_RaceClassesByEventRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendRaceClassesByEventResponse(e);
        }

        private static void _serviceModuleWorker_RaceEntryByRacePriorRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendRaceEntryByRacePriorResponse(e);
        }

        private static void _serviceModuleWorker_RaceEntryByRaceRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendRaceEntryByRaceResponse(e);
        }

        private static void _serviceModuleWorker_RaceEntryByDriverEventRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendRaceEntryByDriverEventResponse(e);
        }

        private static void _serviceModuleWorker_RaceEntryByDriverRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendRaceEntryByDriverResponse(e);
        }

        private static void _serviceModuleWorker_RaceLapByRaceResultRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendRaceLapByRaceResultResponse(e);
        }

        private static void _serviceModuleWorker_RaceResultReportPDFRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendRaceResultReportPDFResponse(e);
        }

        private static void _serviceModuleWorker_RoundByEventDriverRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendRoundByEventDriverResponse(e);
        }

        private static void _serviceModuleWorker_TransponderRentalRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendTransponderRentalResponse(e);
        }

        private static void _serviceModuleWorker_WorkstationIDRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendWorkstationIDResponse(e);
        }

        /// <summary>
        /// Answers the CalneVo worker's request for up to BatchMax pending items along with the
        /// count still left to sync.
        /// </summary>
        private static void _calneVoWorker_RequestBatch(object sender, EventArgs e)
        {
            var requestCalneVoBatchEventArgs = (CalneVo.Objects.EventArguments.RequestCalneVoBatchEventArgs)e;
            // Defaults sent to the worker when CalneVoHelper.SupplyBatch throws: zero left and an
            // empty list.
            long calneVoSyncsLeft = 0;
            List<CalneVo.Objects.Methods.CalneVoBatch.CalneVoBatchRequestItem> calneVoBatchRequestItems = new();
            Task.Run(() =>
            {
                try
                {
                    // No catch block here, so unlike the cloud path no error text reaches the
                    // worker; the exception stays in the unawaited task.
                    calneVoBatchRequestItems = CalneVoHelper.SupplyBatch(requestCalneVoBatchEventArgs.BatchMax, out calneVoSyncsLeft);
                }
                finally
                {
                    // Always answers the CalneVo worker, even when SupplyBatch throws.
                    CalneVoWorker!.SupplyBatch(calneVoSyncsLeft, calneVoBatchRequestItems);
                }
            });
        }

        /// <summary>
        /// Hands the CalneVo responses to CalneVoHelper and then releases the worker.
        /// </summary>
        private static void _calneVoWorker_BatchComplete(object sender, EventArgs e)
        {
            // The cast happens inside the task, so a wrong args type throws within try and the
            // finally block still releases the worker.
            Task.Run(() =>
            {
                try
                {
                    CalneVoHelper.CompleteBatch(((CalneVo.Objects.EventArguments.CalneVoBatchCompleteEventArgs)e).CalneVoBatchResponseItems);
                }
                finally
                {
                    // Runs whether CompleteBatch succeeded or threw, so the worker is never left
                    // waiting on this step.
                    CalneVoWorker!.SignalBatchCompleteProcessingDone();
                }
            });
        }

        private static void _broadcastWorker_LogUpdate(object sender, EventArgs e)
        {
            // With broadcast logging off, the event is ignored before casting.
            if (!_logBroadcastOutput) return;
            var broadcastWorkerLogUpdateEventArgs = (Broadcasting.Objects.EventArguments.BroadcastWorkerLogUpdateEventArgs)e;

            // Same layout as the cloud log, but the label is the event name rather than an
            // endpoint, written to its own file.
            Logging.Logger.Log($"[{broadcastWorkerLogUpdateEventArgs.UTCDateTime.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {broadcastWorkerLogUpdateEventArgs.EventName}: {broadcastWorkerLogUpdateEventArgs.LogEntry}" + Environment.NewLine, "BroadcastWorkerLog.txt");
        }
    }
}
