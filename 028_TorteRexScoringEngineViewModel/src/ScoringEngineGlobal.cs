/*
 * Holds process-wide state for the scoring application: worker objects and the tasks they run on,
 * view models, loaded setting objects, licence-style feature flags, the current selection (track,
 * event, round, race, class) and several timers. Feature flags are exposed as getters, and add-on
 * flags also have public setters. Device-center properties all read and write one shared
 * _deviceCenterSetting object. Each setter acts only when the value changes: it updates the
 * object, persists the whole object through DataManager.UpdateDeviceCenterSetting, and for some
 * values pushes the change into a running module. Those setters use _deviceCenterSetting,
 * DataManager, _deviceCenterManager, _clientWorker and _clientWorkerAutoReconnectTimer without
 * null checks, so these must be assigned before any setter is called.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.ScoringEngine.ViewModel.TextToSpeech;
using TorteRex.ScoringEngine.ViewModel.TimeTable;
using TorteRex.ScoringEngine.ViewModel.Weather;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Globalization;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.Cloud.Objects.Interfaces;
using TorteRex.CalneVo.Objects.Interfaces;
using TorteRex.Broadcasting.Objects.Interfaces;
using TorteRex.Alvedor.Broadcasting.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel
{
    public static partial class ScoringEngineGlobal
    {
        /// <summary>
        /// Public const values are copied into every assembly that reads them at compile time, so
        /// changing either limit means recompiling those callers as well as this one.
        /// </summary>
        public const int ANNOUNCERS_COUNT_MAX = 4;
        public const int SOUNDS_COUNT_MAX = 4;

        // Heartbeat
        private static System.Timers.Timer _heartbeatTimer = null;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, so its
        /// handlers cannot touch WPF objects directly.
        /// </summary>
        private static System.Timers.Timer _saveRecordsTimer = null;
        private static bool _isHeartbeatTimerElapsedExecuting = false;
        private static bool _isSaveRecordsTimerElapsedExecuting = false;

        // General Stack for Saving Records
        private static ConcurrentStack<PassingRecordViewModel> _manualPassingRecordViewModelsStackToSave = null;

        /// <summary>
        /// Null until assigned; the DataManager property and every device-center setter below read
        /// it without checking.
        /// </summary>
        private static DataManager _dataManager = null;
        private static IDecoderManager _decoderManager = null;
        private static ICloudWorker _cloudWorker = null;
        private static Task _cloudWorkerTask = null;
        private static IClientWorker _clientWorker = null;
        private static Task _clientWorkerTask = null;
        /// <summary>
        /// Null until assigned; setters that push values into ServiceModule or
        /// MultiLoopTimingModule dereference it before checking those modules for null.
        /// </summary>
        private static IDeviceCenterManager _deviceCenterManager = null;
        private static Task _deviceCenterManagerTask = null;
        private static ICalneVoWorker _calneVoWorker = null;
        private static Task _calneVoWorkerTask = null;
        private static IBroadcastWorker _broadcastWorker = null;
        private static Task _broadcastWorkerTask = null;
        private static AnnouncerWorker _announcerWorker;
        private static Task _announcerWorkerTask = null;
        private static SoundPlayerWorker _soundPlayerWorker;
        private static TimeTableWorker _timeTableWorker = null;
        private static WeatherWorker _weatherWorker = null;
        private static IAlvedorBroadcastWorker _alvedorBroadcastWorker = null;
        private static Task _alvedorBroadcastWorkerTask = null;
        private static bool _isChild = false;
        private static string _parentIP = "";

        /// <summary>
        /// The main window and its view model stay null until assigned, so the getters below return
        /// null before startup finishes.
        /// </summary>
        private static Window _mainWindowView;
        private static MainWindowViewModel _mainWindowViewModel = null;
        private static GPSViewModel _gpsViewModel = null;
        private static PracticeViewModel _practiceViewModel = null;
        private static RaceViewModel _raceViewModel = null;
        private static ReportViewModel _reportViewModel = null;

        private static bool _isForceCloseTriggered = false;
        private static string _forceCloseMessage = String.Empty;

        private static bool _isNumberColorsAvailable = false;
        private static bool _isPermanentCarNumbersAvailable = false;
        private static bool _isManufacturersAvailable = false;
        private static bool _isChassisManufacturersAvailable = false;
        private static bool _isDialInTimeAvailable = false;
        private static bool _isReactionTimeAvailable = false;
        private static bool _isSixtyFootTimeAvailable = false;
        private static bool _isMidElapsedTimeAvailable = false;
        private static bool _isFinalElapsedTimeAvailable = false;
        private static bool _isResultAvailable = false;
        private static bool _isRaceRecordReportsAvailable = false;
        private static bool _isLapCountReportAvailable = false;
        private static bool _isDragRaceRecordReportAvailable = false;
        private static bool _isRaceClassTimingAvailable = false;
        private static bool _isRaceClassAudioStaggeredStartOptionsAvailable = false;
        private static bool _isRaceClassSplitsAvailable = false;
        private static bool _isBetaTester = false;
        private static bool _isRentalsActive = false;
        private static bool _isEventBroadcastActive = false;
        private static bool _isRIDEAddOnAvailable = false;
        private static bool _isRMonitorAddOnAvailable = false;
        private static bool _isMultiLoopTimingAddOnAvailable = false;
        private static bool _isGPSAddOnAvailable = false;
        private static bool _isSMSAddOnAvailable = false;
        private static bool _isLorreFenAddOnAvailable = false;
        private static bool _isAlvedorJSONAddOnAvailable = false;
        private static bool _isRaceLightAddOnAvailable = false;
        private static bool _isWebAddOnAvailable = false;
        private static bool _isRaceBoardWebAddOnAvailable = false;

        // Decoding Records
        private static ConcurrentBag<TrackDecoderPassingFilter> _trackDecoderPassingFilters = new ConcurrentBag<TrackDecoderPassingFilter>();
        private static ConcurrentBag<TrackDecoderSector> _trackDecoderSectors = new ConcurrentBag<TrackDecoderSector>();
        private static ConcurrentBag<TrackDecoderSegment> _trackDecoderSegments = new ConcurrentBag<TrackDecoderSegment>();

        // Transponder Rentals
        private static ConcurrentBag<TransponderRental> _transponderRentals = new ConcurrentBag<TransponderRental>();

        /// <summary>
        /// Each setting object stays null until loaded; properties that read through one of them,
        /// such as the device-center properties below, throw NullReferenceException if used before
        /// then.
        /// </summary>
        private static AnnouncerSetting _announcerSetting = null;
        private static ArchiveSetting _archiveSetting = null;
        private static BroadcastSetting _broadcastSetting = null;
        private static DataSetting _dataSetting = null;
        private static DeviceCenterSetting _deviceCenterSetting = null;
        private static AlvedorBroadcastSetting _alvedorBroadcastSetting = null;
        private static FlagSetting _flagSetting = null;
        private static FlagtronicsSetting _flagtronicsSetting = null;
        private static GeneralSetting _generalSetting = null;
        private static LightSetting _lightSetting = null;
        private static CalneVoSetting _calneVoSetting = null;
        private static PrinterSetting _printerSetting = null;
        private static ReportSetting _reportSetting = null;
        private static SMSSetting _smsSetting = null;
        private static SoundSetting _soundSetting = null;
        private static TimingColorSetting _timingColorSetting = null;
        private static TimingColumnSetting _timingColumnSetting = null;
        private static X2Setting _x2Setting = null;

        private static Application _app;
        private static CultureInfo _cultureInfo;

        /// <summary>
        /// Default edition until the class assigns another one.
        /// </summary>
        private static SoftwareEdition _softwareEdition = SoftwareEdition.RaceDayTime;

        private static AlternateNameType _alternateNameType = AlternateNameType.None;
        private static StaffType _staffType = StaffType.None;

        /// <summary>
        /// Written with its full namespace so the model's Account type is the one used here.
        /// </summary>
        private static TorteRex.ScoringEngine.Model.Account _account = null;
        private static Workstation _workStation = null;

        /// <summary>
        /// Starts at NotDefined until a view is chosen.
        /// </summary>
        private static ScoringEngineViewType _currentScoringEngineViewType = ScoringEngineViewType.NotDefined;

        private static Track _selectedTrack = null;
        private static Event _selectedEvent = null;
        private static List<Series> _selectedEventSeries = null;
        private static Round _selectedRound = null;
        private static Race _selectedRace = null;
        private static RaceClass _selectedRaceClass = null;
        private static bool _isFullScreen = false;
        private static bool _showTitleMenus = true;
        private static bool _showTopMenus = true;
        private static bool _isPracticeRunning = false;
        private static bool _isOnRaceView = false;
        /// <summary>
        /// Flag and light both start at Green.
        /// </summary>
        private static FlagType _flagType = FlagType.Green;
        private static LightType _lightType = LightType.Green;
        private static bool _isRaceRunning = false;

        private static PlanType _planType = PlanType.NotDefined;
        /// <summary>
        /// Year 1, January 1, is the smallest DateTime value and serves as the initial expiration
        /// date before any is assigned.
        /// </summary>
        private static DateTime _expirationDate = new DateTime(1, 1, 1);
        private static string _userName = "";
        private static string _password;

        private static bool _isSupportMode = false;
        private static bool _allowForcedLoginBroadcasting = false;
        private static bool _allowForcedLoginCloudSyncing = false;

        private static bool _logCloudOutput;
        private static bool _logBroadcastOutput;

        private static bool _allowTestDecoders;

        private static bool _isReplayAvailable;
        private static bool _isFenteToAvailable;
        private static bool _isAlvedorJSONAvailable;
        /// <summary>
        /// The three forced flags override the matching add-on flags in the IsGPSAddOnAvailable,
        /// IsWebAddOnAvailable and IsRaceBoardWebAddOnAvailable getters.
        /// </summary>
        private static bool _isGPSForcedAvailable;
        private static bool _isGPSUpdateMillisecondsUnlocked;
        private static bool _isWebForcedAvailable;
        private static bool _isRaceBoardWebForcedAvailable;

        /// <summary>
        /// Marked volatile so each thread reads the latest written value instead of a cached copy;
        /// the read and the later write are still separate steps, not one atomic operation.
        /// </summary>
        private static volatile bool _insideFirstChanceExceptionHandler = false;

        private static bool _isDeviceCenterModulesLoggingEnabled = false;

        private static bool _isForcedLoginMode = false;

        private static bool _isShowingModalWindow = false;

        private static bool _isCloseApplicationCalled = false;

        /// <summary>
        /// Started and stopped by the ServiceClientIsChildAutoReconnect setter; its Interval is set
        /// from a seconds value converted to milliseconds.
        /// </summary>
        private static System.Timers.Timer _clientWorkerAutoReconnectTimer = null;

        /// <summary>
        /// Read-only from outside; the feature flags without setters can only be changed by code
        /// inside this class.
        /// </summary>
        public static bool IsNumberColorsAvailable
        {
            get { return _isNumberColorsAvailable; }
        }

        public static bool IsPermanentCarNumbersAvailable
        {
            get { return _isPermanentCarNumbersAvailable; }
        }

        public static bool IsManufacturersAvailable
        {
            get { return _isManufacturersAvailable; }
        }

        public static bool IsChassisManufacturersAvailable
        {
            get { return _isChassisManufacturersAvailable; }
        }

        public static bool IsDialInTimeAvailable
        {
            get { return _isDialInTimeAvailable; }
        }

        public static bool IsReactionTimeAvailable
        {
            get { return _isReactionTimeAvailable; }
        }

        public static bool IsSixtyFootTimeAvailable
        {
            get { return _isSixtyFootTimeAvailable; }
        }

        public static bool IsMidElapsedTimeAvailable
        {
            get { return _isMidElapsedTimeAvailable; }
        }

        public static bool IsFinalElapsedTimeAvailable
        {
            get { return _isFinalElapsedTimeAvailable; }
        }

        public static bool IsResultAvailable
        {
            get { return _isResultAvailable; }
        }

        public static bool IsRaceRecordReportsAvailable
        {
            get { return _isRaceRecordReportsAvailable; }
        }

        public static bool IsLapCountReportAvailable
        {
            get { return _isLapCountReportAvailable; }
        }

        public static bool IsDragRaceRecordReportAvailable
        {
            get { return _isDragRaceRecordReportAvailable; }
        }

        public static bool IsRaceClassTimingAvailable
        {
            get { return _isRaceClassTimingAvailable; }
        }

        public static bool IsRaceClassAudioStaggeredStartOptionsAvailable
        {
            get { return _isRaceClassAudioStaggeredStartOptionsAvailable; }
        }

        public static bool IsRaceClassSplitsAvailable
        {
            get { return _isRaceClassSplitsAvailable; }
        }

        /// <summary>
        /// Null until the class stores the application object.
        /// </summary>
        public static Application App
        {
            get { return _app; }
        }

        public static string VersionNumberWithRevisionIfNotZero
        {
            // Calls GetVersion on every read, so the value is not cached.
            get
            {
                Version mVersion = GetVersion();

                if (mVersion.Revision == 0)
                {
                    return mVersion.Major.ToString() + "." + mVersion.Minor.ToString() + "." + mVersion.Build.ToString();
                }
                else
                {
                    return mVersion.ToString();
                }
            }
        }

        public static string VersionNumberWithRevision
        {
            get { return GetVersion().ToString(); }
        }

        public static SoftwareEdition SoftwareEdition
        {
            get { return _softwareEdition; }
        }

        public static string ProcessEnvironment
        {
            // Only tells 64-bit from 32-bit; a 64-bit ARM process still reports "x64", so use
            // ProcessArchitecture when the CPU family matters. Note the lower-case letters, unlike
            // ProcessArchitecture.
            get { return Environment.Is64BitProcess == true ? "x64" : "x86"; }
        }

        public static string ProcessArchitecture
        {
            get
            {
                // Maps the runtime's architecture to an upper-case label; any enum value not
                // listed below falls to the default branch and yields an empty string.
                switch (RuntimeInformation.ProcessArchitecture)
                {
                    case Architecture.Arm:
                        {
                            return "ARM";
                        }
                    case Architecture.Arm64:
                        {
                            return "ARM64";
                        }
                    case Architecture.Wasm:
                        {
                            return "WASM";
                        }
                    case Architecture.X64:
                        {
                            return "X64";
                        }
                    case Architecture.X86:
                        {
                            return "X86";
                        }
                    default:
                        {
                            return String.Empty;
                        }
                }
            }
        }

        public static AlternateNameType AlternateNameType
        {
            get { return _alternateNameType; }
        }

        public static StaffType StaffType
        {
            get { return _staffType; }
        }

        /// <summary>
        /// Returns the stored manager without creating one, so callers get null until it is
        /// assigned.
        /// </summary>
        public static DataManager DataManager
        {
            get
            {
                return _dataManager;
            }
        }

        public static TorteRex.ScoringEngine.Model.Account Account
        {
            get { return _account; }
        }

        public static Workstation Workstation
        {
            get { return _workStation; }
        }

        public static MainWindowViewModel MainWindowViewModel
        {
            get { return _mainWindowViewModel; }
        }

        public static GPSViewModel GPSViewModel
        {
            get { return _gpsViewModel; }
        }

        public static PracticeViewModel PracticeViewModel
        {
            get { return _practiceViewModel; }
        }

        public static RaceViewModel RaceViewModel
        {
            get { return _raceViewModel; }
        }

        /// <summary>
        /// Unlike the feature flags above, this and the add-on flags below have public setters, so
        /// any code can change them.
        /// </summary>
        public static bool IsBetaTester
        {
            get { return _isBetaTester; }
            set { _isBetaTester = value; }
        }

        public static bool IsRentalsActive
        {
            get { return _isRentalsActive; }
            set { _isRentalsActive = value; }
        }

        public static bool IsEventBroadcastActive
        {
            get { return _isEventBroadcastActive; }
            set { _isEventBroadcastActive = value; }
        }

        public static bool IsFenteToAvailable
        {
            get { return _isFenteToAvailable; }
        }

        public static bool IsAlvedorJSONAvailable
        {
            get { return _isAlvedorJSONAvailable; }
        }

        public static bool IsRIDEAddOnAvailable
        {
            get { return _isRIDEAddOnAvailable; }
            set { _isRIDEAddOnAvailable = value; }
        }

        public static bool IsRMonitorAddOnAvailable
        {
            get { return _isRMonitorAddOnAvailable; }
            set { _isRMonitorAddOnAvailable = value; }
        }

        public static bool IsMultiLoopTimingAddOnAvailable
        {
            get { return _isMultiLoopTimingAddOnAvailable; }
            set { _isMultiLoopTimingAddOnAvailable = value; }
        }

        /// <summary>
        /// The getter and setter use different sources: setting the add-on flag to false has no
        /// visible effect while the forced flag is true.
        /// </summary>
        public static bool IsGPSAddOnAvailable
        {
            get
            {
                // The forced flag wins: if it is true the getter returns true whatever the add-on
                // flag holds.
                if(_isGPSForcedAvailable == true)
                {
                    return true;
                }
                return _isGPSAddOnAvailable;
            }
            set { _isGPSAddOnAvailable = value; }
        }

        public static bool IsSMSAddOnAvailable
        {
            get { return _isSMSAddOnAvailable; }
            set { _isSMSAddOnAvailable = value; }
        }

        public static bool IsLorreFenAddOnAvailable
        {
            get { return _isLorreFenAddOnAvailable; }
            set { _isLorreFenAddOnAvailable = value; }
        }

        public static bool IsAlvedorJSONAddOnAvailable
        {
            get { return _isAlvedorJSONAddOnAvailable; }
            set { _isAlvedorJSONAddOnAvailable = value; }
        }

        public static bool IsRaceLightAddOnAvailable
        {
            get { return _isRaceLightAddOnAvailable; }
            set { _isRaceLightAddOnAvailable = value; }
        }

        /// <summary>
        /// Same rule as IsGPSAddOnAvailable: the forced flag, when true, overrides the stored
        /// add-on value.
        /// </summary>
        public static bool IsWebAddOnAvailable
        {
            get
            {
                if(_isWebForcedAvailable == true)
                {
                    return true;
                }
                return _isWebAddOnAvailable;
            }
            set { _isWebAddOnAvailable = value; }
        }

        /// <summary>
        /// Same forced-flag override as the two getters above.
        /// </summary>
        public static bool IsRaceBoardWebAddOnAvailable
        {
            get
            {
                if(_isRaceBoardWebForcedAvailable == true)
                {
                    return true;
                }
                return _isRaceBoardWebAddOnAvailable;
            }
            set { _isRaceBoardWebAddOnAvailable = value; }
        }

        /// <summary>
        /// The getter hands out the live bag, so callers add to or read the shared collection, not
        /// a copy.
        /// </summary>
        public static ConcurrentBag<TrackDecoderPassingFilter> TrackDecoderPassingFilters
        {
            get { return _trackDecoderPassingFilters; }
            set
            {
                // Compares references: assigning the same bag instance does nothing, and any other
                // instance, even one with the same items, replaces it. Readers that already hold
                // the old bag keep using it.
                if (_trackDecoderPassingFilters != value)
                {
                    _trackDecoderPassingFilters = value;
                }
            }
        }

        /// <summary>
        /// Same reference swap rule as TrackDecoderPassingFilters.
        /// </summary>
        public static ConcurrentBag<TrackDecoderSector> TrackDecoderSectors
        {
            get { return _trackDecoderSectors; }
            set
            {
                if (_trackDecoderSectors != value)
                {
                    _trackDecoderSectors = value;
                }
            }
        }

        /// <summary>
        /// Same reference swap rule as TrackDecoderPassingFilters.
        /// </summary>
        public static ConcurrentBag<TrackDecoderSegment> TrackDecoderSegments
        {
            get { return _trackDecoderSegments; }
            set
            {
                if (_trackDecoderSegments != value)
                {
                    _trackDecoderSegments = value;
                }
            }
        }

        /// <summary>
        /// Same reference swap rule; code that took the old bag before a swap keeps adding to a
        /// collection no longer stored here.
        /// </summary>
        public static ConcurrentBag<TransponderRental> TransponderRentals
        {
            get { return _transponderRentals; }
            set
            {
                if (_transponderRentals != value)
                {
                    _transponderRentals = value;
                }
            }
        }

        /// <summary>
        /// Reads straight through to the shared device-center setting, which must be loaded first
        /// or the getter throws.
        /// </summary>
        public static bool DeviceCenterIsAutoStart
        {
            get { return _deviceCenterSetting.IsAutoStart; }
            set 
            { 
                // The change check stops a repeated save when the same value is assigned again.
                if(_deviceCenterSetting.IsAutoStart != value)
                {
                    _deviceCenterSetting.IsAutoStart = value;
                    // Persists the whole setting object, so any other field already changed on it
                    // in memory is saved too.
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Only stores and persists the flag; no running module is started or stopped here.
        /// </summary>
        public static bool IsServiceModuleOn
        {
            get { return _deviceCenterSetting.IsServiceModuleOn; }
            set 
            { 
                if(_deviceCenterSetting.IsServiceModuleOn != value)
                {
                    _deviceCenterSetting.IsServiceModuleOn = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Unlike the flag setters, this one also pushes the new limit into the running service
        /// module.
        /// </summary>
        public static long ServiceModuleAllowedGuestConnections
        {
            get { return _deviceCenterSetting.ServiceModuleAllowedGuestConnections; }
            set 
            { 
                if(_deviceCenterSetting.ServiceModuleAllowedGuestConnections != value)
                {
                    _deviceCenterSetting.ServiceModuleAllowedGuestConnections = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    // When the module is not running only the stored setting changes;
                    // _deviceCenterManager itself must not be null or this line throws.
                    if(_deviceCenterManager.ServiceModule != null)
                    {
                        _deviceCenterManager.ServiceModule.AllowedGuestConnections = value;
                    }
                }
            }
        }

        public static long ServiceModuleAllowedValidatedConnections
        {
            get { return _deviceCenterSetting.ServiceModuleAllowedValidatedConnections; }
            set 
            { 
                if(_deviceCenterSetting.ServiceModuleAllowedValidatedConnections != value)
                {
                    _deviceCenterSetting.ServiceModuleAllowedValidatedConnections = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.ServiceModule != null)
                    {
                        _deviceCenterManager.ServiceModule.AllowedValidatedConnections = value;
                    }
                }
            }
        }

        /// <summary>
        /// The new value is persisted before being handed to the running module, so the stored copy
        /// and the live module agree after this setter returns.
        /// </summary>
        public static string ServiceModuleValidationPassword
        {
            get { return _deviceCenterSetting.ServiceModuleValidationPassword; }
            set 
            { 
                if(_deviceCenterSetting.ServiceModuleValidationPassword != value)
                {
                    _deviceCenterSetting.ServiceModuleValidationPassword = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.ServiceModule != null)
                    {
                        _deviceCenterManager.ServiceModule.Password = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern: persist first, then update the running service module if there is one.
        /// </summary>
        public static long ServiceModuleAllowedChildConnections
        {
            get { return _deviceCenterSetting.ServiceModuleAllowedChildConnections; }
            set 
            { 
                if(_deviceCenterSetting.ServiceModuleAllowedChildConnections != value)
                {
                    _deviceCenterSetting.ServiceModuleAllowedChildConnections = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.ServiceModule != null)
                    {
                        _deviceCenterManager.ServiceModule.AllowedChildConnections = value;
                    }
                }
            }
        }

        /// <summary>
        /// Besides persisting the flag, starts or stops the reconnect timer so it matches the new
        /// value.
        /// </summary>
        public static bool ServiceClientIsChildAutoReconnect
        {
            get { return _deviceCenterSetting.ServiceClientIsChildAutoReconnect; }
            set 
            { 
                if(_deviceCenterSetting.ServiceClientIsChildAutoReconnect != value)
                {
                    _deviceCenterSetting.ServiceClientIsChildAutoReconnect = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);

                    if(_deviceCenterSetting.ServiceClientIsChildAutoReconnect == true)
                    {
                        // Starts the timer only if the client is either disconnected or not logged
                        // in and the timer is not already running; for example a client that is
                        // connected but not logged in still starts it, while a fully logged-in one
                        // does not.
                        if((_clientWorker.IsConnected == false || _clientWorker.IsLoggedIn == false) && _clientWorkerAutoReconnectTimer.Enabled == false)
                        {
                            _clientWorkerAutoReconnectTimer.Start();
                        }
                    }

                    // Checked after the start branch; when the flag was just turned off, a running
                    // timer is stopped, and an idle one is left alone.
                    if(_deviceCenterSetting.ServiceClientIsChildAutoReconnect == false && _clientWorkerAutoReconnectTimer.Enabled == true)
                    {
                        _clientWorkerAutoReconnectTimer.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// The stored value is in seconds, while the timer's Interval is in milliseconds.
        /// </summary>
        public static long ServiceClientChildAutoReconnectIntervalSeconds
        {
            get { return _deviceCenterSetting.ServiceClientChildAutoReconnectIntervalSeconds; }
            set 
            { 
                if(_deviceCenterSetting.ServiceClientChildAutoReconnectIntervalSeconds != value)
                {
                    _deviceCenterSetting.ServiceClientChildAutoReconnectIntervalSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    // Converts seconds to milliseconds, for example 30 becomes 30000;
                    // Timer.Interval accepts only values above zero, and if the timer is running
                    // the new interval takes effect right away.
                    _clientWorkerAutoReconnectTimer.Interval = value * 1000;
                }
            }
        }

        /// <summary>
        /// Only stores and persists the flag; no running module is touched.
        /// </summary>
        public static bool IsRMonitorModuleOn
        {
            get { return _deviceCenterSetting.IsRMonitorModuleOn; }
            set 
            { 
                if(_deviceCenterSetting.IsRMonitorModuleOn != value)
                {
                    _deviceCenterSetting.IsRMonitorModuleOn = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Only persisted; unlike the repeat-seconds setters further down, it does not push the
        /// port into a running module.
        /// </summary>
        public static long RMonitorModulePortNumber
        {
            get { return _deviceCenterSetting.RMonitorModulePortNumber; }
            set 
            { 
                if(_deviceCenterSetting.RMonitorModulePortNumber != value)
                {
                    _deviceCenterSetting.RMonitorModulePortNumber = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Only stores and persists the flag.
        /// </summary>
        public static bool IsMultiLoopTimingModuleOn
        {
            get { return _deviceCenterSetting.IsMultiLoopTimingModuleOn; }
            set 
            { 
                if(_deviceCenterSetting.IsMultiLoopTimingModuleOn != value)
                {
                    _deviceCenterSetting.IsMultiLoopTimingModuleOn = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Only persisted, like RMonitorModulePortNumber; a running module keeps its current port.
        /// </summary>
        public static long MultiLoopTimingModulePortNumber
        {
            get { return _deviceCenterSetting.MultiLoopTimingModulePortNumber; }
            set 
            { 
                if(_deviceCenterSetting.MultiLoopTimingModulePortNumber != value)
                {
                    _deviceCenterSetting.MultiLoopTimingModulePortNumber = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// This and the following repeat-seconds properties share one pattern: compare, store,
        /// persist, then push the value into the running multi-loop timing module if one exists.
        /// </summary>
        public static long MultiLoopTimingModuleHeartbeatRecordRepeatSeconds
        {
            get { return _deviceCenterSetting.MultiLoopTimingModuleHeartbeatRecordRepeatSeconds; }
            set 
            { 
                if(_deviceCenterSetting.MultiLoopTimingModuleHeartbeatRecordRepeatSeconds != value)
                {
                    _deviceCenterSetting.MultiLoopTimingModuleHeartbeatRecordRepeatSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    // Without a running module only the persisted setting changes.
                    if(_deviceCenterManager.MultiLoopTimingModule != null)
                    {
                        _deviceCenterManager.MultiLoopTimingModule.HeartbeatRecordRepeatSeconds = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same compare, persist and push pattern as the heartbeat repeat interval.
        /// </summary>
        public static long MultiLoopTimingModuleCompleteLapResultsRepeatSeconds
        {
            get { return _deviceCenterSetting.MultiLoopTimingModuleCompleteLapResultsRepeatSeconds; }
            set 
            { 
                if(_deviceCenterSetting.MultiLoopTimingModuleCompleteLapResultsRepeatSeconds != value)
                {
                    _deviceCenterSetting.MultiLoopTimingModuleCompleteLapResultsRepeatSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.MultiLoopTimingModule != null)
                    {
                        _deviceCenterManager.MultiLoopTimingModule.CompleteLapResultsRepeatSeconds = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern; the live module gets the new value only when it is not null.
        /// </summary>
        public static long MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds
        {
            get { return _deviceCenterSetting.MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds; }
            set 
            { 
                if(_deviceCenterSetting.MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds != value)
                {
                    _deviceCenterSetting.MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.MultiLoopTimingModule != null)
                    {
                        _deviceCenterManager.MultiLoopTimingModule.CompleteSectionsResultsRepeatSeconds = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as the other multi-loop repeat intervals.
        /// </summary>
        public static long MultiLoopTimingModuleFlagInformationRepeatSeconds
        {
            get { return _deviceCenterSetting.MultiLoopTimingModuleFlagInformationRepeatSeconds; }
            set 
            { 
                if(_deviceCenterSetting.MultiLoopTimingModuleFlagInformationRepeatSeconds != value)
                {
                    _deviceCenterSetting.MultiLoopTimingModuleFlagInformationRepeatSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.MultiLoopTimingModule != null)
                    {
                        _deviceCenterManager.MultiLoopTimingModule.FlagInformationRepeatSeconds = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern; the value is persisted even when no module is running.
        /// </summary>
        public static long MultiLoopTimingModuleInvalidLapInformationRepeatSeconds
        {
            get { return _deviceCenterSetting.MultiLoopTimingModuleInvalidLapInformationRepeatSeconds; }
            set 
            { 
                if(_deviceCenterSetting.MultiLoopTimingModuleInvalidLapInformationRepeatSeconds != value)
                {
                    _deviceCenterSetting.MultiLoopTimingModuleInvalidLapInformationRepeatSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.MultiLoopTimingModule != null)
                    {
                        _deviceCenterManager.MultiLoopTimingModule.InvalidLapInformationRepeatSeconds = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same compare, persist and push pattern.
        /// </summary>
        public static long MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds
        {
            get { return _deviceCenterSetting.MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds; }
            set 
            { 
                if(_deviceCenterSetting.MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds != value)
                {
                    _deviceCenterSetting.MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.MultiLoopTimingModule != null)
                    {
                        _deviceCenterManager.MultiLoopTimingModule.CurrentEntriesInformationRepeatSeconds = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same compare, persist and push pattern.
        /// </summary>
        public static long MultiLoopTimingModuleCurrentRunInformationRepeatSeconds
        {
            get { return _deviceCenterSetting.MultiLoopTimingModuleCurrentRunInformationRepeatSeconds; }
            set 
            { 
                if(_deviceCenterSetting.MultiLoopTimingModuleCurrentRunInformationRepeatSeconds != value)
                {
                    _deviceCenterSetting.MultiLoopTimingModuleCurrentRunInformationRepeatSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.MultiLoopTimingModule != null)
                    {
                        _deviceCenterManager.MultiLoopTimingModule.CurrentRunInformationRepeatSeconds = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same compare, persist and push pattern.
        /// </summary>
        public static long MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds
        {
            get { return _deviceCenterSetting.MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds; }
            set 
            { 
                if(_deviceCenterSetting.MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds != value)
                {
                    _deviceCenterSetting.MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.MultiLoopTimingModule != null)
                    {
                        _deviceCenterManager.MultiLoopTimingModule.CurrentTrackInformationRepeatSeconds = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern; this is the last of the repeat intervals forwarded to
        /// MultiLoopTimingModule.
        /// </summary>
        public static long MultiLoopTimingModuleAnnouncementInformationRepeatSeconds
        {
            get { return _deviceCenterSetting.MultiLoopTimingModuleAnnouncementInformationRepeatSeconds; }
            set 
            { 
                if(_deviceCenterSetting.MultiLoopTimingModuleAnnouncementInformationRepeatSeconds != value)
                {
                    _deviceCenterSetting.MultiLoopTimingModuleAnnouncementInformationRepeatSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    if(_deviceCenterManager.MultiLoopTimingModule != null)
                    {
                        _deviceCenterManager.MultiLoopTimingModule.AnnouncementInformationRepeatSeconds = value;
                    }
                }
            }
        }
    }
}
