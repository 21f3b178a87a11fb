/*
 * Starts and wires the scoring engine's background workers: timing decoders, cloud sync, the
 * client service, the device center and its modules, CalneVo, broadcast, announcer, sound, time
 * table, weather and Alvedor broadcast. Most Launch methods optionally build a new worker into a
 * shared static field, copy values from the matching setting field onto it, subscribe handlers and
 * start the worker's Start method on a task kept in a static field. Plan-type checks, add-on
 * flags, forced login mode and child mode decide which workers are loaded or started. The timer
 * handlers skip a tick while the previous one is still running. The remaining handlers send
 * decoder changes to persistence, critical alerts to a warning message, logger send requests to a
 * cloud admin notification and expired sessions to a re-login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public static partial class ScoringEngineGlobal
    {
        #region Decoders
        /// <summary>
        /// Builds a new decoder manager only when createNewWorkerObject is true; otherwise it
        /// configures whatever manager is already held. Each server or director is created only
        /// when the plan allows it and the manager has none yet, so its connection values are read
        /// from the settings once at creation. Start is still called on every run whose setting is
        /// on. The decoders for the selected track are then trimmed, renumbered and loaded.
        /// </summary>
        private static void LaunchDecoderManager(bool createNewWorkerObject, bool isChild)
        {
            if (createNewWorkerObject)
            {
                _decoderManager = new Decoder.Manager.DecoderManager();
            }

            // A server object already held by the manager is kept as is, so this block does not
            // push changed X2 settings onto it.
            if (Helpers.PlanTypeHelper.IsMYLAPSX2ServerAllowed())
            {
                if (_decoderManager.MYLAPSX2Server == null)
                {
                    Decoder.MYLAPSX2Server.MYLAPSX2Server mylapsX2Server = new Decoder.MYLAPSX2Server.MYLAPSX2Server();
                    mylapsX2Server.IPAddress = _x2Setting.ServerIPAddress;
                    mylapsX2Server.Username = _x2Setting.ServerUsername;
                    mylapsX2Server.Password = _x2Setting.ServerPassword;
                    mylapsX2Server.IsFlagCallsAllowed = _x2Setting.ServerIsFlagCallsAllowed;
                    mylapsX2Server.IsUsingAdjustedTime = _x2Setting.ServerIsUsingAdjustedTime;

                    _decoderManager.LoadMYLAPSX2Server(mylapsX2Server);
                }

                // Runs whether the server was just created or already loaded.
                if (_x2Setting.ServerIsOn)
                {
                    _decoderManager.StartMYLAPSX2Server();
                }
            }

            if (Helpers.PlanTypeHelper.IsMYLAPSX2LinkServerAllowed())
            {
                if (_decoderManager.MYLAPSX2LinkServer == null)
                {
                    Decoder.MYLAPSX2LinkServer.MYLAPSX2LinkServer mylapsX2LinkServer = new Decoder.MYLAPSX2LinkServer.MYLAPSX2LinkServer();
                    mylapsX2LinkServer.IPAddress = _x2Setting.LinkServerIPAddress;
                    mylapsX2LinkServer.Username = _x2Setting.LinkServerUsername;
                    mylapsX2LinkServer.Password = _x2Setting.LinkServerPassword;
                    mylapsX2LinkServer.IsFlagCallsAllowed = _x2Setting.LinkServerIsFlagCallsAllowed;
                    mylapsX2LinkServer.IsUsingAdjustedTime = _x2Setting.LinkServerIsUsingAdjustedTime;
                    // A child instance never turns on automatic race link activation, whatever the
                    // setting says; only a non-child instance follows the setting.
                    mylapsX2LinkServer.IsAutomaticRaceLinkActivation = (!isChild && _x2Setting.LinkServerIsAutomaticRaceLinkActivation);

                    _decoderManager.LoadMYLAPSX2LinkServer(mylapsX2LinkServer);
                }

                if (_x2Setting.LinkServerIsOn)
                {
                    _decoderManager.StartMYLAPSX2LinkServer();
                }
            }

            if (Helpers.PlanTypeHelper.IsFlagtronicsTrackDirectorAllowed())
            {
                if (_decoderManager.FlagtronicsTrackDirector == null)
                {
                    Decoder.FlagtronicsTrackDirector.FlagtronicsTrackDirector flagtronicsTrackDirector = new Decoder.FlagtronicsTrackDirector.FlagtronicsTrackDirector();
                    // The track director setting is stored as a model enum and must be mapped to
                    // the decoder library's own connection type enum.
                    flagtronicsTrackDirector.ConnectionType = Helpers.DecoderHelper.ConvertFromModelTrackDirectorConnectionTypeToDecoderTrackDirectorConnectionType(_flagtronicsSetting.TrackDirectorConnectionType);
                    flagtronicsTrackDirector.PortName = _flagtronicsSetting.TrackDirectorPortName;
                    flagtronicsTrackDirector.IPAddress = _flagtronicsSetting.TrackDirectorIPAddress;
                    flagtronicsTrackDirector.URL = _flagtronicsSetting.TrackDirectorURL;
                    flagtronicsTrackDirector.IsReadOnly = _flagtronicsSetting.TrackDirectorIsReadOnly;

                    _decoderManager.LoadFlagtronicsTrackDirector(flagtronicsTrackDirector);
                }

                if (_flagtronicsSetting.TrackDirectorIsOn)
                {
                    _decoderManager.StartFlagtronicsTrackDirector();
                }
            }

            _decoderManager.DecoderChanged += _decoderManager_DecoderChanged;
            _decoderManager.DecoderSettingChanged += _decoderManager_DecoderSettingChanged;
            _decoderManager.CriticalAlertReceived += _decoderManager_CriticalAlertReceived;
            _decoderManager.LoggingRequest += _decoderManager_LoggingRequest;

            // With no selected track the lookup uses LID 0.
            List<Decoder.Objects.Interfaces.IDecoder>? decoders = Helpers.DecoderHelper.GetIDecodersByTrackLID(SelectedTrack?.LID ?? 0);
            // The plan's decoder limit is applied to the ordered list before types are filtered.
            // With a limit of 2 and order numbers 1, 2 and 3, the decoder at 3 is dropped first;
            // if the type of the decoder at 2 is then not allowed, only one decoder remains, even
            // if the one at 3 had an allowed type.
            decoders = decoders.OrderBy(x => x.OrderNumber).Take(Helpers.PlanTypeHelper.GetDecoderLimit()).ToList();
            // The loop walks an array copy, so removing items from decoders inside it does not
            // break the enumeration.
            foreach (Decoder.Objects.Interfaces.IDecoder decoder in decoders.ToArray())
            {
                if (!Helpers.PlanTypeHelper.IsDecoderTypeAllowed(decoder.Type))
                {
                    Decoder.Objects.Enums.DecoderType? decoderType = Helpers.PlanTypeHelper.GetDefaultDecoderType();
                    decoders.Remove(decoder);
                }
            }

            // Renumbers the surviving decoders to 1..n in their current order. Order numbers 1, 3
            // and 4 become 1, 2 and 3; the decoders that were at 3 and 4 are marked active and
            // saved, while the one already at 1 is neither changed nor saved.
            int orderNumber = 1;
            foreach (Decoder.Objects.Interfaces.IDecoder decoder in decoders.ToArray())
            {
                if (decoder.OrderNumber != orderNumber)
                {
                    decoder.IsActive = true;
                    decoder.OrderNumber = orderNumber;

                    Helpers.DecoderHelper.UpdateDecoder(decoder);
                }

                orderNumber += 1;
            }

            // The manager gets the trimmed, renumbered list, not the full set stored for the
            // track.
            _decoderManager.LoadDecoders(decoders);
        }
        #endregion Decoders

        #region Cloud
        /// <summary>
        /// SyncSpeed is assigned before the gate checks, so it is set even when syncing is refused.
        /// On a refusal a Disconnected status message is applied and no handlers or task are
        /// created. The forced login check runs before the child check, so a forced-login child
        /// shows the forced login message.
        /// </summary>
        private static void LaunchCloudWorkerThread(int syncSpeed)
        {
            _cloudWorker.SyncSpeed = syncSpeed;

            if (IsForcedLoginMode && !_allowForcedLoginCloudSyncing)
            {
                CloudWorker.ApplyExternalMessage("Cloud syncing is not available on a forced login.", Cloud.Objects.Enums.CloudStatus.Disconnected);
                return;
            }
            if (IsChild)
            {
                CloudWorker.ApplyExternalMessage("Cloud syncing is not available when running in child mode.", Cloud.Objects.Enums.CloudStatus.Disconnected);
                return;
            }

            // Handlers are subscribed only when syncing is allowed to go ahead.
            _cloudWorker.SessionExpired += _cloudWorker_SessionExpired;
            _cloudWorker.RequestBatch += _cloudWorker_RequestBatch;
            _cloudWorker.BatchComplete += _cloudWorker_BatchComplete;
            _cloudWorker.LogUpdate += _cloudWorker_LogUpdate;

            // LongRunning asks the default scheduler for a dedicated thread rather than a pool
            // thread, since Start is given a task of its own. CancellationToken.None means the
            // task cannot be cancelled through a token, so stopping depends on the worker itself.
            _cloudWorkerTask = Task.Factory.StartNew(() => { _cloudWorker.Start(); }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }
        #endregion Cloud

        #region Client Service
        /// <summary>
        /// Creates a new client worker only on request and starts it on its own long-running task.
        /// This method subscribes no events; that is done separately by
        /// WireUpEventsForClientWorkerThread.
        /// </summary>
        private static void LaunchClientWorkerThread(bool createNewWorkerObject)
        {
            if (createNewWorkerObject)
            {
                _clientWorker = new DeviceCenter.Service.Client.ClientWorker(DeviceCenter.Objects.Enums.ApplicationType.TorteRexScoringEngine);
            }

            _clientWorkerTask = Task.Factory.StartNew(() => { _clientWorker.Start(); }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        /// <summary>
        /// Subscribes to whatever object _clientWorker holds at the time of the call, so after a
        /// new worker object is created this must run again or the handlers stay on the old
        /// instance.
        /// </summary>
        private static void WireUpEventsForClientWorkerThread()
        {
            _clientWorker.Connected += _clientWorker_Connected;
            _clientWorker.LoginResponse += _clientWorker_LoginResponse;
            _clientWorker.Disconnected += _clientWorker_Disconnected;
        }
        #endregion Client Service

        #region Device Center
        /// <summary>
        /// Modules are built and loaded only when a new manager is created; a reused manager keeps
        /// the modules it already has. The service module is always loaded first, and add-on
        /// modules follow according to their availability flags. Manager-level and service-module
        /// handlers are subscribed on every call, and the manager is then started on a long-running
        /// task.
        /// </summary>
        private static void LaunchDeviceCenterManagerThread(bool createNewWorkerObject)
        {
            if (createNewWorkerObject)
            {
                _deviceCenterManager = new DeviceCenter.Manager.DeviceCenterManager();

                // The service module is created before the web modules because both web modules
                // are given its Port. It also carries the parent user name and password, the
                // software edition converted to the service enum, and the account and workstation
                // IDs.
                DeviceCenter.Service.Module.ServiceModuleWorker serviceModuleWorker = new DeviceCenter.Service.Module.ServiceModuleWorker(_deviceCenterManager, IsWebAddOnAvailable, WebModulePortNumber);
                serviceModuleWorker.AllowedGuestConnections = _deviceCenterSetting.ServiceModuleAllowedGuestConnections;
                serviceModuleWorker.AllowedValidatedConnections = _deviceCenterSetting.ServiceModuleAllowedValidatedConnections;
                serviceModuleWorker.Password = _deviceCenterSetting.ServiceModuleValidationPassword;
                serviceModuleWorker.AllowedChildConnections = _deviceCenterSetting.ServiceModuleAllowedChildConnections;
                serviceModuleWorker.ParentUserName = _userName;
                serviceModuleWorker.ParentPassword = _password;
                serviceModuleWorker.SoftwareEdition = Helpers.ServiceHelper.ConvertModelSoftwareEditionToServiceSoftwareEdition(_softwareEdition);
                serviceModuleWorker.AccountID = _account.ID;
                serviceModuleWorker.WorkstationID = _workStation.ID;
                _deviceCenterManager.LoadModule(serviceModuleWorker);

                // Each add-on module below gets the manager in its constructor and its own port,
                // serial port or timing values from the device center setting.
                if (IsRIDEAddOnAvailable)
                {
                    DeviceCenter.RIDE.Module.RIDEModuleWorker rideModuleWorker = new DeviceCenter.RIDE.Module.RIDEModuleWorker(_deviceCenterManager);
                    rideModuleWorker.SerialPortName = _deviceCenterSetting.RIDEModulePortName;
                    _deviceCenterManager.LoadModule(rideModuleWorker);
                }

                if (IsRMonitorAddOnAvailable)
                {
                    DeviceCenter.RMonitor.Module.RMonitorModuleWorker rMonitorModuleWorker = new DeviceCenter.RMonitor.Module.RMonitorModuleWorker(_deviceCenterManager);
                    rMonitorModuleWorker.PortNumber = _deviceCenterSetting.RMonitorModulePortNumber;
                    _deviceCenterManager.LoadModule(rMonitorModuleWorker);
                }

                if (IsMultiLoopTimingAddOnAvailable)
                {
                    // Each RepeatSeconds value sets how often the matching kind of timing
                    // information is repeated, as the property names show.
                    DeviceCenter.MultiLoopTiming.Module.MultiLoopTimingModuleWorker multiLoopTimingModuleWorker = new DeviceCenter.MultiLoopTiming.Module.MultiLoopTimingModuleWorker(_deviceCenterManager);
                    multiLoopTimingModuleWorker.PortNumber = _deviceCenterSetting.MultiLoopTimingModulePortNumber;
                    multiLoopTimingModuleWorker.HeartbeatRecordRepeatSeconds = _deviceCenterSetting.MultiLoopTimingModuleHeartbeatRecordRepeatSeconds;
                    multiLoopTimingModuleWorker.CompleteLapResultsRepeatSeconds = _deviceCenterSetting.MultiLoopTimingModuleCompleteLapResultsRepeatSeconds;
                    multiLoopTimingModuleWorker.CompleteSectionsResultsRepeatSeconds = _deviceCenterSetting.MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds;
                    multiLoopTimingModuleWorker.FlagInformationRepeatSeconds = _deviceCenterSetting.MultiLoopTimingModuleFlagInformationRepeatSeconds;
                    multiLoopTimingModuleWorker.InvalidLapInformationRepeatSeconds = _deviceCenterSetting.MultiLoopTimingModuleInvalidLapInformationRepeatSeconds;
                    multiLoopTimingModuleWorker.CurrentEntriesInformationRepeatSeconds = _deviceCenterSetting.MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds;
                    multiLoopTimingModuleWorker.CurrentRunInformationRepeatSeconds = _deviceCenterSetting.MultiLoopTimingModuleCurrentRunInformationRepeatSeconds;
                    multiLoopTimingModuleWorker.CurrentTrackInformationRepeatSeconds = _deviceCenterSetting.MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds;
                    multiLoopTimingModuleWorker.AnnouncementInformationRepeatSeconds = _deviceCenterSetting.MultiLoopTimingModuleAnnouncementInformationRepeatSeconds;
                    multiLoopTimingModuleWorker.VersionInformationRepeatSeconds = _deviceCenterSetting.MultiLoopTimingModuleVersionInformationRepeatSeconds;
                    _deviceCenterManager.LoadModule(multiLoopTimingModuleWorker);
                }

                if (IsLorreFenAddOnAvailable)
                {
                    // LorreFen is the only module given the cloud worker as well as the manager.
                    DeviceCenter.LorreFen.Module.LorreFenModuleWorker lorreFenModuleWorker = new DeviceCenter.LorreFen.Module.LorreFenModuleWorker(_deviceCenterManager, _cloudWorker);
                    lorreFenModuleWorker.RefreshSeconds = _deviceCenterSetting.LorreFenRefreshSeconds;
                    lorreFenModuleWorker.OutputLocationType = _deviceCenterSetting.LorreFenOutputLocationType;
                    lorreFenModuleWorker.FilePath = _deviceCenterSetting.LorreFenFilePath;
                    lorreFenModuleWorker.FileName = _deviceCenterSetting.LorreFenFileName;
                    _deviceCenterManager.LoadModule(lorreFenModuleWorker);
                }

                if (IsRaceLightAddOnAvailable)
                {
                    DeviceCenter.RaceLight.Module.RaceLightModuleWorker raceLightModuleWorker = new DeviceCenter.RaceLight.Module.RaceLightModuleWorker(_deviceCenterManager);
                    raceLightModuleWorker.SerialPortName = _deviceCenterSetting.RaceLightModulePortName;
                    raceLightModuleWorker.DelayMilliseconds = _deviceCenterSetting.RaceLightModuleDelayMilliseconds;
                    raceLightModuleWorker.StartMilliseconds = _deviceCenterSetting.RaceLightModuleStartMilliseconds;
                    raceLightModuleWorker.FinishMilliseconds = _deviceCenterSetting.RaceLightModuleFinishMilliseconds;
                    _deviceCenterManager.LoadModule(raceLightModuleWorker);
                }
                
                if (IsWebAddOnAvailable)
                {
                    // The web module points browsers at this machine's local IP and the service
                    // module's port, while listening itself on WebModulePortNumber.
                    DeviceCenter.Web.Module.WebModuleWorker webModuleWorker = new DeviceCenter.Web.Module.WebModuleWorker(_deviceCenterManager, Helpers.NetworkHelper.GetLocalIPAddress(), serviceModuleWorker.Port);
                    webModuleWorker.PortNumber = WebModulePortNumber;
                    _deviceCenterManager.LoadModule(webModuleWorker);
                }

                if (IsRaceBoardWebAddOnAvailable)
                {
                    // The race board web module also receives DataManager, which the plain web
                    // module does not.
                    DeviceCenter.RaceBoardWeb.Module.RaceBoardWebModuleWorker raceBoardWebModuleWorker = new DeviceCenter.RaceBoardWeb.Module.RaceBoardWebModuleWorker(_deviceCenterManager, DataManager, Helpers.NetworkHelper.GetLocalIPAddress(), serviceModuleWorker.Port);
                    raceBoardWebModuleWorker.PortNumber = RaceBoardWebModulePortNumber;
                    _deviceCenterManager.LoadModule(raceBoardWebModuleWorker);
                }
            }

            // Subscriptions run on every call, for both a new manager and a reused one.
            if (_deviceCenterManager != null)
            {
                _deviceCenterManager.LoggingRequest += _deviceCenterManager_LoggingRequest;
                _deviceCenterManager.ErrorOccurred += _deviceCenterManager_ErrorOccurred;

                // Each request the service module raises for connected clients is routed to a
                // handler on this class. Without a subscription, that kind of request would reach
                // no handler.
                if (_deviceCenterManager.ServiceModule != null)
                {
                    _deviceCenterManager.ServiceModule.DriverOnlineRegistrationRequest += _serviceModuleWorker_DriverOnlineRegistrationRequest;
                    _deviceCenterManager.ServiceModule.DriverOnlineRegistrationUpdateRequest += _serviceModuleWorker_DriverOnlineRegistrationUpdateRequest;
                    _deviceCenterManager.ServiceModule.DriverRaceClassTransponderAddRequest += _serviceModuleWorker_DriverRaceClassTransponderAddRequest;
                    _deviceCenterManager.ServiceModule.DriverRaceClassTranspondersByEventRequest += _serviceModuleWorker_DriverRaceClassTranspondersByEventRequest;
                    _deviceCenterManager.ServiceModule.DriverRaceClassTransponderRequest += _serviceModuleWorker_DriverRaceClassTransponderRequest;
                    _deviceCenterManager.ServiceModule.EventRequest += _serviceModuleWorker_EventRequest;
                    _deviceCenterManager.ServiceModule.EventByDriverRequest += _serviceModuleWorker_EventByDriverRequest;
                    _deviceCenterManager.ServiceModule.EventByDateRangeDriverRequest += _serviceModuleWorker_EventByDateRangeDriverRequest;
                    _deviceCenterManager.ServiceModule.EventDriverRaceClassTransponderRentalAddRequest += _serviceModuleWorker_EventDriverRaceClassTransponderRentalAddRequest;
                    _deviceCenterManager.ServiceModule.EventDriverRaceClassTransponderRentalsRequest += _serviceModuleWorker_EventDriverRaceClassTransponderRentalsRequest;
                    _deviceCenterManager.ServiceModule.FinalResultsReportPDFRequest += _serviceModuleWorker_FinalResultsReportPDFRequest;
                    _deviceCenterManager.ServiceModule.LeaderboardReportPDFRequest += _serviceModuleWorker_LeaderboardReportPDFRequest;
                    _deviceCenterManager.ServiceModule.LiveGPSDriverRequest += _serviceModule_LiveGPSDriverRequest;
                    _deviceCenterManager.ServiceModule.LiveGPSMapRequest += _serviceModule_LiveGPSMapRequest;
                    _deviceCenterManager.ServiceModule.LiveSettingRequest += _serviceModuleWorker_LiveSettingRequest;
                    _deviceCenterManager.ServiceModule.LiveStateRequest += _serviceModuleWorker_LiveEventStateRequest;
                    _deviceCenterManager.ServiceModule.LineupReportPDFRequest += _serviceModuleWorker_LineupReportPDFRequest;
                    _deviceCenterManager.ServiceModule.LocalDriverByAmericanMotorcyclistAssociationNumberRequest += _serviceModuleWorker_LocalDriverByAmericanMotorcyclistAssociationNumberRequest;
                    _deviceCenterManager.ServiceModule.LocalDriverByEventRaceClassNameRequest += _serviceModuleWorker_LocalDriverByEventRaceClassNameRequest;
                    _deviceCenterManager.ServiceModule.LocalDriverByEventRaceClassPermanentCarNumberRequest += _serviceModuleWorker_LocalDriverByEventRaceClassPermanentCarNumberRequest;
                    _deviceCenterManager.ServiceModule.LocalDriverByNameRequest += _serviceModuleWorker_LocalDriverByNameRequest;
                    _deviceCenterManager.ServiceModule.LocalDriverByTransponderRequest += _serviceModuleWorker_LocalDriverByTransponderRequest;
                    _deviceCenterManager.ServiceModule.OnlineRegistrationSyncChangesRequest += _serviceModuleWorker_OnlineRegistrationSyncChangesRequest;
                    _deviceCenterManager.ServiceModule.PracticeLapRequest += _serviceModuleWorker_PracticeLapRequest;
                    _deviceCenterManager.ServiceModule.PracticeSessionReportPDFRequest += _serviceModuleWorker_PracticeSessionReportPDFRequest;
                    _deviceCenterManager.ServiceModule.PracticeSessionRequest += _serviceModuleWorker_PracticeSessionRequest;
                    _deviceCenterManager.ServiceModule.RaceByRoundDriverRequest += _serviceModuleWorker_RaceByRoundDriverRequest;
                    _deviceCenterManager.ServiceModule.RaceByRoundRaceOrderNumberRequest += _serviceModuleWorker_RaceByRoundRaceOrderNumberRequest;
                    _deviceCenterManager.ServiceModule.RaceClassesByEventRequest += _serviceModuleWorker_RaceClassesByEventRequest;
                    _deviceCenterManager.ServiceModule.RaceEntryByDriverRequest += _serviceModuleWorker_RaceEntryByDriverRequest;
                    _deviceCenterManager.ServiceModule.RaceEntryByDriverEventRequest += _serviceModuleWorker_RaceEntryByDriverEventRequest;
                    _deviceCenterManager.ServiceModule.RaceEntryByRacePriorRequest += _serviceModuleWorker_RaceEntryByRacePriorRequest;
                    _deviceCenterManager.ServiceModule.RaceEntryByRaceRequest += _serviceModuleWorker_RaceEntryByRaceRequest;
                    _deviceCenterManager.ServiceModule.RaceLapByRaceResultRequest += _serviceModuleWorker_RaceLapByRaceResultRequest;
                    _deviceCenterManager.ServiceModule.RaceResultReportPDFRequest += _serviceModuleWorker_RaceResultReportPDFRequest;
                    _deviceCenterManager.ServiceModule.RoundByEventDriverRequest += _serviceModuleWorker_RoundByEventDriverRequest;
                    _deviceCenterManager.ServiceModule.TransponderRentalRequest += _serviceModuleWorker_TransponderRentalRequest;
                    _deviceCenterManager.ServiceModule.WorkstationIDRequest += _serviceModuleWorker_WorkstationIDRequest;
                }
            }

            // Started outside the null check, so _deviceCenterManager must already be set when
            // createNewWorkerObject is false.
            _deviceCenterManagerTask = Task.Factory.StartNew(() => { _deviceCenterManager.Start(); }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }
        #endregion Device Center

        #region CalneVo
        private static void LaunchCalneVoWorkerThread(int syncSpeed)
        {
            // Plans without the CalneVo partner feature leave the worker untouched, with no status
            // message.
            if (!Helpers.PlanTypeHelper.IsPartnerCalneVoAvailable())
            {
                return;
            }

            // Same order of checks as the cloud worker, reading the AllowForcedLoginCloudSyncing
            // property where the cloud worker reads the backing field.
            if (IsForcedLoginMode && !AllowForcedLoginCloudSyncing)
            {
                CalneVoWorker.ApplyExternalMessage("CalneVo syncing is not available on a forced login.", CalneVo.Objects.Enums.CalneVoStatus.Disconnected);
                return;
            }
            if (IsChild)
            {
                CalneVoWorker.ApplyExternalMessage("CalneVo syncing is not available when running in child mode.", CalneVo.Objects.Enums.CalneVoStatus.Disconnected);
                return;
            }

            // Handlers are attached only after all three gates have passed.
            _calneVoWorker.RequestBatch += _calneVoWorker_RequestBatch;
            _calneVoWorker.BatchComplete += _calneVoWorker_BatchComplete;

            // APIKey and SyncSpeed are copied on the task thread just before Start, unlike the
            // cloud worker, which receives SyncSpeed on the calling thread.
            _calneVoWorkerTask = Task.Factory.StartNew(() => { _calneVoWorker.APIKey = _calneVoSetting.APIKey; _calneVoWorker.SyncSpeed = syncSpeed; _calneVoWorker.Start(); }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            // IsOn is set on the calling thread after the task has been queued, so it is set
            // independently of when Start begins. When IsIntegrationOn is false, IsOn is left at
            // whatever value the worker already has.
            if (_calneVoSetting.IsIntegrationOn)
            {
                _calneVoWorker.IsOn = true;
            }
        }
        #endregion CalneVo

        #region Broadcast
        /// <summary>
        /// Never creates the worker; it uses the existing _broadcastWorker object. Inside the task,
        /// LiveAPIURI is passed through the account override helper for the current user name,
        /// which may replace it, and the event broadcast flag is copied before Start.
        /// </summary>
        private static void LaunchBroadcastWorkerThread()
        {
            _broadcastWorker.LogUpdate += _broadcastWorker_LogUpdate;

            _broadcastWorkerTask = Task.Factory.StartNew(() => { _broadcastWorker.LiveAPIURI = Helpers.AccountOverrideHelper.GetBroadcastLiveAPIURLReplacement(_userName, _broadcastWorker.LiveAPIURI); _broadcastWorker.IsEventBroadcastActive = _isEventBroadcastActive; _broadcastWorker.Start(); }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }
        #endregion Broadcast

        #region Announcer
        /// <summary>
        /// Voice, volume, rate and enabled state come from the announcer setting only when a new
        /// worker is created. The task uses TaskCreationOptions.None, so unlike the other workers
        /// it runs on an ordinary pool thread without the long-running hint.
        /// </summary>
        private static void LaunchAnnouncerWorkerThread(bool createNewWorkerObject)
        {
            if (createNewWorkerObject)
            {
                _announcerWorker = new TextToSpeech.AnnouncerWorker((int)DeviceCenter.Objects.Enums.ApplicationType.TorteRexScoringEngine);
                _announcerWorker.IsEnabled = _announcerSetting.IsEnabled;
                _announcerWorker.Voice = _announcerSetting.Voice;
                _announcerWorker.Volume = (int)_announcerSetting.Volume;
                _announcerWorker.Rate = (int)_announcerSetting.Rate;
            }

            _announcerWorkerTask = Task.Factory.StartNew(() => { _announcerWorker.Start(); }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }
        #endregion Announcer

        #region SoundPlayer
        /// <summary>
        /// Only creates and configures the worker; no task is started here. Volume is stored as a
        /// percentage and scaled to a fraction capped at 0.99, so 50 gives 0.5 and 100 gives 0.99.
        /// Balance is divided by 100 without a cap, so 50 gives 0.5.
        /// </summary>
        private static void LaunchSoundPlayerWorkerThread(bool createNewWorkerObject)
        {
            if (createNewWorkerObject)
            {
                _soundPlayerWorker = new SoundPlayer.SoundPlayerWorker((int)DeviceCenter.Objects.Enums.ApplicationType.TorteRexScoringEngine, _soundSetting);
                _soundPlayerWorker.IsEnabled = _soundSetting.IsEnabled;
                _soundPlayerWorker.Volume = Math.Min(_soundSetting.Volume / 100d, 0.99);
                _soundPlayerWorker.Balance = _soundSetting.Balance / 100d;
            }
        }
        #endregion SoundPlayer

        #region TimeTable
        /// <summary>
        /// Start is called directly on the calling thread rather than on a task. The time table
        /// change notification is raised right afterwards, for both a new worker and a reused one.
        /// </summary>
        private static void LaunchTimeTableWorkerThread(bool createNewWorkerObject)
        {
            if (createNewWorkerObject)
            {
                _timeTableWorker = new TimeTable.TimeTableWorker();
            }

            _timeTableWorker.Start();
            OnEventTimeTableChange();
        }
        #endregion TimeTable

        #region Weather
        /// <summary>
        /// Only constructs the weather worker; nothing is started or configured here.
        /// </summary>
        private static void LaunchWeatherWorkerThread(bool createNewWorkerObject)
        {
            if (createNewWorkerObject)
            {
                _weatherWorker = new Weather.WeatherWorker();
            }
        }
        #endregion Weather

        #region Alvedor
        /// <summary>
        /// All Alvedor settings are copied onto the existing worker inside the task, immediately
        /// before Start, so the values are read when the task runs, not when this method is called.
        /// </summary>
        private static void LaunchAlvedorBroadcastWorkerThread()
        {
            _alvedorBroadcastWorkerTask = Task.Factory.StartNew(() => { _alvedorBroadcastWorker.RefreshSeconds = _alvedorBroadcastSetting.RefreshSeconds; _alvedorBroadcastWorker.IsAlvedorDataverseSyncEnabled = _alvedorBroadcastSetting.IsAlvedorDataverseSyncEnabled; _alvedorBroadcastWorker.IsTorteRexCloudSyncEnabled = _alvedorBroadcastSetting.IsTorteRexCloudSyncEnabled; _alvedorBroadcastWorker.IsLocalFileCreationEnabled = _alvedorBroadcastSetting.IsLocalFileCreationEnabled; _alvedorBroadcastWorker.LocalFileCreationFolder = _alvedorBroadcastSetting.LocalFileCreationFolder; _alvedorBroadcastWorker.Start(); }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }
        #endregion Alvedor

        /// <summary>
        /// System.Timers.Timer raises Elapsed on pool threads, and the next tick can fire while the
        /// previous one is still running. The flag makes that next tick return without doing
        /// anything. The finally block clears the flag even when the work throws, so a single
        /// failure does not block every later heartbeat.
        /// </summary>
        private static void _heartbeatTimer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            if (!_isHeartbeatTimerElapsedExecuting)
            {
                _isHeartbeatTimerElapsedExecuting = true;

                try
                {
                    OnHeartbeatTimerElapsed();
                }
                finally
                {
                    _isHeartbeatTimerElapsedExecuting = false;
                }
            }
        }

        /// <summary>
        /// Uses the same skip-while-running guard as the heartbeat, so a slow save of decoder
        /// records is not overlapped by the next tick. Any exception still reaches the timer after
        /// the flag is cleared.
        /// </summary>
        private static void _saveRecordsTimer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            if (!_isSaveRecordsTimerElapsedExecuting)
            {
                _isSaveRecordsTimerElapsedExecuting = true;

                try
                {
                    Helpers.DecoderHelper.SaveRecordsToDatabase();
                }
                finally
                {
                    _isSaveRecordsTimerElapsedExecuting = false;
                }
            }
        }

        /// <summary>
        /// Returns at once when there is no cloud worker. Otherwise the notification is built and
        /// sent on a pool task, so the logger is not held up by the cloud call. The event args are
        /// cast to LoggerSendRequestArguments, and any exception in the task, including a failed
        /// cast or send, is caught and discarded.
        /// </summary>
        private static void Logger_LoggerSendRequest(object? sender, EventArgs e)
        {
            if (_cloudWorker == null) { return; }

            Task.Run(() =>
            {
                try
                {
                    Logging.EventArguments.LoggerSendRequestArguments arguments = (Logging.EventArguments.LoggerSendRequestArguments)e;

                    // The subject and message from the logger request are copied into an admin
                    // notification request.
                    Cloud.Objects.Methods.NotificationSendToAdmins.NotificationSendToAdminsRequest notificationSendToAdminsRequest = new Cloud.Objects.Methods.NotificationSendToAdmins.NotificationSendToAdminsRequest();
                    notificationSendToAdminsRequest.subject = arguments.Subject;
                    notificationSendToAdminsRequest.message = arguments.Message;

                    CloudWorker.SendNotificationSendToAdminsRequest(notificationSendToAdminsRequest);
                }
                catch { }
            });
        }

        /// <summary>
        /// Persists the decoder carried by the change event; the settings-changed handler below
        /// saves the same way.
        /// </summary>
        private static void _decoderManager_DecoderChanged(object? sender, EventArgs e)
        {
            Helpers.DecoderHelper.UpdateDecoder(((Decoder.Objects.EventArguments.DecoderChangedArguments)e).Decoder);
        }

        private static void _decoderManager_DecoderSettingChanged(object? sender, EventArgs e)
        {
            Helpers.DecoderHelper.UpdateDecoder(((Decoder.Objects.EventArguments.DecoderSettingChangedArguments)e).Decoder);
        }

        /// <summary>
        /// A critical decoder alert is shown to the user as a warning built from the alert's title
        /// and message.
        /// </summary>
        private static void _decoderManager_CriticalAlertReceived(object? sender, EventArgs e)
        {
            Decoder.Objects.EventArguments.ErrorOccurredArguments arguments = (Decoder.Objects.EventArguments.ErrorOccurredArguments)e;

            ShowWarningMessage(arguments.Title, arguments.Message);
        }

        private static void _decoderManager_LoggingRequest(object? sender, EventArgs e)
        {
        }

        /// <summary>
        /// The re-login runs on a pool task, so the handler returns to the cloud worker without
        /// waiting for the login to finish.
        /// </summary>
        private static void _cloudWorker_SessionExpired(object? sender, EventArgs e)
        {
            Task.Run(() => { Helpers.CloudHelper.ReLogin(); });
        }
    }
}
