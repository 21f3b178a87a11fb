/*
 * Holds the scoring engine's global state and runs its start-up sequence as one static partial
 * class. LoadApplication builds the cloud, CalneVo and broadcast workers and launches the client
 * worker. LoadTorteRex then sets up the logger identity and the database, loads settings, caches
 * plan and account values, and starts every background worker through StartBackgroundThreads. The
 * view and view models are attached separately, and the menu-visibility setters depend on the main
 * window view model being attached first. Most properties either read private fields set during
 * loading or ask PlanTypeHelper on every read.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using TorteRex.Broadcasting;
using TorteRex.Broadcasting.Objects.Interfaces;
using TorteRex.Cloud;
using TorteRex.Cloud.Objects.Interfaces;
using TorteRex.Decoder.Manager;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Service.Client;
using TorteRex.CalneVo.Objects.Interfaces;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.ScoringEngine.ViewModel.TextToSpeech;
using TorteRex.ScoringEngine.ViewModel.TimeTable;
using TorteRex.ScoringEngine.ViewModel.Weather;
using TorteRex.SharedResources;
using TorteRex.SharedResources.Objects;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.Logging;
using System.Windows;
using Timer = System.Timers.Timer;
using System.Collections.Concurrent;
using TorteRex.Alvedor.Broadcasting.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel
{
    public static partial class ScoringEngineGlobal
    {
        #region Public Properties

        /// <summary>
        /// Each Is*LineAvailable and similar property asks PlanTypeHelper on every read instead of
        /// using a cached field, unlike the flags that LoadTorteRex caches.
        /// </summary>
        public static bool IsStagingLineAvailable
        {
            get { return PlanTypeHelper.IsStagingLineAvailable(); }
        }

        public static bool IsStartTriggerAvailable
        {
            get { return PlanTypeHelper.IsStartTriggerAvailable(); }
        }

        public static bool IsSixtyFootLineAvailable
        {
            get { return PlanTypeHelper.IsSixtyFootLineAvailable(); }
        }

        public static bool IsMidLineAvailable
        {
            get { return PlanTypeHelper.IsMidLineAvailable(); }
        }

        public static bool IsLapCounterAvailable
        {
            get { return PlanTypeHelper.IsLapCounterAvailable(); }
        }

        public static bool IsFinishLineAvailable
        {
            get { return PlanTypeHelper.IsFinishLineAvailable(); }
        }

        public static bool IsTimelineNumberingAvailable
        {
            get { return PlanTypeHelper.IsTimelineNumberingAvailable(); }
        }

        public static bool IsPitLaneAvailable
        {
            get { return PlanTypeHelper.IsPitLaneAvailable(); }
        }

        public static bool IsJokerLaneAvailable
        {
            get { return PlanTypeHelper.IsJokerLaneAvailable(); }
        }

        public static RoundType? LastRoundType
        {
            get { return _generalSetting.LastRoundType; }
            // Assigning the same value does nothing. A real change is written into
            // _generalSetting, persisted through DataManager.UpdateGeneralSetting, and then
            // announced with OnSettingsChange.
            set
            {
                RoundType? lastRoundType = _generalSetting.LastRoundType;
                RoundType? newLastRoundType = value;

                if (lastRoundType != newLastRoundType)
                {
                    _generalSetting.LastRoundType = newLastRoundType;

                    DataManager.UpdateGeneralSetting(_generalSetting);

                    OnSettingsChange();
                }
            }
        }

        public static HeatSeedingType? LastHeatSeedingType
        {
            get { return _generalSetting.LastHeatSeedingType; }
            // Works like LastRoundType: the change is persisted first and OnSettingsChange fires
            // after it, and repeating the current value writes nothing.
            set
            {
                HeatSeedingType? lastHeatSeedingType = _generalSetting.LastHeatSeedingType;
                HeatSeedingType? newLastHeatSeedingType = value;

                if (lastHeatSeedingType != newLastHeatSeedingType)
                {
                    _generalSetting.LastHeatSeedingType = newLastHeatSeedingType;

                    DataManager.UpdateGeneralSetting(_generalSetting);

                    OnSettingsChange();
                }
            }
        }

        public static string SelectedRaceName
        {
            // Returns empty unless both the selected race and its class are set. The race's own
            // name wins, and the class name is used only when the race name is null.
            get
            {
                if (_selectedRace == null)
                {
                    return string.Empty;
                }

                if (_selectedRaceClass == null)
                {
                    return string.Empty;
                }

                return _selectedRace.Name ?? _selectedRaceClass.Name;
            }
        }

        public static string SelectedRaceInformation
        {
            get { return DisplayHelper.RaceInformationDisplay(_selectedRace); }
        }

        public static string SelectedRaceColor
        {
            // The colour is returned as a string, and "Transparent" covers the case where no race
            // or class is selected. As with the name, a null race colour falls back to the class
            // colour.
            get
            {
                if (_selectedRace == null)
                {
                    return "Transparent";
                }

                if (_selectedRaceClass == null)
                {
                    return "Transparent";
                }

                return _selectedRace.Color ?? _selectedRaceClass.Color;
            }
        }

        public static bool IsFullScreen
        {
            get { return _isFullScreen; }
            // Entering full screen hides both menu bars and leaving it shows them again. The
            // change goes through the ShowTitleMenus and ShowTopMenus setters, so it can trigger
            // up to two NotifyAll calls.
            set
            {
                if (_isFullScreen != value)
                {
                    _isFullScreen = value;

                    if (_isFullScreen)
                    {
                        ShowTitleMenus = false;
                        ShowTopMenus = false;
                    }
                    else
                    {
                        ShowTitleMenus = true;
                        ShowTopMenus = true;
                    }
                }
            }
        }

        public static bool ShowTitleMenus
        {
            get { return _showTitleMenus; }
            // A change dereferences _mainWindowViewModel, so AttachMainWindowViewModel must have
            // run before this value (or IsFullScreen) changes. NotifyAll refreshes the whole main
            // window view model, not a single property.
            set
            {
                if (_showTitleMenus != value)
                {
                    _showTitleMenus = value;

                    _mainWindowViewModel.NotifyAll();
                }
            }
        }

        public static bool ShowTopMenus
        {
            get { return _showTopMenus; }
            // Follows the same rule as ShowTitleMenus: only a real change calls NotifyAll on the
            // attached main window view model.
            set
            {
                if (_showTopMenus != value)
                {
                    _showTopMenus = value;

                    _mainWindowViewModel.NotifyAll();
                }
            }
        }

        public static ReportViewModel ReportViewModel
        {
            get { return _reportViewModel; }
        }

        public static bool IsPracticeRunning
        {
            get { return _isPracticeRunning; }
            // OnPracticeRunningChange receives the new value and runs only when the value actually
            // flips, so setting true twice starts nothing the second time.
            set
            {
                if (_isPracticeRunning != value)
                {
                    _isPracticeRunning = value;

                    OnPracticeRunningChange(value);
                }
            }
        }

        public static bool IsOnRaceView
        {
            get { return _isOnRaceView; }
            set
            {
                if (_isOnRaceView != value)
                {
                    _isOnRaceView = value;
                }
            }
        }

        public static FlagType FlagType
        {
            get { return _flagType; }
        }

        public static LightType LightType
        {
            get { return _lightType; }
        }

        public static bool IsRaceRunning
        {
            get { return _isRaceRunning; }
        }

        public static PlanType PlanType
        {
            get { return _planType; }
        }

        public static DateTime ExpirationDate
        {
            get { return _expirationDate; }
        }

        public static string UserName
        {
            get { return _userName; }
        }

        public static string Password
        {
            get { return _password; }
        }

        public static bool IsTrackPortalWebAddressVisibile
        {
            // A blank or whitespace-only address counts as absent. This matches
            // TrackPortalWebAddress, which returns an empty string in the same case.
            get { return !string.IsNullOrWhiteSpace(_account.TrackPortalWebAddress); }
        }

        public static string TrackPortalWebAddress
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_account.TrackPortalWebAddress))
                {
                    return string.Empty;
                }

                return _account.TrackPortalWebAddress;
            }
        }

        public static bool IsSupportMode
        {
            get { return _isSupportMode; }
        }

        public static bool AllowForcedLoginBroadcasting
        {
            get { return _allowForcedLoginBroadcasting; }
        }

        public static bool AllowForcedLoginCloudSyncing
        {
            get { return _allowForcedLoginCloudSyncing; }
        }

        public static bool AllowTestDecoders
        {
            get { return _allowTestDecoders; }
        }

        public static bool IsReplayAvailable
        {
            get { return _isReplayAvailable; }
        }

        public static bool IsGPSUpdateMillisecondsUnlocked
        {
            get { return _isGPSUpdateMillisecondsUnlocked; }
        }

        public static bool IsForcedLoginMode
        {
            get { return _isForcedLoginMode; }
            set
            {
                if (_isForcedLoginMode != value)
                {
                    _isForcedLoginMode = value;
                }
            }
        }

        public static bool IsChild
        {
            get { return _isChild; }
        }

        public static string? ParentIP
        {
            get { return _parentIP; }
        }

        public static List<CountryFlag> CountryFlags
        {
            // These lists come straight from SharedResourcesManager, which LoadTorteRex loads
            // before the settings.
            get { return SharedResourcesManager.CountryFlags; }
        }

        public static List<GlobalManufacturerLogo> GlobalManufacturerLogos
        {
            get { return SharedResourcesManager.GlobalManufacturerLogos; }
        }

        public static List<GlobalChassisManufacturerLogo> GlobalChassisManufacturerLogos
        {
            get { return SharedResourcesManager.GlobalChassisManufacturerLogos; }
        }

        public static bool IsShowingModalWindow
        {
            get { return _isShowingModalWindow; }
            set
            {
                if (_isShowingModalWindow != value)
                {
                    _isShowingModalWindow = value;
                }
            }
        }

        #endregion

        #region Public Interface Properties

        public static IDecoderManager DecoderManager
        {
            // The worker properties below only expose the private fields. Each field is assigned
            // during LoadApplication or one of the Launch* calls made by StartBackgroundThreads.
            get { return _decoderManager; }
        }

        public static ICloudWorker CloudWorker
        {
            get { return _cloudWorker; }
        }

        public static IClientWorker ClientWorker
        {
            get { return _clientWorker; }
        }

        public static IDeviceCenterManager DeviceCenterManager
        {
            get { return _deviceCenterManager; }
        }

        public static ICalneVoWorker CalneVoWorker
        {
            get { return _calneVoWorker; }
        }

        public static IBroadcastWorker BroadcastWorker
        {
            get { return _broadcastWorker; }
        }

        public static AnnouncerWorker AnnouncerWorker
        {
            get { return _announcerWorker; }
        }

        public static SoundPlayerWorker SoundPlayerWorker
        {
            get { return _soundPlayerWorker; }
        }

        public static TimeTableWorker TimeTableWorker
        {
            get { return _timeTableWorker; }
        }

        public static WeatherWorker WeatherWorker
        {
            get { return _weatherWorker; }
        }

        public static IAlvedorBroadcastWorker AlvedorBroadcastWorker
        {
            get { return _alvedorBroadcastWorker; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a fresh stack of manual passing records waiting to be saved, replacing any
        /// earlier one. Each call adds another handler to Logger.LoggerSendRequest.
        /// </summary>
        public static void Initialize()
        {
            _manualPassingRecordViewModelsStackToSave = new ConcurrentStack<PassingRecordViewModel>();

            Logger.LoggerSendRequest += Logger_LoggerSendRequest;
        }

        public static void LoadApplication(System.Windows.Application app, CultureInfo cultureInfo)
        {
            _app = app;
            _cultureInfo = cultureInfo;

            // The cloud worker is created first because the broadcast and Alvedor broadcast
            // workers both take it in their constructors.
            _cloudWorker = new CloudWorker(TorteRex.Cloud.Objects.Enums.SoftwareEdition.TorteRexSE, "TorteRex SE", 300000, 300000);
            // The CalneVo worker is created here from the Win32 implementation.
            _calneVoWorker = new TorteRex.CalneVo.Win32.CalneVoWorker();
            _broadcastWorker = new BroadcastWorker(_cloudWorker);
            _alvedorBroadcastWorker = new TorteRex.Alvedor.Broadcasting.AlvedorBroadcastWorker(_cloudWorker);

            // The client worker is launched here, ahead of LoadTorteRex. StartBackgroundThreads
            // later either wires its events (child) or calls _clientWorker.Shutdown (parent), so
            // it has to be in place by then.
            LaunchClientWorkerThread(true);
        }

        public static void LoadTorteRex(long accountID, long workstationID, string userName, string password, PlanType planType, DateTime expirationDate, SoftwareEdition softwareEdition, AlternateNameType alternateNameType, StaffType staffType, string? databaseFileName, bool isChild, string? parentIP, bool isSupportMode, LoginLoadType loginLoadType, int syncSpeed, bool allowForcedLoginBroadcasting, bool allowForcedLoginCloudSyncing, bool logCloudOutput, bool logBroadcastOutput, bool allowTestDecoders, bool isFirstChanceExceptionsLoggingEnabled, bool isDeviceCenterModulesLoggingEnabled, bool isReplayAvailable, bool isGPSForcedAvailable, bool isGPSUpdateMillisecondsUnlocked, bool isWebForcedAvailable, bool isRaceBoardWebForcedAvailable)
        {
            // The logger's account, workstation and database values are set first, so every log
            // line written during the rest of start-up carries them.
            Logger.AccountID = accountID;
            Logger.WorkstationID = workstationID;
            Logger.DatabaseFileName = databaseFileName;

            // The database folder is a "Database" subfolder next to the running executable.
            // ConfigureDatabaseConnection receives that folder together with the optional file
            // name.
            string databasesFolderName = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database");

            ConfigureDatabaseConnection(databasesFolderName, databaseFileName);

            // Shared resources and settings are loaded only after the database connection is
            // configured. The timers created at the end of this method read _generalSetting and
            // _deviceCenterSetting, so they must come after this point.
            SharedResourcesManager.Load();

            LoadTorteRexSettings(accountID, workstationID, loginLoadType);

            _userName = userName;
            _password = password;
            _planType = planType;
            _expirationDate = expirationDate;
            _softwareEdition = softwareEdition;
            _alternateNameType = alternateNameType;
            _staffType = staffType;

            // The version string pairs the full version with the edition abbreviation in brackets,
            // in the form "<VersionNumberWithRevision> [<abbreviation>]".
            Logger.VersionNumber = $"{VersionNumberWithRevision} [{DisplayHelper.SoftwareEditionAbbreviationDisplay(softwareEdition)}]";

            // These plan-dependent flags are snapshotted once, after _planType is stored, unlike
            // the Is*Available properties above, which call PlanTypeHelper on each read.
            _isNumberColorsAvailable = PlanTypeHelper.IsNumberColorsAvailable();
            _isPermanentCarNumbersAvailable = PlanTypeHelper.IsPermanentCarNumbersAvailable();
            _isManufacturersAvailable = PlanTypeHelper.IsManufacturersAvailable();
            _isChassisManufacturersAvailable = PlanTypeHelper.IsChassisManufacturersAvailable();
            _isDialInTimeAvailable = PlanTypeHelper.IsDialInTimeAvailable();
            _isReactionTimeAvailable = PlanTypeHelper.IsReactionTimeAvailable();
            _isSixtyFootTimeAvailable = PlanTypeHelper.IsSixtyFootTimeAvailable();
            _isMidElapsedTimeAvailable = PlanTypeHelper.IsMidElapsedTimeAvailable();
            _isFinalElapsedTimeAvailable = PlanTypeHelper.IsFinalElapsedTimeAvailable();
            _isResultAvailable = PlanTypeHelper.IsResultAvailable();
            _isRaceRecordReportsAvailable = PlanTypeHelper.IsRaceRecordReportsAvailable();
            _isLapCountReportAvailable = PlanTypeHelper.IsLapCountReportAvailable();
            _isDragRaceRecordReportAvailable = PlanTypeHelper.IsDragRaceRecordReportAvailable();
            _isRaceClassTimingAvailable = PlanTypeHelper.IsRaceClassTimingAvailable();
            _isRaceClassAudioStaggeredStartOptionsAvailable = PlanTypeHelper.IsRaceClassAudioStaggeredStartOptionsAvailable();
            _isRaceClassSplitsAvailable = PlanTypeHelper.IsRaceClassSplitsAvailable();

            _isChild = isChild;
            _parentIP = parentIP;

            _isSupportMode = isSupportMode;

            _allowForcedLoginBroadcasting = allowForcedLoginBroadcasting;
            _allowForcedLoginCloudSyncing = allowForcedLoginCloudSyncing;

            _logCloudOutput = logCloudOutput;
            _logBroadcastOutput = logBroadcastOutput;

            _isGPSForcedAvailable = isGPSForcedAvailable;
            _isWebForcedAvailable = isWebForcedAvailable;
            _isRaceBoardWebForcedAvailable = isRaceBoardWebForcedAvailable;

            // The first start always asks for new worker objects and is not a child promotion. The
            // stored sync speed is passed on to the cloud and CalneVo launches.
            StartBackgroundThreads(true, syncSpeed, false);

            // Only a child workstation gets an auto-reconnect timer. A new System.Timers.Timer
            // starts disabled, so this only prepares it. The setting is in seconds and the
            // Interval is in milliseconds, so 10 seconds becomes 10000.
            if (_isChild)
            {
                _clientWorkerAutoReconnectTimer = new Timer();
                _clientWorkerAutoReconnectTimer.Elapsed += _clientWorkerAutoReconnectTimer_Elapsed;
                _clientWorkerAutoReconnectTimer.Interval = _deviceCenterSetting.ServiceClientChildAutoReconnectIntervalSeconds * 1000;
            }

            // Modules start here only if a device center manager exists, auto-start is on, and the
            // plan allows the device center. On a child, StartBackgroundThreads does not launch
            // the device center manager.
            if (_deviceCenterManager != null && DeviceCenterIsAutoStart && PlanTypeHelper.IsDeviceCenterAllowed())
            {
                _deviceCenterManager.StartModules();
            }

            _allowTestDecoders = allowTestDecoders;

            if (isFirstChanceExceptionsLoggingEnabled == true)
            {
                // The handler is attached for the rest of the process and is never removed. It
                // logs every first-chance exception, including ones that are caught later, into
                // ErrorLog.txt.
                AppDomain.CurrentDomain.FirstChanceException += (sender, eventArgs) =>
                {
                    // Logger.Log can itself throw and raise another first-chance exception.
                    // Without this flag, that nested exception would re-enter the handler and
                    // could recurse without end.
                    if (_insideFirstChanceExceptionHandler)
                        return; // Exit early if we're already handling a first-chance exception

                    _insideFirstChanceExceptionHandler = true; // Set the reentrancy flag

                    // The finally block clears the flag even if logging fails, so later exceptions
                    // are still logged.
                    try
                    {
                        Logger.Log("First Change Exception", eventArgs.Exception.ToString(), "ErrorLog.txt");
                    }
                    finally
                    {
                        _insideFirstChanceExceptionHandler = false; // Reset the reentrancy flag
                    }
                };
            }

            _isDeviceCenterModulesLoggingEnabled = isDeviceCenterModulesLoggingEnabled;

            _isReplayAvailable = isReplayAvailable;
            // Both account overrides are keyed on the user name stored earlier in this method.
            _isFenteToAvailable = AccountOverrideHelper.IsFenteToAvailable(_userName);
            // Alvedor JSON is enabled either by the add-on flag or by a per-user override for
            // this user name.
            _isAlvedorJSONAvailable = _isAlvedorJSONAddOnAvailable || AccountOverrideHelper.IsAlvedorJSONAvailable(_userName);

            // The value is stored here and exposed through IsGPSUpdateMillisecondsUnlocked.
            _isGPSUpdateMillisecondsUnlocked = isGPSUpdateMillisecondsUnlocked;

            // The heartbeat interval is already in milliseconds and is used as it stands. This
            // timer is created and wired but not started here.
            _heartbeatTimer = new Timer();
            _heartbeatTimer.Interval = _generalSetting.HeartbeatTimerIntervalMilliseconds;
            _heartbeatTimer.Elapsed += _heartbeatTimer_Elapsed;

            // The save-records interval is given in seconds and converted, so 30 becomes 30000 ms.
            // Like the heartbeat timer, it is left disabled here.
            _saveRecordsTimer = new Timer();
            _saveRecordsTimer.Interval = _generalSetting.SaveRecordsTimerIntervalSeconds * 1000;
            _saveRecordsTimer.Elapsed += _saveRecordsTimer_Elapsed;
        }

        /// <summary>
        /// Stores the main window so the class can refer to it later. Nothing is notified here.
        /// </summary>
        public static void AttachMainWindowView(Window mainWindowView)
        {
            _mainWindowView = mainWindowView;
        }

        /// <summary>
        /// Must be called before IsFullScreen, ShowTitleMenus or ShowTopMenus change, because their
        /// setters call NotifyAll on this instance.
        /// </summary>
        public static void AttachMainWindowViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
        }

        public static void AttachGPSViewModel(GPSViewModel gpsViewModel)
        {
            _gpsViewModel = gpsViewModel;
        }

        public static void AttachPracticeViewModel(PracticeViewModel practiceViewModel)
        {
            _practiceViewModel = practiceViewModel;
        }

        public static void AttachRaceViewModel(RaceViewModel raceViewModel)
        {
            _raceViewModel = raceViewModel;
        }

        /// <summary>
        /// Only records the request. The message is stored first and then the flag is raised.
        /// Nothing is closed inside this method.
        /// </summary>
        public static void TriggerForceClose(string message)
        {
            _forceCloseMessage = message;
            _isForceCloseTriggered = true;
        }

        /// <summary>
        /// Starts the workers in a fixed order and writes a line to WorkerLog.txt after each
        /// launch. LoadTorteRex calls it with createNewWorkerObjects true and isChildPromotion
        /// false.
        /// </summary>
        public static void StartBackgroundThreads(bool createNewWorkerObjects, int syncSpeed, bool isChildPromotion)
        {
            // The decoder manager is launched first and receives whether this workstation is a
            // child.
            LaunchDecoderManager(createNewWorkerObjects, _isChild);

            // Each log entry is prefixed with a local timestamp in the format yyyy-MM-dd
            // HH:mm:ss.fff, which has millisecond precision.
            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Decoder Manager Started"}" + Environment.NewLine, "WorkerLog.txt");

            // Only the cloud and CalneVo launches take the sync speed. The decoder, announcer,
            // sound player, time table and weather launches take the object-creation flag instead.
            LaunchCloudWorkerThread(syncSpeed);

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Cloud Worker Started"}" + Environment.NewLine, "WorkerLog.txt");

            // A child listens to its client worker and does not run a device center manager. A
            // parent shuts the client worker down and runs the device center locally.
            if (_isChild == true)
            {
                WireUpEventsForClientWorkerThread();
            }
            else
            {
                _clientWorker.Shutdown();

                // The non-short-circuit OR is true if either flag is set. A child promotion called
                // with createNewWorkerObjects false, as in (false, true), still builds a new
                // device center manager.
                LaunchDeviceCenterManagerThread(createNewWorkerObjects | isChildPromotion);
            }

            LaunchCalneVoWorkerThread(syncSpeed);

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"CalneVo Worker Started"}" + Environment.NewLine, "WorkerLog.txt");

            // The broadcast launch takes no flag. It works with the broadcast worker that
            // LoadApplication built around the cloud worker.
            LaunchBroadcastWorkerThread();

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Broadcast Worker Started"}" + Environment.NewLine, "WorkerLog.txt");

            LaunchAnnouncerWorkerThread(createNewWorkerObjects);

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Announcer Worker Started"}" + Environment.NewLine, "WorkerLog.txt");

            LaunchSoundPlayerWorkerThread(createNewWorkerObjects);

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Sound Player Worker Started"}" + Environment.NewLine, "WorkerLog.txt");

            LaunchTimeTableWorkerThread(createNewWorkerObjects);

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Time Table Worker Started"}" + Environment.NewLine, "WorkerLog.txt");

            LaunchWeatherWorkerThread(createNewWorkerObjects);

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Weather Worker Started"}" + Environment.NewLine, "WorkerLog.txt");

            // The Alvedor broadcast worker launches last, after all the other workers have started
            // and been logged.
            LaunchAlvedorBroadcastWorkerThread();

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Alvedor Broadcast Worker Started"}" + Environment.NewLine, "WorkerLog.txt");
        }

        #endregion
    }
}
