/*
 * Runs the login window. It works out whether to take a forced login, an online login against the
 * cloud authentication call, or an offline login against local SQLite files named
 * "username-workstationID.db". It then upgrades, optionally restores and validates the chosen
 * database and raises LaunchRequest. LoadPasswordBoxView must run first: it stores the password
 * view that every credential check reads, applies support.config, then calls InitialLoad, which
 * either fills the forced-login values or loads remembered settings and starts a background online
 * check. Parent-workstation replies arrive through ClientWorker events that store a result in a
 * field and release an AutoResetEvent, which the requesting code waits on with
 * PARENT_RESPONSE_TIMEOUT. Each successful login path ends in LaunchAsync, which saves settings,
 * checks the subscription, unhooks those events, raises LaunchRequest and finally asks the window
 * to close.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Input;
using System.Drawing.Imaging;
using System.Net.NetworkInformation;
using TorteRex.Cloud.Objects.Methods;
using TorteRex.Cloud.Objects.Methods.AccountAuthenticate;
using TorteRex.Cloud.Objects.Methods.PingGet;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.Logging;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.Enums;
using MethodTypes = TorteRex.Cloud.Objects.Methods;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class LaunchWindowViewModel : ViewModelBase, IPasswordBoxViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Milliseconds passed to every WaitOne on a parent-workstation step (connect, ping,
        /// workstation ID, child login), so each step gives up after 5000 ms and reports its own
        /// error message.
        /// </summary>
        private const int PARENT_RESPONSE_TIMEOUT = 5000;

        #region Properties

        public string VersionNumberWithRevisionIfNotZero
        {
            get { return ScoringEngineGlobal.VersionNumberWithRevisionIfNotZero; }
        }

        public string ProcessEnvironment
        {
            get { return ScoringEngineGlobal.ProcessEnvironment; }
        }

        /// <summary>
        /// Online = true
        /// Offline = false
        /// Checking = null
        /// </summary>
        private bool? _isOnline;
        /// <summary>
        /// Tri-state online flag. InitialLoad sets it to null (still checking), or to true in
        /// forced mode. The background check or SwitchToOfflineMode later sets it to true or false.
        /// LoginAsync treats null the same as false, so a login started before the check finishes
        /// takes the offline route.
        /// </summary>
        public bool? IsOnline
        {
            get { return _isOnline; }
            set
            {
                if (value != _isOnline)
                {
                    _isOnline = value;
                    NotifyPropertyChanged("IsOnline");
                }
            }
        }

        private string _isOnlineTextDisplay;
        /// <summary>
        /// Status line shown beside the online indicator; it is always assigned together with
        /// IsOnline so the two never disagree.
        /// </summary>
        public string IsOnlineTextDisplay
        {
            get { return _isOnlineTextDisplay; }
            set
            {
                if (value != _isOnlineTextDisplay)
                {
                    _isOnlineTextDisplay = value;
                    NotifyPropertyChanged("IsOnlineTextDisplay");
                }
            }
        }

        /// <summary>
        /// Created only on the non-forced path of InitialLoad. Its DoWork pings the cloud and then
        /// switches the window to the online or offline layout; no completion handler is attached.
        /// </summary>
        private BackgroundWorker _onlineCheckWorker;

        private bool _isSupportMode = false;
        /// <summary>
        /// Becomes true only when the ForceLogin element in support.config carries a non-blank
        /// AccountID, WorkstationID or DatabaseFileName. LaunchAsync then looks up the account and
        /// workstation by those forced IDs instead of by username and password.
        /// </summary>
        public bool IsSupportMode
        {
            get { return _isSupportMode; }
        }

        /// <summary>
        /// Forced-login targets read from support.config. They stay at zero or null unless
        /// ForceLogin supplies them, and they are consumed by ForcedLoginAsync, InitialLoad (user
        /// name) and LaunchAsync.
        /// </summary>
        private long _forcedLoginAccountID = 0;
        private long _forcedLoginWorkstationID = 0;
        private string _forcedLoginDatabaseFileName = null;
        /// <summary>
        /// Feature switches that start false and are only ever turned on by support.config. They
        /// have no setters and raise no notifications, so their values are fixed once
        /// LoadSupportConfiguration returns.
        /// </summary>
        private bool _allowForcedLoginBroadcasting = false;
        private bool _isForcedEventBroadcast = false;
        private bool _allowForcedLoginCloudSyncing = false;
        private bool _logCloudOutput = false;
        private bool _logBroadcastOutput = false;
        private bool _allowTestDecoders = false;
        private bool _isFirstChanceExceptionsLoggingEnabled = false;
        private bool _isDeviceCenterModulesLoggingEnabled = false;
        private bool _isReplayAvailable = false;
        private bool _isGPSForcedAvailable = false;
        private bool _isGPSUpdateMillisecondsUnlocked = false;
        private bool _isWebForcedAvailable = false;
        private bool _isRaceBoardWebForcedAvailable = false;
        /// <summary>
        /// Read-only mirrors of the support.config switches above, there for code that inspects
        /// this view model after launch.
        /// </summary>
        public bool AllowForcedLoginBroadcasting
        {
            get { return _allowForcedLoginBroadcasting; }
        }
        public bool IsForcedEventBroadcast
        {
            get { return _isForcedEventBroadcast; }
        }
        public bool AllowForcedLoginCloudSyncing
        {
            get { return _allowForcedLoginCloudSyncing; }
        }
        public bool LogCloudOutput
        {
            get { return _logCloudOutput; }
        }
        public bool LogBroadcastOutput
        {
            get { return _logBroadcastOutput; }
        }
        public bool AllowTestDecoders
        {
            get { return _allowTestDecoders; }
        }
        public bool IsFirstChanceExceptionsLoggingEnabled
        {
            get { return _isFirstChanceExceptionsLoggingEnabled; }
        }
        public bool IsDeviceCenterModulesLoggingEnabled
        {
            get { return _isDeviceCenterModulesLoggingEnabled; }
        }
        public bool IsReplayAvailable
        {
            get { return _isReplayAvailable; }
        }
        public bool IsGPSForcedAvailable
        {
            get { return _isGPSForcedAvailable; }
        }
        public bool IsGPSUpdateMillisecondsUnlocked
        {
            get { return _isGPSUpdateMillisecondsUnlocked; }
        }
        public bool IsWebForcedAvailable
        {
            get { return _isWebForcedAvailable; }
        }
        public bool IsRaceBoardWebForcedAvailable
        {
            get { return _isRaceBoardWebForcedAvailable; }
        }

        private bool _isPleaseWaitVisible;
        /// <summary>
        /// Shows the waiting overlay used while a database upgrade runs.
        /// UpdateDatabaseToLatestVersionAsync turns it on and always turns it off again in its
        /// finally block.
        /// </summary>
        public bool IsPleaseWaitVisible
        {
            get { return _isPleaseWaitVisible; }
            set
            {
                if (_isPleaseWaitVisible != value)
                {
                    _isPleaseWaitVisible = value;
                    NotifyPropertyChanged("IsPleaseWaitVisible");
                }
            }
        }

        private string _pleaseWaitMessage;
        /// <summary>
        /// Overlay text. During an upgrade it is refreshed from the background task through the
        /// dispatcher with the running percentage.
        /// </summary>
        public string PleaseWaitMessage
        {
            get { return _pleaseWaitMessage; }
            set
            {
                if (_pleaseWaitMessage != value)
                {
                    _pleaseWaitMessage = value;
                    NotifyPropertyChanged("PleaseWaitMessage");
                }
            }
        }

        private bool _isLoginFormVisible;
        /// <summary>
        /// Hidden only while a database upgrade is in progress; the upgrade's finally block shows
        /// it again.
        /// </summary>
        public bool IsLoginFormVisible
        {
            get { return _isLoginFormVisible; }
            set
            {
                if (_isLoginFormVisible != value)
                {
                    _isLoginFormVisible = value;
                    NotifyPropertyChanged("IsLoginFormVisible");
                }
            }
        }

        private bool _userNameFocus;
        /// <summary>
        /// Unlike most setters here, the focus flags notify on every assignment, even when the
        /// value does not change, so setting one to true again raises PropertyChanged a second
        /// time.
        /// </summary>
        public bool UserNameFocus
        {
            get { return _userNameFocus; }
            set
            {
                _userNameFocus = value;
                NotifyPropertyChanged("UserNameFocus");
            }
        }

        private bool _rememberUserNamePassword;
        /// <summary>
        /// At launch SaveSettings writes the username and protected password only when this is
        /// true, and blank lines otherwise. LoadSettings turns it on when both a username and a
        /// password were restored.
        /// </summary>
        public bool RememberUserNamePassword
        {
            get { return _rememberUserNamePassword; }
            set
            {
                if (_rememberUserNamePassword != value)
                {
                    _rememberUserNamePassword = value;
                    NotifyPropertyChanged("RememberUserNamePassword");
                }
            }
        }

        private bool _isOfflineRegistrationKeyAreaVisible;
        /// <summary>
        /// Shows the offline registration key input. It is opened by StartOfflineRegistration,
        /// ShowOfflineWorkstationKeyArea and SwitchToOfflineMode (when no database exists), and
        /// closed by the online check and CancelOfflineRegistration.
        /// </summary>
        public bool IsOfflineRegistrationKeyAreaVisible
        {
            get { return _isOfflineRegistrationKeyAreaVisible; }
            set
            {
                if (value != _isOfflineRegistrationKeyAreaVisible)
                {
                    _isOfflineRegistrationKeyAreaVisible = value;
                    NotifyPropertyChanged("IsOfflineRegistrationKeyAreaVisible");
                }
            }
        }

        private bool _registrationKeyFocus;
        public bool RegistrationKeyFocus
        {
            get { return _registrationKeyFocus; }
            set
            {
                _registrationKeyFocus = value;
                NotifyPropertyChanged("RegistrationKeyFocus");
            }
        }

        private string _registrationKey;
        /// <summary>
        /// Raw key text typed by the user. ProcessWorkstationKeyAsync may overwrite the backing
        /// field with a regenerated key without raising a notification, so the box keeps showing
        /// the text that was typed.
        /// </summary>
        public string RegistrationKey
        {
            get { return _registrationKey; }
            set
            {
                if (_registrationKey != value)
                {
                    _registrationKey = value;
                    NotifyPropertyChanged("RegistrationKey");
                }
            }
        }

        private bool _isOfflineWorkstationKeyAreaVisible;
        /// <summary>
        /// Second step of offline registration, shown when the registration key cannot be matched
        /// to a local database for the selected MAC address code.
        /// </summary>
        public bool IsOfflineWorkstationKeyAreaVisible
        {
            get { return _isOfflineWorkstationKeyAreaVisible; }
            set
            {
                if (value != _isOfflineWorkstationKeyAreaVisible)
                {
                    _isOfflineWorkstationKeyAreaVisible = value;
                    NotifyPropertyChanged("IsOfflineWorkstationKeyAreaVisible");
                }
            }
        }

        private bool _workstationKeyFocus;
        public bool WorkstationKeyFocus
        {
            get { return _workstationKeyFocus; }
            set
            {
                _workstationKeyFocus = value;
                NotifyPropertyChanged("WorkstationKeyFocus");
            }
        }

        private string _workstationKey;
        /// <summary>
        /// Workstation key text. It is parsed by WorkstationKey.LoadKey in
        /// ProcessWorkstationKeyAsync and must be non-blank to pass validation.
        /// </summary>
        public string WorkstationKey
        {
            get { return _workstationKey; }
            set
            {
                if (value != _workstationKey)
                {
                    _workstationKey = value;
                    NotifyPropertyChanged("WorkstationKey");
                }
            }
        }

        private bool _isAdvancedOptionsVisible;
        /// <summary>
        /// Advanced options panel. The advanced command toggles it, LoadSettings opens it when
        /// child-workstation mode was remembered, and most layout changes close it.
        /// </summary>
        public bool IsAdvancedOptionsVisible
        {
            get { return _isAdvancedOptionsVisible; }
            set
            {
                if (_isAdvancedOptionsVisible != value)
                {
                    _isAdvancedOptionsVisible = value;
                    NotifyPropertyChanged("IsAdvancedOptionsVisible");
                }
            }
        }

        private int _advancedIndex;
        /// <summary>
        /// InitialLoad sets this to 2 in forced mode and to 0 otherwise; nothing else in this class
        /// changes it.
        /// </summary>
        public int AdvancedIndex
        {
            get { return _advancedIndex; }
            set
            {
                if (_advancedIndex != value)
                {
                    _advancedIndex = value;
                    NotifyPropertyChanged("AdvancedIndex");
                }
            }
        }

        private bool _isLoginNormally;
        /// <summary>
        /// One of three login-mode flags. InitialLoad and StartOfflineRegistration reset the set to
        /// "normal". LaunchAsync only consults the restore and child flags.
        /// </summary>
        public bool IsLoginNormally
        {
            get { return _isLoginNormally; }
            set
            {
                if (_isLoginNormally != value)
                {
                    _isLoginNormally = value;
                    NotifyPropertyChanged("IsLoginNormally");
                }
            }
        }

        private bool _isLoginRestoreDatabaseBackup;
        /// <summary>
        /// When true, LaunchAsync replaces the chosen database with the file at
        /// DatabaseBackupFilePath before validating the subscription.
        /// </summary>
        public bool IsLoginRestoreDatabaseBackup
        {
            get { return _isLoginRestoreDatabaseBackup; }
            set
            {
                if (_isLoginRestoreDatabaseBackup != value)
                {
                    _isLoginRestoreDatabaseBackup = value;
                    NotifyPropertyChanged("IsLoginRestoreDatabaseBackup");
                }
            }
        }

        private string _databaseBackupFilePath;
        /// <summary>
        /// Chosen through the open-file dialog command. Validation reports an error while the path
        /// does not name an existing file, and null counts as not existing.
        /// </summary>
        public string DatabaseBackupFilePath
        {
            get { return _databaseBackupFilePath; }
            set
            {
                if (_databaseBackupFilePath != value)
                {
                    _databaseBackupFilePath = value;
                    NotifyPropertyChanged("DatabaseBackupFilePath");
                }
            }
        }

        private bool _isLoginAsChildWorkstation;
        /// <summary>
        /// Persisted by SaveSettings and restored by LoadSettings. When true at launch, the
        /// workstation must log in to the parent and the database is marked as a child. The value
        /// is also passed into database and settings creation.
        /// </summary>
        public bool IsLoginAsChildWorkstation
        {
            get { return _isLoginAsChildWorkstation; }
            set
            {
                if (_isLoginAsChildWorkstation != value)
                {
                    _isLoginAsChildWorkstation = value;
                    NotifyPropertyChanged("IsLoginAsChildWorkstation");
                }
            }
        }

        private long? _ipAddressOctet1;
        public long? IPAddressOctet1
        {
            get { return _ipAddressOctet1; }
            set
            {
                if (_ipAddressOctet1 != value)
                {
                    _ipAddressOctet1 = value;
                    NotifyPropertyChanged("IPAddressOctet1");
                }
            }
        }

        private long? _ipAddressOctet2;
        public long? IPAddressOctet2
        {
            get { return _ipAddressOctet2; }
            set
            {
                if (_ipAddressOctet2 != value)
                {
                    _ipAddressOctet2 = value;
                    NotifyPropertyChanged("IPAddressOctet2");
                }
            }
        }

        private long? _ipAddressOctet3;
        public long? IPAddressOctet3
        {
            get { return _ipAddressOctet3; }
            set
            {
                if (_ipAddressOctet3 != value)
                {
                    _ipAddressOctet3 = value;
                    NotifyPropertyChanged("IPAddressOctet3");
                }
            }
        }

        private long? _ipAddressOctet4;
        public long? IPAddressOctet4
        {
            get { return _ipAddressOctet4; }
            set
            {
                if (_ipAddressOctet4 != value)
                {
                    _ipAddressOctet4 = value;
                    NotifyPropertyChanged("IPAddressOctet4");
                }
            }
        }

        private bool _isLoginAsChildRestoreDatabaseBackup;
        /// <summary>
        /// Only takes effect together with IsLoginAsChildWorkstation. LaunchAsync then restores
        /// ParentDatabaseBackupFilePath as a parent backup, which also requires the parent to
        /// report a workstation ID present in that backup.
        /// </summary>
        public bool IsLoginAsChildRestoreDatabaseBackup
        {
            get { return _isLoginAsChildRestoreDatabaseBackup; }
            set
            {
                if (_isLoginAsChildRestoreDatabaseBackup != value)
                {
                    _isLoginAsChildRestoreDatabaseBackup = value;
                    NotifyPropertyChanged("IsLoginAsChildRestoreDatabaseBackup");
                }
            }
        }

        private string _parentDatabaseBackupFilePath;
        /// <summary>
        /// Backup file for the parent restore, chosen through the dialog that only offers .bak
        /// files. It is persisted by SaveSettings and restored by LoadSettings.
        /// </summary>
        public string ParentDatabaseBackupFilePath
        {
            get { return _parentDatabaseBackupFilePath; }
            set
            {
                if (_parentDatabaseBackupFilePath != value)
                {
                    _parentDatabaseBackupFilePath = value;
                    NotifyPropertyChanged("ParentDatabaseBackupFilePath");
                }
            }
        }
        
        //Parent Communication
        private AutoResetEvent _receivedParentConnection = new AutoResetEvent(false);
        /// <summary>
        /// Each of these AutoResetEvents pairs with one ClientWorker handler that stores any
        /// payload and calls Set. The requesting code blocks on WaitOne. An AutoResetEvent releases
        /// one waiter per Set, and a Set with no waiter stays signalled until the next WaitOne
        /// consumes it. Only the connection event is Reset before use.
        /// </summary>
        private AutoResetEvent _receivedParentPing = new AutoResetEvent(false);
        /// <summary>
        /// Filled by the workstation-ID reply handler. CheckDatabaseForParentWorkstation zeroes it
        /// first and treats 0 after the wait as a failed reply.
        /// </summary>
        private long _parentWorkstationID = 0;
        private AutoResetEvent _receivedParentWorkstationID = new AutoResetEvent(false);
        private AutoResetEvent _receivedParentLoginResponse = new AutoResetEvent(false);
        /// <summary>
        /// Last child-login reply stored by its handler. LoginAsChild reads it after waiting, and
        /// null or IsLoginAsChildAccepted false ends the child login.
        /// </summary>
        private LoginForChildResponse _loginForChildResponse = null;

        //Offline Registration
        private ObservableCollection<string> _MACAddressCodes;
        /// <summary>
        /// Codes for this machine's network adapters, built by LoadSettings. LoadSettings replaces
        /// the collection instance without a change notification, so it must be filled before the
        /// view reads it.
        /// </summary>
        public ObservableCollection<string> MacAddressCodes
        {
            get { return _MACAddressCodes; }
        }

        private string _selectedMACAddressCode;
        /// <summary>
        /// Many methods below write _selectedMACAddressCode directly instead of using this setter,
        /// so those changes raise no PropertyChanged. The value used at launch and saved by
        /// SaveSettings is whatever the field holds at that point.
        /// </summary>
        public string SelectedMACAddressCode
        {
            get { return _selectedMACAddressCode; }
            set
            {
                if (_selectedMACAddressCode != value)
                {
                    _selectedMACAddressCode = value;
                    NotifyPropertyChanged("SelectedMACAddressCode");
                }
            }
        }

        //Advanced
        private LoginLoadType _loginLoadType;
        /// <summary>
        /// InitialLoad always resets this to LoadLastRace; nothing else in this class reads it.
        /// </summary>
        public LoginLoadType LoginLoadType
        {
            get { return _loginLoadType; }
            set
            {
                if(_loginLoadType != value)
                {
                    _loginLoadType = value;
                    NotifyPropertyChanged("LoginLoadType");
                }
            }
        }

        private int _syncSpeed = 5;
        /// <summary>
        /// Defaults to 5. support.config may override it, clamped to 1..10: a value of 0 becomes 1
        /// and a value of 15 becomes 10.
        /// </summary>
        public int SyncSpeed
        {
            get { return _syncSpeed; }
            set
            {
                if (_syncSpeed != value)
                {
                    _syncSpeed = value;
                    NotifyPropertyChanged("SyncSpeed");
                }
            }
        }

        private bool _deletePassingHistoryOlderThanThirtyDaysBeforeUpgrading;
        /// <summary>
        /// InitialLoad sets this through the field (no notification) to true. The upgrade path
        /// passes it to PerformDatabaseMaintenance whenever this flag or the compress flag is set.
        /// </summary>
        public bool DeletePassingHistoryOlderThanThirtyDaysBeforeUpgrading
        {
            get { return _deletePassingHistoryOlderThanThirtyDaysBeforeUpgrading; }
            set
            {
                if(_deletePassingHistoryOlderThanThirtyDaysBeforeUpgrading != value)
                {
                    _deletePassingHistoryOlderThanThirtyDaysBeforeUpgrading = value;
                    NotifyPropertyChanged("DeletePassingHistoryOlderThanThirtyDaysBeforeUpgrading");
                }
            }
        }

        private bool _compressDatabaseBeforeUpgrading;
        /// <summary>
        /// InitialLoad sets this to true through the field. When it is still true at upgrade time,
        /// the database is vacuumed after the pre-upgrade backup.
        /// </summary>
        public bool CompressDatabaseBeforeUpgrading
        {
            get { return _compressDatabaseBeforeUpgrading; }
            set
            {
                if (_compressDatabaseBeforeUpgrading != value)
                {
                    _compressDatabaseBeforeUpgrading = value;
                    NotifyPropertyChanged("CompressDatabaseBeforeUpgrading");
                }
            }
        }

        private string _databaseMaintenanceFilePath;
        /// <summary>
        /// File targeted by the compress-database command. Validation requires it to exist.
        /// </summary>
        public string DatabaseMaintenanceFilePath
        {
            get { return _databaseMaintenanceFilePath; }
            set
            {
                if (_databaseMaintenanceFilePath != value)
                {
                    _databaseMaintenanceFilePath = value;
                    NotifyPropertyChanged("DatabaseMaintenanceFilePath");
                }
            }
        }

        //Launch
        private long? _accountID;
        /// <summary>
        /// Set through the field by SetLaunchParameters just before LaunchRequest, so no
        /// notification fires. Before that point it is null, which is also what the error-logging
        /// calls receive.
        /// </summary>
        public long? AccountID
        {
            get { return _accountID; }
            set
            {
                if (_accountID != value)
                {
                    _accountID = value;
                    NotifyPropertyChanged("AccountID");
                }
            }
        }

        private long? _workstationID;
        /// <summary>
        /// Filled with AccountID by SetLaunchParameters; null until a launch reaches that step.
        /// </summary>
        public long? WorkstationID
        {
            get { return _workstationID; }
            set
            {
                if (_workstationID != value)
                {
                    _workstationID = value;
                    NotifyPropertyChanged("WorkstationID");
                }
            }
        }

        private string _userName;
        /// <summary>
        /// Username as typed. In forced mode InitialLoad derives it from the forced database file
        /// name. It also forms the file name pattern "username*.db" used to find local databases.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                if (value != _userName)
                {
                    _userName = value;
                    NotifyPropertyChanged("UserName");
                }
            }
        }

        private IPasswordBoxView _passwordBoxView;
        /// <summary>
        /// Reads the live password from the view on every access, so LoadPasswordBoxView must have
        /// supplied the view before anything reads it.
        /// </summary>
        public string Password
        {
            get { return _passwordBoxView.Password; }
        }

        private PlanType _planType;
        /// <summary>
        /// Launch output. ValidateSubscriptionSetPlanTypeExpirationDate sets it from the
        /// registration key and may lower it to the edition's expired plan.
        /// </summary>
        public PlanType PlanType
        {
            get { return _planType; }
        }

        private DateTime _expirationDate;
        /// <summary>
        /// Subscription end date from the registration key, set during subscription validation.
        /// </summary>
        public DateTime ExpirationDate
        {
            get { return _expirationDate; }
        }

        private TorteRex.ScoringEngine.Model.Enums.SoftwareEdition _softwareEdition;
        /// <summary>
        /// Edition taken from the registration key during subscription validation; it is also what
        /// the expired plan type is looked up from.
        /// </summary>
        public TorteRex.ScoringEngine.Model.Enums.SoftwareEdition SoftwareEdition
        {
            get { return _softwareEdition; }
        }

        private AlternateNameType _alternateNameType;
        public AlternateNameType AlternateNameType
        {
            get { return _alternateNameType; }
        }

        private Enums.StaffType _staffType;
        public Enums.StaffType StaffType 
        { 
            get { return _staffType; } 
        }

        private string _databaseFileName;
        public string DatabaseFileName
        {
            get { return _databaseFileName; }
        }

        /// <summary>
        /// True only after an online login whose response reports a scheduled renewal. It
        /// suppresses the "about to expire" warning during subscription validation.
        /// </summary>
        private bool _isRenewalScheduled = false;

        //Button Row
        private bool _isCloseButtonVisible;
        /// <summary>
        /// The button-row flags below are always switched as a set by InitialLoad,
        /// StartOfflineRegistration, ShowOfflineWorkstationKeyArea, CancelOfflineRegistration,
        /// SwitchToOfflineMode and the online check. An upgrade hides the close button and the
        /// whole row until it finishes.
        /// </summary>
        public bool IsCloseButtonVisible
        {
            get { return _isCloseButtonVisible; }
            set
            {
                if (_isCloseButtonVisible != value)
                {
                    _isCloseButtonVisible = value;
                    NotifyPropertyChanged("IsCloseButtonVisible");
                }
            }
        }

        private bool _isButtonRowVisible;
        public bool IsButtonRowVisible
        {
            get { return _isButtonRowVisible; }
            set
            {
                if (_isButtonRowVisible != value)
                {
                    _isButtonRowVisible = value;
                    NotifyPropertyChanged("IsButtonRowVisible");
                }
            }
        }

        private bool _isAdvancedOptionsButtonVisible;
        public bool IsAdvancedOptionsButtonVisible
        {
            get { return _isAdvancedOptionsButtonVisible; }
            set
            {
                if (value != _isAdvancedOptionsButtonVisible)
                {
                    _isAdvancedOptionsButtonVisible = value;
                    NotifyPropertyChanged("IsAdvancedOptionsButtonVisible");
                }
            }
        }

        private bool _isOfflineRegistrationButtonVisible;
        public bool IsOfflineRegistrationButtonVisible
        {
            get { return _isOfflineRegistrationButtonVisible; }
            set
            {
                if (value != _isOfflineRegistrationButtonVisible)
                {
                    _isOfflineRegistrationButtonVisible = value;
                    NotifyPropertyChanged("IsOfflineRegistrationButtonVisible");
                }
            }
        }

        private bool _isContinueRegistrationKeyButtonVisible;
        public bool IsContinueRegistrationKeyButtonVisible
        {
            get { return _isContinueRegistrationKeyButtonVisible; }
            set
            {
                if (value != _isContinueRegistrationKeyButtonVisible)
                {
                    _isContinueRegistrationKeyButtonVisible = value;
                    NotifyPropertyChanged("IsContinueRegistrationKeyButtonVisible");
                }
            }
        }

        private bool _isContinueWorkstationKeyButtonVisible;
        public bool IsContinueWorkstationKeyButtonVisible
        {
            get { return _isContinueWorkstationKeyButtonVisible; }
            set
            {
                if (value != _isContinueWorkstationKeyButtonVisible)
                {
                    _isContinueWorkstationKeyButtonVisible = value;
                    NotifyPropertyChanged("IsContinueWorkstationKeyButtonVisible");
                }
            }
        }

        private bool _isLoginButtonVisible;
        /// <summary>
        /// Also acts as a gate: LoginAsync returns at once while this is false, so running
        /// LoginCommand during the offline key steps does nothing.
        /// </summary>
        public bool IsLoginButtonVisible
        {
            get { return _isLoginButtonVisible; }
            set
            {
                if (value != _isLoginButtonVisible)
                {
                    _isLoginButtonVisible = value;
                    NotifyPropertyChanged("IsLoginButtonVisible");
                }
            }
        }

        private bool _isCancelButtonVisible;
        public bool IsCancelButtonVisible
        {
            get { return _isCancelButtonVisible; }
            set
            {
                if (value != _isCancelButtonVisible)
                {
                    _isCancelButtonVisible = value;
                    NotifyPropertyChanged("IsCancelButtonVisible");
                }
            }
        }

        private bool _loginFocus;
        public bool LoginFocus
        {
            get { return _loginFocus; }
            set
            {
                _loginFocus = value;
                NotifyPropertyChanged("LoginFocus");
            }
        }

        #endregion

        #region Access Methods

        public event EventHandler ClosingRequest;
        /// <summary>
        /// Raised by CloseApplication, which LaunchAsync calls in its finally block after
        /// LaunchRequest returns.
        /// </summary>
        protected void OnClosingRequest()
        {
            if (ClosingRequest != null)
            {
                ClosingRequest(this, EventArgs.Empty);
            }
        }

        public event EventHandler WaitingRequest;
        /// <summary>
        /// Waiting and Available bracket long work. LoginAsync raises Waiting before routing and
        /// Available when it returns, and the command handler raises Available again on an
        /// exception.
        /// </summary>
        public void OnWaitingRequest()
        {
            if (WaitingRequest != null)
            {
                WaitingRequest(this, EventArgs.Empty);
            }
        }

        public event EventHandler AvailableRequest;
        public void OnAvailableRequest()
        {
            if (AvailableRequest != null)
            {
                AvailableRequest(this, EventArgs.Empty);
            }
        }

        public event EventHandler LaunchRequest;
        /// <summary>
        /// Handlers run synchronously inside this call, so any exception they throw comes back to
        /// the try/catch in LaunchAsync.
        /// </summary>
        protected void OnLaunchRequest()
        {
            if (LaunchRequest != null)
            {
                LaunchRequest(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hooks the parent-communication replies only when a ClientWorker exists. LaunchAsync
        /// removes these same four handlers just before raising LaunchRequest.
        /// </summary>
        public LaunchWindowViewModel()
        {
            if (ScoringEngineGlobal.ClientWorker is not null)
            {
                ScoringEngineGlobal.ClientWorker.PingResponse += ClientWorker_PingResponse;
                ScoringEngineGlobal.ClientWorker.WorkstationIDResponse += ClientWorker_WorkstationIDResponse;
                ScoringEngineGlobal.ClientWorker.Connected += ClientWorker_Connected;
                ScoringEngineGlobal.ClientWorker.LoginForChildResponse += ClientWorker_LoginForChildResponse;
            }
        }

        public void CloseApplication()
        {
            OnClosingRequest();
        }

        /// <summary>
        /// Order matters here. The view is stored first because LoadSupportConfiguration may write
        /// the forced password into it. InitialLoad then either keeps that password (forced mode)
        /// or clears it and restores the remembered one in LoadSettings.
        /// </summary>
        public void LoadPasswordBoxView(IPasswordBoxView passwordBoxView)
        {
            _passwordBoxView = passwordBoxView;
            LoadSupportConfiguration();
            InitialLoad();
        }

        public void PasswordChanged()
        {
            //Do Nothing
        }

        /// <summary>
        /// Reads support.config beside the executable and only ever turns switches on. For each
        /// element name only the first match (nodes[0]) is read. A missing attribute yields a null
        /// node, and reading its Value throws. Most attributes sit in their own empty catch and
        /// keep their default. AccountID, WorkstationID and DatabaseFileName have no inner try, so
        /// once ForceLogin exists all three must be present, or the outer catch silently abandons
        /// the remaining sections.
        /// </summary>
        private void LoadSupportConfiguration()
        {
            _isSupportMode = false;
            _isLoginNormally = true;
            try
            {
                string executablePath = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                if (System.IO.File.Exists(System.IO.Path.Combine(executablePath, "support.config")))
                {
                    System.Xml.XmlDocument xml = new System.Xml.XmlDocument();

                    // Opened with FileShare.ReadWrite so the file can still be read while another
                    // process holds it open for writing.
                    using (FileStream fs = new FileStream(System.IO.Path.Combine(executablePath, "support.config"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        xml.Load(fs);

                        System.Xml.XmlNodeList nodes = xml.GetElementsByTagName("ForceLogin");
                        // Any non-blank forced ID or file name turns on support mode.
                        // Convert.ToInt64 throws on non-numeric text, which lands in the outer
                        // catch.
                        if (nodes.Count > 0)
                        {
                            string accountID = Convert.ToString(nodes[0].Attributes["AccountID"].Value);
                            if (!string.IsNullOrWhiteSpace(accountID))
                            {
                                _forcedLoginAccountID = Convert.ToInt64(accountID);
                                _isSupportMode = true;
                            }
                            string workstationID = Convert.ToString(nodes[0].Attributes["WorkstationID"].Value);
                            if (!string.IsNullOrWhiteSpace(workstationID))
                            {
                                _forcedLoginWorkstationID = Convert.ToInt64(workstationID);
                                _isSupportMode = true;
                            }
                            string databaseFileName = Convert.ToString(nodes[0].Attributes["DatabaseFileName"].Value);
                            if (!string.IsNullOrWhiteSpace(databaseFileName))
                            {
                                _forcedLoginDatabaseFileName = databaseFileName;
                                _isSupportMode = true;
                            }
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["AllowForcedLoginBroadcasting"].Value);
                                // Convert.ToBoolean accepts "true" or "false" in any letter case.
                                // Other text throws, the empty catch swallows it, and the flag
                                // stays false. The same pattern repeats for every boolean
                                // attribute below.
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _allowForcedLoginBroadcasting = true;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["IsForcedEventBroadcast"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _isForcedEventBroadcast = true;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["AllowForcedLoginCloudSyncing"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _allowForcedLoginCloudSyncing = true;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                // A present, non-blank attribute becomes the password. A blank one
                                // leaves the view untouched. A missing one throws on .Value, and
                                // the catch puts "Forced" into the password box instead.
                                string password = Convert.ToString(nodes[0].Attributes["AllowForcedLoginPassword"].Value);
                                if (!string.IsNullOrWhiteSpace(password))
                                {
                                    _passwordBoxView.Password = password;
                                }
                            }
                            catch
                            {
                                _passwordBoxView.Password = "Forced";
                            }

                            // Set whenever a ForceLogin element exists, even if all its attributes
                            // are blank. In that case forced mode is on while IsSupportMode stays
                            // false, and LaunchAsync then looks up the account by username and
                            // password.
                            ScoringEngineGlobal.IsForcedLoginMode = true;
                        }
                        nodes = xml.GetElementsByTagName("TorteRexCloud");
                        // Cloud overrides. A non-blank URI replaces the cloud endpoint, and the
                        // SSL flag can only be switched on here.
                        if (nodes.Count > 0)
                        {
                            try
                            {
                                string cloudURI = Convert.ToString(nodes[0].Attributes["URI"].Value);
                                if (!string.IsNullOrWhiteSpace(cloudURI))
                                {
                                    ScoringEngineGlobal.CloudWorker.CloudURI = cloudURI;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["IsIgnoringSSLErrors"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    ScoringEngineGlobal.CloudWorker.IsIgnoringSSLErrors = true;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                string syncSpeed = Convert.ToString(nodes[0].Attributes["SyncSpeed"].Value);
                                if (!string.IsNullOrWhiteSpace(syncSpeed))
                                {
                                    // Re-reads the same attribute as an integer. Non-numeric text
                                    // throws and the default 5 stays, while numbers are clamped to
                                    // 1..10 below.
                                    int syncSpeedNumber = Convert.ToInt32(nodes[0].Attributes["SyncSpeed"].Value);
                                    if (syncSpeedNumber < 1)
                                    {
                                        syncSpeedNumber = 1;
                                    }
                                    if (syncSpeedNumber > 10)
                                    {
                                        syncSpeedNumber = 10;
                                    }
                                    _syncSpeed = syncSpeedNumber;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["LogOutput"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _logCloudOutput = true;
                                }
                            }
                            catch
                            {
                            }
                        }
                        nodes = xml.GetElementsByTagName("Broadcast");
                        // Overrides for the broadcast endpoints and broadcast logging; blank or
                        // missing attributes leave the defaults alone.
                        if (nodes.Count > 0)
                        {
                            try
                            {
                                string liveAPIURI = Convert.ToString(nodes[0].Attributes["NodeJSURI"].Value);
                                if (!string.IsNullOrWhiteSpace(liveAPIURI))
                                {
                                    ScoringEngineGlobal.BroadcastWorker.LiveAPIURI = liveAPIURI;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                string liveRCURI = Convert.ToString(nodes[0].Attributes["LiveRCURI"].Value);
                                if (!string.IsNullOrWhiteSpace(liveRCURI))
                                {
                                    CloudHelper.LiveRCAPIURI = liveRCURI;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["LogOutput"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _logBroadcastOutput = true;
                                }
                            }
                            catch
                            {
                            }
                        }

                        nodes = xml.GetElementsByTagName("Decoder");
                        // Each remaining section turns on one or two feature switches with the
                        // same parse-or-ignore pattern. Absent elements leave everything false.
                        if (nodes.Count > 0)
                        {
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["AllowTestDecoders"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _allowTestDecoders = true;
                                }
                            }
                            catch
                            {
                            }
                        }
                        nodes = xml.GetElementsByTagName("Logging");
                        if (nodes.Count > 0)
                        {
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["FirstChanceExceptions"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _isFirstChanceExceptionsLoggingEnabled = true;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["DeviceCenterModules"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _isDeviceCenterModulesLoggingEnabled = true;
                                }
                            }
                            catch
                            {
                            }
                        }
                        nodes = xml.GetElementsByTagName("Replay");
                        if (nodes.Count > 0)
                        {
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["IsAvailable"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _isReplayAvailable = true;
                                }
                            }
                            catch
                            {
                            }
                        }
                        nodes = xml.GetElementsByTagName("GPS");
                        if (nodes.Count > 0)
                        {
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["IsForcedAvailable"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _isGPSForcedAvailable = true;
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["IsGPSUpdateMillisecondsUnlocked"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _isGPSUpdateMillisecondsUnlocked = true;
                                }
                            }
                            catch
                            {
                            }
                        }
                        nodes = xml.GetElementsByTagName("Web");
                        if (nodes.Count > 0)
                        {
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["IsForcedAvailable"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _isWebForcedAvailable = true;
                                }
                            }
                            catch
                            {
                            }
                        }
                        nodes = xml.GetElementsByTagName("RaceBoardWeb");
                        if (nodes.Count > 0)
                        {
                            try
                            {
                                string temp = Convert.ToString(nodes[0].Attributes["IsForcedAvailable"].Value);
                                if (!string.IsNullOrWhiteSpace(temp) && Convert.ToBoolean(temp))
                                {
                                    _isRaceBoardWebForcedAvailable = true;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
                //Do nothing.
            }
        }

        /// <summary>
        /// Puts the window in its first layout. Forced mode presents a ready-to-click login with
        /// the derived user name. Otherwise the window starts in the "checking" state, loads
        /// remembered values and starts the online check. The upgrade-maintenance flags and the
        /// renewal flag are reset in both cases.
        /// </summary>
        private void InitialLoad()
        {
            IsLoginNormally = true;
            IsLoginRestoreDatabaseBackup = false;
            IsLoginAsChildWorkstation = false;
            
            LoginLoadType = LoginLoadType.LoadLastRace;

            if (ScoringEngineGlobal.IsForcedLoginMode)
            {
                IsOnline = true;
                IsOnlineTextDisplay = "Forced Login Configured.  Click Login to Begin.";

                // Takes the text before the first '-' of the forced file name, so a forced file
                // "club-12.db" gives the user name "club", matching the
                // "username-workstationID.db" naming used for local files.
                UserName = _forcedLoginDatabaseFileName.Split('-')[0];

                IsPleaseWaitVisible = false;
                PleaseWaitMessage = string.Empty;
                IsLoginFormVisible = true;
                IsOfflineRegistrationKeyAreaVisible = false;
                IsOfflineWorkstationKeyAreaVisible = false;
                IsAdvancedOptionsVisible = false;
                IsCloseButtonVisible = true;
                IsButtonRowVisible = true;
                IsAdvancedOptionsButtonVisible = true;
                IsOfflineRegistrationButtonVisible = false;
                IsLoginButtonVisible = true;
                IsContinueRegistrationKeyButtonVisible = false;
                IsContinueWorkstationKeyButtonVisible = false;
                IsCancelButtonVisible = false;

                // Forced mode does not show the offline registration button, since no online check
                // runs to decide between online and offline.
                AdvancedIndex = 2;

                LoginFocus = true;
            }
            else
            {
                IsOnline = null;
                IsOnlineTextDisplay = "Checking Online Availability...";

                IsPleaseWaitVisible = false;
                PleaseWaitMessage = string.Empty;
                IsLoginFormVisible = true;
                IsOfflineRegistrationKeyAreaVisible = false;
                IsOfflineWorkstationKeyAreaVisible = false;
                IsAdvancedOptionsVisible = false;
                IsCloseButtonVisible = true;
                IsButtonRowVisible = true;
                IsAdvancedOptionsButtonVisible = true;
                IsOfflineRegistrationButtonVisible = true;
                IsLoginButtonVisible = true;
                IsContinueRegistrationKeyButtonVisible = false;
                IsContinueWorkstationKeyButtonVisible = false;
                IsCancelButtonVisible = false;

                AdvancedIndex = 0;

                // LoadSettings runs before the worker starts, so the MAC code list and remembered
                // values already exist when the check may call SwitchToOfflineMode.
                LoadSettings();

                _onlineCheckWorker = new BackgroundWorker();
                _onlineCheckWorker.DoWork += OnlineCheckWorker_DoWork;
                // RunWorkerAsync runs DoWork on a thread-pool thread, so the cloud ping does not
                // block the window. The property setters it calls raise PropertyChanged from that
                // thread.
                _onlineCheckWorker.RunWorkerAsync();

                UserNameFocus = true;
            }

            // Written through the fields, so no notifications fire. These apply to both branches
            // above.
            _deletePassingHistoryOlderThanThirtyDaysBeforeUpgrading = true;
            _compressDatabaseBeforeUpgrading = true;
            _isRenewalScheduled = false;
        }

        /// <summary>
        /// Restores the remembered login from a per-user, per-assembly isolated storage file whose
        /// line order matches SaveSettings: username, protected password, MAC code, four octets,
        /// parent backup path, child flag, child-restore flag. Each line is read only if the stream
        /// has not ended, so a shorter file leaves the later values at their defaults. Any error
        /// inside the read loop is ignored; an error outside it is shown.
        /// </summary>
        private void LoadSettings()
        {
            UserName = string.Empty;
            _passwordBoxView.Password = string.Empty;

            // A fresh list of this machine's adapter codes. Any remembered code is merged into it
            // below.
            _MACAddressCodes = new(EncryptionHelper.GetMACAddressCodes());

            try
            {
                IsolatedStorageFile userStore = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForAssembly();

                //Username
                IsolatedStorageFileStream userStoreStream = new IsolatedStorageFileStream("TorteRexRememberedLoginPassword", FileMode.OpenOrCreate, userStore);

                // The stream on the line above is opened with OpenOrCreate, so on a first run the
                // file is created empty, every EndOfStream check is true, and nothing is restored.
                StreamReader userStoreReader = new StreamReader(userStoreStream);
                if (userStoreReader != null)
                {
                    try
                    {
                        if (!userStoreReader.EndOfStream)
                        {
                            UserName = userStoreReader.ReadLine();
                        }
                        if (!userStoreReader.EndOfStream)
                        {
                            string protectedPassword = userStoreReader.ReadLine();
                            try
                            {
                                // The stored line is Base64 of DPAPI output with CurrentUser
                                // scope, so only the same Windows user on this machine can turn it
                                // back into the password.
                                _passwordBoxView.Password = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(protectedPassword), null, DataProtectionScope.CurrentUser));
                            }
                            catch
                            {
                                //A password stored in plain text before is read as it stands; the next save protects it.
                                _passwordBoxView.Password = protectedPassword;
                            }
                        }
                        if (!userStoreReader.EndOfStream)
                        {
                            string macAddressCode = userStoreReader.ReadLine();
                            if (!string.IsNullOrWhiteSpace(macAddressCode))
                            {
                                // A remembered code no longer reported by any adapter is inserted
                                // at index 0, so it stays selectable and is tried first by the
                                // MAC-code searches during login.
                                if (!_MACAddressCodes.Where(x => x == macAddressCode).Any())
                                {
                                    _MACAddressCodes.Insert(0, macAddressCode);
                                }
                                _selectedMACAddressCode = _MACAddressCodes.Where(x => x == macAddressCode).FirstOrDefault();
                            }
                        }
                        if (!userStoreReader.EndOfStream)
                        {
                            // A blank or non-numeric octet line fails TryParse and leaves that
                            // octet null, which validation then reports as "must be a number".
                            if (long.TryParse(userStoreReader.ReadLine(), out long ipAddressOctet1))
                            {
                                _ipAddressOctet1 = ipAddressOctet1;
                            }
                        }
                        if (!userStoreReader.EndOfStream)
                        {
                            if (long.TryParse(userStoreReader.ReadLine(), out long ipAddressOctet2))
                            {
                                _ipAddressOctet2 = ipAddressOctet2;
                            }
                        }
                        if (!userStoreReader.EndOfStream)
                        {
                            if (long.TryParse(userStoreReader.ReadLine(), out long ipAddressOctet3))
                            {
                                _ipAddressOctet3 = ipAddressOctet3;
                            }
                        }
                        if (!userStoreReader.EndOfStream)
                        {
                            if (long.TryParse(userStoreReader.ReadLine(), out long ipAddressOctet4))
                            {
                                _ipAddressOctet4 = ipAddressOctet4;
                            }
                        }
                        if(!userStoreReader.EndOfStream)
                        {
                            _parentDatabaseBackupFilePath = userStoreReader.ReadLine();
                        }
                        if (!userStoreReader.EndOfStream)
                        {
                            if (Boolean.TryParse(userStoreReader.ReadLine(), out bool isLoginAsChildWorkstation))
                            {
                                _isLoginAsChildWorkstation = isLoginAsChildWorkstation;
                            }
                        }
                        if (!userStoreReader.EndOfStream)
                        {
                            if (Boolean.TryParse(userStoreReader.ReadLine(), out bool isLoginAsChildRestoreDatabaseBackup))
                            {
                                _isLoginAsChildRestoreDatabaseBackup = isLoginAsChildRestoreDatabaseBackup;
                            }
                        }
                        // A remembered child-workstation login opens the advanced panel so the
                        // child settings are visible immediately.
                        if (_isLoginAsChildWorkstation)
                        {
                            IsAdvancedOptionsVisible = true;
                        }
                    }
                    catch
                    {
                        //Do nothing, just ignore errors and no username/password would be remembered.
                    }
                }
                // Closing the reader also closes the isolated storage stream it wraps.
                userStoreReader.Close();

                // The "remember" checkbox is not stored itself; it is inferred as on when both a
                // username and a password came back.
                if (UserName != string.Empty && _passwordBoxView.Password != string.Empty)
                {
                    RememberUserNamePassword = true;
                }

                if(string.IsNullOrWhiteSpace(_selectedMACAddressCode))
                {
                    // Falls back to the first adapter code. If the machine reports no codes,
                    // indexing the empty collection throws and the outer catch shows the error.
                    _selectedMACAddressCode = _MACAddressCodes[0];
                }
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("Get Remembered Login and Password", ex.Message);
            }
        }

        /// <summary>
        /// Enters the first offline registration step. It forces the normal login mode and shows
        /// only the registration key input with Continue and Cancel.
        /// </summary>
        private void StartOfflineRegistration()
        {
            IsLoginNormally = true;
            IsLoginRestoreDatabaseBackup = false;
            IsLoginAsChildWorkstation = false;
            IsOfflineRegistrationKeyAreaVisible = true;
            IsOfflineWorkstationKeyAreaVisible = false;
            IsAdvancedOptionsVisible = false;
            IsAdvancedOptionsButtonVisible = false;
            IsOfflineRegistrationButtonVisible = false;
            IsContinueRegistrationKeyButtonVisible = true;
            IsContinueWorkstationKeyButtonVisible = false;
            IsLoginButtonVisible = false;
            IsCancelButtonVisible = true;

            RegistrationKeyFocus = true;
        }

        /// <summary>
        /// Offline registration step one. It checks the inputs, parses the key against the username
        /// and password, and tries to find a local database for the key's account and the selected
        /// MAC code. If none fits, it falls through to the workstation-key step. Otherwise it
        /// confirms the edition, stores the key in the database, upgrades it, verifies the login
        /// against it and launches.
        /// </summary>
        private async Task ProcessRegistrationKeyAsync()
        {
            //Validation
            if (string.IsNullOrWhiteSpace(_userName) || string.IsNullOrWhiteSpace(_passwordBoxView.Password))
            {
                ScoringEngineGlobal.ShowErrorMessage("Login Missing", "Your username and password are required to continue.");
                return;
            }
            if (string.IsNullOrWhiteSpace(_registrationKey))
            {
                ScoringEngineGlobal.ShowErrorMessage("Registration Key Missing", "Your registration key is required to continue.");
                return;
            }
            //Registration Key Processing
            RegistrationKey registrationKey;
            // GetRegistrationKeyFromOfflineInput shows its own error message, so this path just
            // stops.
            if (!GetRegistrationKeyFromOfflineInput(out registrationKey))
            {
                return;
            }

            // When the key's MAC code equals the literal compared here, or differs from the code
            // selected on this machine, the key cannot open a database by itself, so the user is
            // asked for a workstation key.
            if (registrationKey.MACAddressCode == "000000000000" || registrationKey.MACAddressCode != _selectedMACAddressCode)
            {
                ShowOfflineWorkstationKeyArea(registrationKey.AccountID);
                return;
            }

            // An empty result means no "username*.db" file holds both this account ID and a
            // workstation with the selected MAC code.
            string databaseFileName = ObtainCorrectLocalDatabaseName(registrationKey.AccountID, registrationKey.MACAddressCode);

            if (string.IsNullOrWhiteSpace(databaseFileName))
            {
                ShowOfflineWorkstationKeyArea(registrationKey.AccountID);
                return;
            }

            string directoryName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database");

            DataManager dataManager = new DataManager(directoryName, databaseFileName);

            if (!CheckIfSoftwareEditionMatchesDatabase(dataManager, registrationKey.SoftwareEdition))
            {
                ScoringEngineGlobal.ShowErrorMessage("Software Edition Mismatch", "This database is not compatible with the software edition for this account.  A new database will need to be created to continue.  Contact support for assistance.");
                return;
            }
            // Stores the cleaned key text in the single account row before any upgrade runs. A
            // mismatched account ID returns false without a message.
            if (!UpdateDatabaseRegistrationKey(dataManager, registrationKey.AccountID, _registrationKey))
            {
                return;
            }
            if (!await UpdateDatabaseToLatestVersionAsync(dataManager))
            {
                return;
            }

            // The final full check reads the key back from the database, so it also proves that
            // the write above took effect.
            if (!VerifyUsernamePasswordMACAddressCodeDatabaseExists(dataManager, _userName, _passwordBoxView.Password, _selectedMACAddressCode))
            {
                return;
            }

            // The connection pool is cleared before LaunchAsync opens the same file again and
            // possibly restores over it.
            dataManager.ClearSqliteConnectionPool();

            await LaunchAsync(dataManager, null, null);
        }

        /// <summary>
        /// Returns the first file in the Database folder matching "username*.db" that holds exactly
        /// one account with the given ID and a workstation for the selected MAC code, or null. The
        /// pattern is a wildcard, so for "bob" it also scans "bobby-3.db". Files with zero accounts
        /// throw on accounts[0] and are skipped by the catch. The macAddressCode parameter is not
        /// what is looked up; the field is.
        /// </summary>
        private string ObtainCorrectLocalDatabaseName(long accountID, string macAddressCode)
        {
            string databaseFileName = null;

            DirectoryInfo directoryInfo = new DirectoryInfo(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database"));

            FileInfo[] dbFiles = directoryInfo.GetFiles(_userName + "*.db");
            foreach (FileInfo dbFile in dbFiles)
            {
                try
                {
                    DataManager localDataManager = new DataManager(directoryInfo.FullName, dbFile.Name);
                    List<Account> localAccounts = localDataManager.GetAccounts();
                    // More than one account row is reported for each such file, and the search
                    // then moves on to the next file.
                    if (localAccounts.Count > 1)
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Multiple Accounts", "A serious error has occured in database " + dbFile.Name + ".  Multiple accounts were found in the Accounts table.  Please contact TorteRex support.");
                        continue;
                    }
                    else
                    {
                        if (localAccounts[0].ID != accountID)
                        {
                            continue;
                        }

                        Workstation localWorkstation = localDataManager.GetWorkstation(_selectedMACAddressCode);
                        if (localWorkstation == null)
                        {
                            continue;
                        }

                        databaseFileName = localDataManager.DatabaseFileName;

                        localDataManager.ClearSqliteConnectionPool();
                    }

                }
                catch
                {
                    continue;
                }

                // Reached only after a file matched, because every non-matching case above ends in
                // continue.
                break;
            }

            return databaseFileName;
        }

        /// <summary>
        /// Shows both key inputs together and swaps Continue so it runs the workstation-key step.
        /// </summary>
        private void ShowOfflineWorkstationKeyArea(long accountID)
        {
            IsOfflineRegistrationKeyAreaVisible = true;
            IsOfflineWorkstationKeyAreaVisible = true;
            IsAdvancedOptionsVisible = false;
            IsAdvancedOptionsButtonVisible = false;
            IsOfflineRegistrationButtonVisible = false;
            IsContinueRegistrationKeyButtonVisible = false;
            IsContinueWorkstationKeyButtonVisible = true;
            IsLoginButtonVisible = false;
            IsCancelButtonVisible = true;

            WorkstationKeyFocus = true;
        }

        /// <summary>
        /// Offline registration step two. It parses the registration key, adopts this machine's
        /// code when the key carries the fixed code, and checks the workstation key's checksum. It
        /// then opens or creates "username-workstationID.db", fills a new file with the account and
        /// workstation, optionally seeds it from an older installation folder, and finally
        /// upgrades, verifies and launches.
        /// </summary>
        private async Task ProcessWorkstationKeyAsync()
        {
            //Validation
            if (string.IsNullOrWhiteSpace(_userName) || string.IsNullOrWhiteSpace(_passwordBoxView.Password) || string.IsNullOrWhiteSpace(_registrationKey) || string.IsNullOrWhiteSpace(_workstationKey))
            {
                ScoringEngineGlobal.ShowErrorMessage("Input Missing", "One or more of the required field(s) are blank.  Please make sure all fields are filled in and try again.");
                return;
            }

            RegistrationKey registrationKey;
            if (!GetRegistrationKeyFromOfflineInput(out registrationKey))
            {
                return;
            }
            //Services any existing account
            if (registrationKey.MACAddressCode == "000000000000")
            {
                // The key is rebuilt with the selected code, and its text replaces
                // _registrationKey so that the key written to the database below carries this
                // machine's code.
                registrationKey.MACAddressCode = _selectedMACAddressCode;
                _registrationKey = registrationKey.GenerateKey();
            }

            WorkstationKey workstationKey = new WorkstationKey();
            if (!workstationKey.LoadKey(_workstationKey))
            {
                ScoringEngineGlobal.ShowErrorMessage("Offline Workstation Key", "The Workstation Key supplied is invalid.  Please check your key and try again");
                return;
            }

            string sha1MACAddressCode = EncryptionHelper.SHA1EncryptString(_selectedMACAddressCode);
            // The workstation key carries one checksum character that must equal the character at
            // index 7 of the SHA-1 string computed from the selected MAC code.
            if (workstationKey.SHA1Checksum != sha1MACAddressCode.Substring(7, 1))
            {
                ScoringEngineGlobal.ShowErrorMessage("Offline Workstation Key", "The Workstation Key supplied is invalid.  Please check your key and try again");
                return;
            }

            // For user "alice" and workstation ID 42 this gives "alice-42.db".
            string databaseFileName = string.Format("{0}-{1}.db", _userName, workstationKey.WorkstationID);
            string directoryName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database");
            string databaseFullPath = string.Format(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "{0}"), databaseFileName);

            DataManager dataManager;
            
            // An existing file only gets its registration key refreshed. An account ID mismatch
            // stops the flow silently.
            if(CheckIfDatabaseExistsInDatabaseFolder(directoryName, databaseFileName, registrationKey.SoftwareEdition))
            {
                dataManager = new DataManager(directoryName, databaseFileName);

                if (!UpdateDatabaseRegistrationKey(dataManager, registrationKey.AccountID, _registrationKey))
                {
                    return;
                }
            }
            else
            {
                PlanType planType = registrationKey.PlanType;
                SoftwareEdition softwareEdition = planType.SoftwareEditionFromPlanType();
                // A new database gets the edition implied by the plan type in the key, and the
                // driver display default for that plan.
                if (!DatabaseHelper.EnsureCreated(directoryName, databaseFileName, softwareEdition, _isLoginAsChildWorkstation, planType.GetDefaultDriverDisplayType()))
                {
                    ScoringEngineGlobal.ShowErrorMessage("Database Creation", "Unable to create a new database for TorteRex.  Please contact TorteRex support.");
                    return;
                }
                dataManager = new DataManager(directoryName, databaseFileName);
                // The key text is regenerated from the possibly adjusted key, so the stored key
                // carries the selected MAC code.
                if (!CreateOfflineAccountInformation(dataManager, registrationKey.AccountID, _userName, workstationKey.WorkstationID, registrationKey.GenerateKey()))
                {
                    return;
                }

                // Pooled connections are dropped before the restore below can delete and replace
                // the file.
                dataManager.ClearSqliteConnectionPool();

                string oldInstallierDatabasePath = GetDatabasePathToRestoreFromOldInstallerDatabaseFolder(databaseFileName, _userName, registrationKey.SoftwareEdition);

                if (oldInstallierDatabasePath != null)
                {
                    // Non-interactive restore (last argument false): no confirmation question and
                    // no follow-up instructions. Its result is not checked, so a failed seed still
                    // continues with the freshly created database.
                    await RestoreDatabaseBackupAsync(directoryName, databaseFileName, oldInstallierDatabasePath, false, false);
                }

                // A new DataManager is opened because the restore may have replaced the file
                // underneath the previous one.
                dataManager = new DataManager(directoryName, databaseFileName);
            }
            if (!await UpdateDatabaseToLatestVersionAsync(dataManager))
            {
                return;
            }

            if (!VerifyUsernamePasswordMACAddressCodeDatabaseExists(dataManager, _userName, _passwordBoxView.Password, _selectedMACAddressCode))
            {
                return;
            }


            dataManager.ClearSqliteConnectionPool();

            await LaunchAsync(dataManager, null, null);
        }

        /// <summary>
        /// Parses _registrationKey into the out parameter and checks it against the typed
        /// credentials, showing a message and returning false on the first mismatch. The username
        /// match ignores case through ToLower. The password must hash (SHA-1 string form) to a
        /// value whose characters 17–21 equal the key's PasswordSHA1. The out value is always a new
        /// instance, even on failure.
        /// </summary>
        private bool GetRegistrationKeyFromOfflineInput(out RegistrationKey registrationKey)
        {
            registrationKey = new RegistrationKey();
            if (_registrationKey == null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Offline Registration Key", "The Registration Key supplied is invalid.  Please check your key and try again");
                return false;
            }
            string cleanedRegistrationKey = _registrationKey;
            if (!registrationKey.LoadKey(cleanedRegistrationKey))
            {
                ScoringEngineGlobal.ShowErrorMessage("Offline Registration Key", "The Registration Key supplied is invalid.  Please check your key and try again");
                return false;
            }

            if (registrationKey.UserName.ToLower() != _userName.ToLower())
            {
                ScoringEngineGlobal.ShowErrorMessage("Offline Registration Key", "The Registration Key does not match your username.  Please check your key and try again");
                return false;
            }
            string password = EncryptionHelper.SHA1EncryptString(_passwordBoxView.Password);
            if (registrationKey.PasswordSHA1 != password.Substring(17, 5))
            {
                ScoringEngineGlobal.ShowErrorMessage("Registration Key", "The Registration Key does not match your password.  Please check your key and try again");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the cleaned key into the database's only account. More than one account shows an
        /// error. An empty table throws on accounts[0], and the catch shows the exception. A
        /// different account ID returns false without any message.
        /// </summary>
        private bool UpdateDatabaseRegistrationKey(DataManager dataManager, long accountID, string registrationKey)
        {
            try
            {
                //Account
                List<Account> accounts = dataManager.GetAccounts();
                if (accounts.Count > 1)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Multiple Accounts", "A serious error has occured in database " + dataManager.DatabaseFileName + ".  Multiple accounts were found in the Accounts table.  Please contact TorteRex support.");
                    return false;
                }
                else
                {
                    if (accounts[0].ID != accountID)
                    {
                        return false;
                    }

                    accounts[0].RegistrationKey = global::TorteRex.ScoringEngine.ViewModel.RegistrationKey.CleanupKey(registrationKey);

                    dataManager.UpdateAccount(accounts[0]);
                }
                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("UpdateDatabaseRegistrationKey Error", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns from either offline key step to the normal login layout and puts focus back on
        /// the username.
        /// </summary>
        private void CancelOfflineRegistration()
        {
            IsOfflineRegistrationKeyAreaVisible = false;
            IsOfflineWorkstationKeyAreaVisible = false;
            IsAdvancedOptionsVisible = false;
            IsAdvancedOptionsButtonVisible = true;
            IsOfflineRegistrationButtonVisible = true;
            IsContinueRegistrationKeyButtonVisible = false;
            IsContinueWorkstationKeyButtonVisible = false;
            IsLoginButtonVisible = true;
            IsCancelButtonVisible = false;

            UserNameFocus = true;
        }

        /// <summary>
        /// Seeds a new offline database. The account gets only the ID, name and key, and the full
        /// password hash is left null, so later verification skips the full-hash comparison. The
        /// workstation name is the machine name cut to 30 characters, so a 40-character name keeps
        /// its first 30.
        /// </summary>
        private bool CreateOfflineAccountInformation(DataManager dataManager, long accountID, string name, long workstationID, string registrationKey)
        {
            try
            {
                //Account
                dataManager.CreateAccount(accountID, name, null, null, null, null, null, null, null, registrationKey, null, null);
                
                //Workstation
                string workstationName = System.Environment.MachineName.Substring(0, Math.Min(System.Environment.MachineName.Length, 30));
                dataManager.CreateWorkstation(workstationID, workstationName, _selectedMACAddressCode);

                //Settings
                PlanType planType = GetPlanTypeFromDatabase(dataManager);
                // The plan type is read back from the account row just written, so the default
                // settings match the stored key.
                SoftwareEdition softwareEdition = planType.SoftwareEditionFromPlanType();
                DatabaseHelper.EnsureSettingsCreated(dataManager, softwareEdition, _isLoginAsChildWorkstation, planType.GetDefaultDriverDisplayType());

                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("CreateOfflineAccountInformation Error", "Unable to place new account and workstation information into your new TorteRex database.  Please contact TorteRex support." + Environment.NewLine + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Entry point of the login command. It ignores the call while the login button is hidden,
        /// requires a username and password, raises WaitingRequest, and warns (without stopping) on
        /// low disk space. It then routes to the forced, offline or online login and raises
        /// AvailableRequest when that returns.
        /// </summary>
        private async Task LoginAsync()
        {
            if(!_isLoginButtonVisible)
            {
                return;
            }

            if (ValidateProperty("UserName") != string.Empty || string.IsNullOrWhiteSpace(_passwordBoxView.Password))
            {
                ScoringEngineGlobal.ShowErrorMessage("Login Error", "Required fields are missing or invalid.  Please review the login screen for anything marked in red and try again.");
                return;
            }

            OnWaitingRequest();

            if (DetectHardDriveFull())
            {
                ScoringEngineGlobal.ShowWarningMessage("Low Hard Disk Space", "Your hard drive is dangerously low on space (less that 1 GB).  Clean up your hard drive or it may result errors and data loss.");
            }

            if (ScoringEngineGlobal.IsForcedLoginMode)
            {
                await ForcedLoginAsync();
            }
            else if (_isOnline == null || (_isOnline.HasValue && _isOnline == false))
            {
                await OfflineLoginAsync();
            }
            else if (_isOnline.HasValue && _isOnline == true)
            {
                await OnlineLoginAsync();
            }

            OnAvailableRequest();
        }

        /// <summary>
        /// Forced login skips password checks: the named file must exist in the Database folder, be
        /// upgradeable, and contain the forced account ID and a workstation with the forced
        /// workstation ID. IsForcedEventBroadcast then turns on event broadcasting before launch.
        /// </summary>
        private async Task ForcedLoginAsync()
        {
            string directoryName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database");
            if (!System.IO.File.Exists(string.Format(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "{0}"), _forcedLoginDatabaseFileName)))
            {
                ScoringEngineGlobal.ShowErrorMessage("ForcedLogin Error", string.Format("The database file supplied ({0}) was not found in the database folder!", _forcedLoginDatabaseFileName));
                return;
            }
            DataManager dataManager = new DataManager(directoryName, _forcedLoginDatabaseFileName);
            if (!await UpdateDatabaseToLatestVersionAsync(dataManager))
            {
                return;
            }
            if (!VerifyForcedLoginAccountIDWorkstationID(dataManager, _forcedLoginAccountID, _forcedLoginWorkstationID))
            {
                return;
            }
            if (IsForcedEventBroadcast)
            {
                ScoringEngineGlobal.IsEventBroadcastActive = true;
            }

            dataManager.ClearSqliteConnectionPool();

            await LaunchAsync(dataManager, null, null);
        }

        /// <summary>
        /// Offline login. It first reconciles the selected MAC code with what the local files know.
        /// Then it tries each "username*.db" file in turn, upgrading it if needed and verifying the
        /// username, password and MAC code, and launches the first one that passes. Each candidate
        /// tried before the match may therefore be upgraded.
        /// </summary>
        private async Task OfflineLoginAsync()
        {
            //Everything has to match
            if (!VerifyUsernamePasswordMACAddressCodeDatabaseExists(_userName, _passwordBoxView.Password, _selectedMACAddressCode))
            {
                //Incase they checked against a different MAC Address hash
                string macAddressCode = FindMACAddressCodeInDatabaseFilesMatchingUsernameMACAddressCodes(_userName, _MACAddressCodes.ToList());
                // If the selected code opens nothing, the first machine code (list order,
                // remembered code first) that has a workstation in any user file is adopted.
                // Failing that, the helper below is tried with the current selection.
                if (macAddressCode != null)
                {
                    _selectedMACAddressCode = macAddressCode;
                }
                else
                {
                    macAddressCode = FindMACAddressCodeInDatabaseThatMatchesUsername(_userName);
                    if (macAddressCode != null)
                    {
                        _selectedMACAddressCode = macAddressCode;
                    }
                }
            }

            //Try to login to local databases based on user name
            DirectoryInfo directoryInfo = new DirectoryInfo(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database"));
            FileInfo[] dbFiles = directoryInfo.GetFiles(_userName + "*.db");
            // With no local file for the user, the older installation folders are searched for
            // one. File.Copy without overwrite throws if the destination already exists, and the
            // search for a matching MAC code runs again on the copied file.
            if (dbFiles.Length == 0)
            {
                //No files - restore from backup
                string newDatabasePath = GetDatabasePathToRestoreFromOldInstallerDatabaseFolder(directoryInfo.Name, _userName, null);
                if (newDatabasePath != null)
                {
                    string destination = System.IO.Path.Combine(directoryInfo.Name, System.IO.Path.GetFileName(newDatabasePath));
                    System.IO.File.Copy(newDatabasePath, destination);

                    string macAddressCode = FindMACAddressCodeInDatabaseFilesMatchingUsernameMACAddressCodes(_userName, _MACAddressCodes.ToList());
                    if (macAddressCode != null)
                    {
                        _selectedMACAddressCode = macAddressCode;
                    }
                }
                dbFiles = directoryInfo.GetFiles(_userName + "*.db");
            }

            string databaseName = null;
            DataManager dataManager = null;
            // dataManager keeps pointing at the last file tried, which is the verified one when
            // the loop exits through break.
            foreach (FileInfo dbFile in dbFiles)
            {
                dataManager = new DataManager(directoryInfo.FullName, dbFile.Name);
                if (await UpdateDatabaseToLatestVersionAsync(dataManager))
                {
                    if (VerifyUsernamePasswordMACAddressCodeDatabaseExists(dataManager, _userName, _passwordBoxView.Password, _selectedMACAddressCode))
                    {
                        string directoryName = directoryInfo.FullName;
                        databaseName = dbFile.Name;

                        dataManager.ClearSqliteConnectionPool();

                        break;
                    }
                }
            }
            // No file verified, so the user is sent toward offline registration.
            if (string.IsNullOrWhiteSpace(databaseName))
            {
                ScoringEngineGlobal.ShowErrorMessage("Offline Login", "Unable to login to any local databases while offline.  Try again or, if this is your first time logging onto this workstation with this username, click Offline Registration.");
                return;
            }

            dataManager.ClearSqliteConnectionPool();

            await LaunchAsync(dataManager, null, null);
        }

        /// <summary>
        /// Online login. It first reconciles the MAC code with the local files so the request
        /// carries a code the existing database knows. It then authenticates with the cloud and
        /// opens or creates "username-workstationID.db" from the returned workstation ID. Account
        /// details, add-on flags and global tables are refreshed, and the launch receives the cloud
        /// logo URL and timestamp.
        /// </summary>
        private async Task OnlineLoginAsync()
        {
            //Try local databases if authentication fails
            if (!VerifyUsernamePasswordMACAddressCodeDatabaseExists(_userName, _passwordBoxView.Password, _selectedMACAddressCode))
            {
                //Incase they checked against a different MAC Address hash
                string macAddressCode = FindMACAddressCodeInDatabaseFilesMatchingUsernameMACAddressCodes(_userName, _MACAddressCodes.ToList());
                if (macAddressCode != null)
                {
                    _selectedMACAddressCode = macAddressCode;
                }
                else
                {
                    macAddressCode = FindMACAddressCodeInDatabaseThatMatchesUsername(_userName);
                    if (macAddressCode != null)
                    {
                        _selectedMACAddressCode = macAddressCode;
                    }
                }
            }

            //Authenticate user (have to be online to continue past this point)
            try
            {
                AccountAuthenticateRequest accountAuthenticateRequest = new MethodTypes.AccountAuthenticate.AccountAuthenticateRequest();
                accountAuthenticateRequest.username = _userName;
                accountAuthenticateRequest.password = _passwordBoxView.Password;
                accountAuthenticateRequest.mac_address_code = _selectedMACAddressCode; //refers to MAC address but that doesn't exist in certain virtual networks
                accountAuthenticateRequest.workstation_name = System.Environment.MachineName;
                accountAuthenticateRequest.os_type = "Windows";
                accountAuthenticateRequest.os_major_version = System.Environment.OSVersion.Version.Major;
                accountAuthenticateRequest.os_minor_version = System.Environment.OSVersion.Version.Minor;  //os_build isn't in .NET

                //Not available any more - not part of software - this is only available to the cloud, and the software will discover the software edition from the registration key
                accountAuthenticateRequest.software_edition_id = 0;

                accountAuthenticateRequest.software_version = ScoringEngineGlobal.VersionNumberWithRevision;
                // Only whole hours are sent: TimeSpan.Hours drops the minutes, so +05:30 is sent
                // as 5 and −03:30 as −3.
                accountAuthenticateRequest.utc_offset = TimeZoneHelper.GetLocalTimeZoneInfoCompatibleWithIana().GetUtcOffset(DateTime.UtcNow).Hours;
                accountAuthenticateRequest.product = "TorteRex SE";
                // Formatted as width by height of the primary screen, e.g. "1920x1080".
                accountAuthenticateRequest.screen_resolution = $"{System.Windows.SystemParameters.PrimaryScreenWidth}x{System.Windows.SystemParameters.PrimaryScreenHeight}";

                CloudResponse<AccountAuthenticateResponse> accountAuthenticateResponse = ScoringEngineGlobal.CloudWorker.SendAccountAuthenticateRequest(accountAuthenticateRequest);
                // No response at all switches the window to offline mode, so the user can retry
                // with an offline login.
                if (accountAuthenticateResponse == null)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Login Error", "No valid login response was returned from TorteRex.  Switching to offline login mode.");
                    SwitchToOfflineMode();
                    return;
                }
                else if (accountAuthenticateResponse?.state != 1)
                {
                    if (accountAuthenticateResponse?.error != null)
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Login Error", accountAuthenticateResponse.error.message);
                        return;
                    }
                    else
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Login Error", "Login failed.  Verify your login is correct and try again.");
                        return;
                    }
                }
                //Process Account Authenticate
                try
                {
                    // The key is normalised before being parsed here and stored in the database
                    // later. The result of LoadKey is not checked on this path.
                    accountAuthenticateResponse.data.registration_key = global::TorteRex.ScoringEngine.ViewModel.RegistrationKey.CleanupKey(accountAuthenticateResponse.data.registration_key);

                    RegistrationKey registrationKey = new RegistrationKey();
                    registrationKey.LoadKey(accountAuthenticateResponse.data.registration_key);

                    string databaseFileName = string.Format("{0}-{1}.db", _userName, accountAuthenticateResponse.data.workstation_id);
                    string directoryName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database");
                    string databaseFullPath = string.Format(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "{0}"), databaseFileName);

                    DataManager dataManager;

                    // An existing file is upgraded before the edition check so that the check
                    // reads a current schema. The account is then refreshed from the cloud,
                    // including the full password hash.
                    if (CheckIfDatabaseExistsInDatabaseFolder(directoryName, databaseFileName, registrationKey.SoftwareEdition))
                    {
                        dataManager = new DataManager(directoryName, databaseFileName);

                        if (!await UpdateDatabaseToLatestVersionAsync(dataManager))
                        {
                            return;
                        }

                        if (!CheckIfSoftwareEditionMatchesDatabase(dataManager, registrationKey.SoftwareEdition))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Software Edition Mismatch", "This database is not compatible with the software edition for this account.  A new database will need to be created to continue.  Contact support for assistance.");
                            return;
                        }
                        if (!UpdateOnlineAccountInformation(dataManager, accountAuthenticateResponse.data.id, accountAuthenticateResponse.data.workstation_id, accountAuthenticateResponse.data.name, accountAuthenticateResponse.data.address, accountAuthenticateResponse.data.city, accountAuthenticateResponse.data.state_id, accountAuthenticateResponse.data.zip_code, accountAuthenticateResponse.data.country_id, accountAuthenticateResponse.data.contact_email, accountAuthenticateResponse.data.track_portal_web_address, accountAuthenticateResponse.data.registration_key, accountAuthenticateResponse.data.logo_url, accountAuthenticateResponse.data.logo_last_updated, _passwordBoxView.Password))
                        {
                            return;
                        }
                    }
                    else
                    {
                        // A new file is created with the key's edition and the plan's driver
                        // display default, then seeded with the account and workstation. An older
                        // installation folder may then restore into it without any prompt.
                        if (!DatabaseHelper.EnsureCreated(directoryName, databaseFileName, registrationKey.SoftwareEdition, _isLoginAsChildWorkstation, registrationKey.PlanType.GetDefaultDriverDisplayType()))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Database Creation", "Unable to create a new database for TorteRex.  Please contact TorteRex support.");
                            return;
                        }
                        dataManager = new DataManager(directoryName, databaseFileName);
                        if (!CreateOnlineAccountInformation(dataManager, accountAuthenticateResponse.data.id, accountAuthenticateResponse.data.workstation_id, accountAuthenticateResponse.data.name, accountAuthenticateResponse.data.address, accountAuthenticateResponse.data.city, accountAuthenticateResponse.data.state_id, accountAuthenticateResponse.data.zip_code, accountAuthenticateResponse.data.country_id, accountAuthenticateResponse.data.contact_email, accountAuthenticateResponse.data.track_portal_web_address, accountAuthenticateResponse.data.registration_key, accountAuthenticateResponse.data.logo_url, accountAuthenticateResponse.data.logo_last_updated, _passwordBoxView.Password, registrationKey.PlanType))
                        {
                            return;
                        }

                        dataManager.ClearSqliteConnectionPool();

                        string oldInstallierDatabasePath = GetDatabasePathToRestoreFromOldInstallerDatabaseFolder(databaseFileName, _userName, registrationKey.SoftwareEdition);

                        if (oldInstallierDatabasePath != null)
                        {
                            await RestoreDatabaseBackupAsync(directoryName, databaseFileName, oldInstallierDatabasePath, false, false);
                        }

                        dataManager = new DataManager(directoryName, databaseFileName);
                    }

                    // Each cloud flag maps 1 to true and anything else to false. A forced event
                    // broadcast from support.config overrides the cloud value.
                    ScoringEngineGlobal.IsBetaTester = accountAuthenticateResponse.data.is_beta_tester == 1 ? true : false;
                    ScoringEngineGlobal.IsRentalsActive = accountAuthenticateResponse.data.is_rentals_active == 1 ? true : false;
                    ScoringEngineGlobal.IsEventBroadcastActive = accountAuthenticateResponse.data.is_event_broadcast_active == 1 ? true : false;
                    if (IsForcedEventBroadcast)
                    {
                        ScoringEngineGlobal.IsEventBroadcastActive = true;
                    }
                    ScoringEngineGlobal.IsRIDEAddOnAvailable = accountAuthenticateResponse.data.addon_ride == 1 ? true : false;
                    ScoringEngineGlobal.IsRMonitorAddOnAvailable = accountAuthenticateResponse.data.addon_rmonitor == 1 ? true : false;
                    ScoringEngineGlobal.IsMultiLoopTimingAddOnAvailable = accountAuthenticateResponse.data.addon_multilooptiming == 1 ? true : false;
                    ScoringEngineGlobal.IsGPSAddOnAvailable = accountAuthenticateResponse.data.addon_gps == 1 ? true : false;
                    ScoringEngineGlobal.IsSMSAddOnAvailable = accountAuthenticateResponse.data.addon_sms == 1 ? true : false;
                    ScoringEngineGlobal.IsLorreFenAddOnAvailable = accountAuthenticateResponse.data.addon_lorrefen == 1 ? true : false;
                    ScoringEngineGlobal.IsAlvedorJSONAddOnAvailable = accountAuthenticateResponse.data.addon_feldjson == 1 ? true : false;
                    ScoringEngineGlobal.IsRaceLightAddOnAvailable = accountAuthenticateResponse.data.addon_racelight == 1 ? true : false;
                    ScoringEngineGlobal.IsWebAddOnAvailable = accountAuthenticateResponse.data.addon_web == 1 ? true : false;
                    ScoringEngineGlobal.IsRaceBoardWebAddOnAvailable = accountAuthenticateResponse.data.addon_raceboardweb == 1 ? true : false;

                    // A failed global-table update stops the launch, after UpdateGlobalTables has
                    // logged the error and shown its message.
                    if (!UpdateGlobalTables(dataManager, accountAuthenticateResponse.data.global_table_version))
                    {
                        return;
                    }

                    // Any non-zero value counts as a scheduled renewal and suppresses the
                    // expiry-soon warning.
                    _isRenewalScheduled = accountAuthenticateResponse.data.renewal_scheduled == 0 ? false : true;

                    dataManager.ClearSqliteConnectionPool();

                    // The logo URL and timestamp let LaunchAsync download the logo when the local
                    // copy is missing or older.
                    await LaunchAsync(dataManager, accountAuthenticateResponse.data.logo_url, accountAuthenticateResponse.data.logo_last_updated);
                }
                catch (Exception ex)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Authenticate Error", "An error occurred while updating your Account information.  Please contact TorteRex support.  " + Environment.NewLine + ex.ToString());
                    return;
                }
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("OnlineLogin Error", "An issue occurred attempting to connect to TorteRex to authenticate your login.  Please try again." + Environment.NewLine + ex.ToString());
                return;
            }
        }

        /// <summary>
        /// Looks up the drive holding the current directory. It returns true when that drive is not
        /// in the drive list or has fewer than 1,000,000,000 bytes free (950,000,000 free gives
        /// true). Any exception returns false, so a failed check never produces the warning.
        /// </summary>
        private bool DetectHardDriveFull()
        {
            try
            {
                string root = System.IO.Path.GetPathRoot(Environment.CurrentDirectory);
                DriveInfo drive = DriveInfo.GetDrives()
                    .Where(x => x.Name == root)
                    .FirstOrDefault();

                if (drive == null)
                {
                    return true;
                }
                if (drive.AvailableFreeSpace < 1000000000)
                    return true;

                return false;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Confirms the forced IDs against the database. More than one account, a different account
        /// ID, or no workstation with the given ID shows a specific error. An empty account table
        /// throws on accounts[0] and is reported through the catch.
        /// </summary>
        private bool VerifyForcedLoginAccountIDWorkstationID(DataManager dataManager, long accountID, long workstationID)
        {
            try
            {
                //Account
                List<Account> accounts = dataManager.GetAccounts();
                if (accounts.Count > 1)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Multiple Accounts", "A serious error has occured in database " + dataManager.DatabaseFileName + ".  Multiple accounts were found in the Accounts table.  Please contact TorteRex support.");
                    return false;
                }
                else
                {
                    if (accounts[0].ID != accountID)
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Account ID Error", "The account ID does not match the supplied ID");
                        return false;
                    }
                }

                //Workstation
                Workstation workstation = dataManager.GetWorkstation(workstationID);
                if (workstation == null)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Workstation ID Error", "The workstation ID does not match the supplied ID");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("VerifyForcedLoginAccountIDWorkstationID Error", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Silent check that a database matches the login: exactly one parseable account key whose
        /// account ID matches, a case-insensitive username match, the password hash slice, the full
        /// stored hash when one exists, the MAC code, a workstation for that code, and the file
        /// name "username-ID.db". The username and MAC comparisons read the fields _userName and
        /// _selectedMACAddressCode, while the workstation lookup and the file-name check use the
        /// parameters. Any exception returns false.
        /// </summary>
        private bool VerifyUsernamePasswordMACAddressCodeDatabaseExists(DataManager dataManager, string username, string password, string MACAddressCode)
        {
            try
            {
                //Account
                List<Account> accounts = dataManager.GetAccounts();
                if (accounts.Count > 1)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Multiple Accounts", "A serious error has occured in database " + dataManager.DatabaseFileName + ".  Multiple accounts were found in the Accounts table.  Please contact TorteRex support.");
                    return false;
                }

                string cleanedRegistrationKey = accounts[0].RegistrationKey;

                RegistrationKey registrationKey = new RegistrationKey();
                if (!registrationKey.LoadKey(cleanedRegistrationKey))
                {
                    return false;
                }

                if (accounts[0].ID != registrationKey.AccountID)
                {
                    return false;
                }
                if (registrationKey.UserName.ToLower() != _userName.ToLower())
                {
                    return false;
                }
                string sha1Password = EncryptionHelper.SHA1EncryptString(password);
                // Characters 17–21 of the SHA-1 string must match the slice in the key. A database
                // created online also stores the full hash, which must then match exactly.
                if (registrationKey.PasswordSHA1 != sha1Password.Substring(17, 5))
                {
                    return false;
                }
                if (accounts[0].FullPasswordHash != null && accounts[0].FullPasswordHash != sha1Password)
                {
                    return false;
                }
                if (registrationKey.MACAddressCode != _selectedMACAddressCode)
                {
                    return false;
                }

                Workstation workstation = dataManager.GetWorkstation(MACAddressCode);
                if (workstation == null)
                {
                    return false;
                }
                // The file name must equal "username-ID.db" ignoring case; workstation 7 for user
                // "Bob" must be in "bob-7.db".
                if (dataManager.DatabaseFileName.ToLower() != string.Format("{0}-{1}.db", username, workstation.ID).ToLower())
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the check above over every "username*.db" file, creating the Database folder first
        /// if it is missing, and stops at the first file that passes. Each file's pool is cleared
        /// after its check.
        /// </summary>
        private bool VerifyUsernamePasswordMACAddressCodeDatabaseExists(string username, string password, string MACAddressCode)
        {
            string directoryName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database");
            DirectoryInfo directoryInfo = new DirectoryInfo(directoryName);
            if (!Directory.Exists(directoryName))
            {
                directoryInfo = Directory.CreateDirectory(directoryName);
            }

            FileInfo[] dbFiles = directoryInfo.GetFiles(username + "*.db");
            bool exists = false;
            foreach (FileInfo dbFile in dbFiles)
            {
                DataManager dataManager = new DataManager(directoryInfo.FullName, dbFile.Name);

                exists = VerifyUsernamePasswordMACAddressCodeDatabaseExists(dataManager, username, password, MACAddressCode);

                dataManager.ClearSqliteConnectionPool();

                if (exists)
                {
                    break;
                }
            }

            return exists;
        }

        /// <summary>
        /// Tries the given codes in list order and, for each one, every user file, returning the
        /// first code that has a workstation record. It also writes the found code into
        /// _selectedMACAddressCode before returning, and returns null when no pair matches.
        /// </summary>
        private string FindMACAddressCodeInDatabaseFilesMatchingUsernameMACAddressCodes(string username, List<string> MACAddressCodes)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database"));

            FileInfo[] dbFiles = directoryInfo.GetFiles(username + "*.db");

            bool exists = false;
            foreach (string MACAddressCode in MACAddressCodes)
            {
                foreach (FileInfo dbFile in dbFiles)
                {
                    DataManager dataManager = new DataManager(directoryInfo.FullName, dbFile.Name);

                    if (dataManager.GetWorkstation(MACAddressCode) != null)
                    {
                        exists = true;
                        _selectedMACAddressCode = MACAddressCode;
                    }

                    dataManager.ClearSqliteConnectionPool();

                    if (exists)
                    {
                        return MACAddressCode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Used when user changes computer, but MAC address doesn't change (virtual environments most likely with no MAC Address being reported)
        /// </summary>
        private string FindMACAddressCodeInDatabaseThatMatchesUsername(string username)
        {
            // Looks up a workstation by the currently selected code in each user file and returns
            // the code stored on the first workstation found. It returns null when no file has
            // one.
            DirectoryInfo directoryInfo = new DirectoryInfo(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database"));

            FileInfo[] dbFiles = directoryInfo.GetFiles(username + "*.db");

            bool exists = false;

            foreach (FileInfo dbFile in dbFiles)
            {
                DataManager dataManager = new DataManager(directoryInfo.FullName, dbFile.Name);

                Workstation workstationDatabaseFile = dataManager.GetWorkstation(_selectedMACAddressCode);
                if (workstationDatabaseFile != null)
                {
                    exists = true;
                }

                dataManager.ClearSqliteConnectionPool();

                if (exists)
                {
                    return workstationDatabaseFile.MACAddressCode;
                }
            }

            return null;
        }

        /// <summary>
        /// Seeds a new database from the cloud response. Unlike the offline version, the account
        /// stores the full SHA-1 hash of the password, so later offline checks compare the whole
        /// hash. The workstation name is again the machine name cut to 30 characters.
        /// </summary>
        private bool CreateOnlineAccountInformation(DataManager dataManager, long accountID, long workstationID, string name, string address, string city, long? stateID, string zipCode, long countryID, string contactEmail, string trackPortalWebAddress, string registrationKey, string logoURL, DateTime? logoLastUpdated, string password, PlanType planType)
        {
            try
            {
                //Account
                string sha1Password = EncryptionHelper.SHA1EncryptString(password);
                dataManager.CreateAccount(accountID, name, address, city, stateID, zipCode, countryID, contactEmail, trackPortalWebAddress, registrationKey, sha1Password, logoLastUpdated);

                //Workstation
                string workstationName = System.Environment.MachineName.Substring(0, Math.Min(System.Environment.MachineName.Length, 30));
                dataManager.CreateWorkstation(workstationID, workstationName, _selectedMACAddressCode);

                //Settings
                DatabaseHelper.EnsureSettingsCreated(dataManager, planType.SoftwareEditionFromPlanType(), _isLoginAsChildWorkstation, planType.GetDefaultDriverDisplayType());

                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("CreateOnlineAccountInformation Error", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Refreshes an existing database's account from the cloud. Both the account and the
        /// workstation IDs must already exist in the file. A state ID of 0 is stored as null, and
        /// the full password hash is recomputed from the password just accepted by the cloud. The
        /// logo parameters are not written here.
        /// </summary>
        private bool UpdateOnlineAccountInformation(DataManager dataManager, long accountID, long workstationID, string name, string address, string city, long? stateID, string zipCode, long countryID, string contactEmail, string trackPortalWebAddress, string registrationKey, string logoURL, DateTime? logoLastUpdated, string password)
        {
            try
            {
                //Account
                Account account = dataManager.GetAccount(accountID);
                if (account == null) 
                {
                    ScoringEngineGlobal.ShowErrorMessage("Account ID Not Found", "An error occurred when attempting to access your account in this database.  Unable to use this database file.  Please contact TorteRex support.");
                    return false;
                }
                if(dataManager.GetWorkstation(workstationID) == null)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Workstation ID Not Found", "An error occurred when attempting to access your workstation in this database.  Unable to use this database file.  Please contact TorteRex support.");
                    return false;
                }
                
                //Make sure state 0 is null
                if (stateID == 0)
                {
                    stateID = null;
                }
                account.Name = name;
                account.Address = address;
                account.City = city;
                account.StateID = stateID;
                account.ZipCode = zipCode;
                account.CountryID = countryID;
                account.ContactEmail = contactEmail;
                account.RegistrationKey = registrationKey;
                account.TrackPortalWebAddress = trackPortalWebAddress;
                account.FullPasswordHash = EncryptionHelper.SHA1EncryptString(password);

                dataManager.UpdateAccount(account);
                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("UpdateOnlineAccountInformation Error", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Fetches logo bytes through the cloud worker and re-encodes them as PNG. A blank URL, no
        /// bytes, or bytes that System.Drawing cannot decode all give null.
        /// </summary>
        private byte[] GetLogo(string url)
        {
            if(string.IsNullOrWhiteSpace(url))
            {
                return null;
            }

            try
            {
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    httpClient.DefaultRequestHeaders.ExpectContinue = false;
                    byte[] bytes = ScoringEngineGlobal.CloudWorker.ForceLogoRetrieval(url);
                    if (bytes == null)
                    {
                        return null;
                    }

                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        using (System.Drawing.Image image = System.Drawing.Image.FromStream(ms))
                        {
                            using (MemoryStream ms2 = new MemoryStream())
                            {
                                image.Save(ms2, ImageFormat.Png);
                                return ms2.ToArray();
                            }
                        }
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Updates the global tables only when the local GlobalTable version is lower than the
        /// cloud's, e.g. local 12 and cloud 14. A failure is logged and shown, and the false result
        /// stops the online login.
        /// </summary>
        private bool UpdateGlobalTables(DataManager dataManager, long globalTableVersion)
        {
            try
            {
                if (dataManager.GetSystemVersion().GlobalTable < globalTableVersion)
                {
                    CloudHelper.UpdateGlobalTables(globalTableVersion, dataManager);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("TorteRex Global Table Update Error", ex.ToString(), dataManager.DatabaseFileName, AccountID, WorkstationID, "ErrorLog.txt");

                ScoringEngineGlobal.ShowErrorMessage("TorteRex Global Table Update Error", "An error occured while updating global TorteRex information.  You can continue but you may not have updated Countries, Frequencies, and Global Race Classes/Categories.  Please contact TorteRex support at (555) 555-0100 to receive support.");
                return false;
            }
        }

        /// <summary>
        /// Makes a database usable by this build. A newer schema is refused. An older one is backed
        /// up to Backups, optionally vacuumed, and stepped up one RunNextUpdate at a time on a
        /// background task while the overlay shows progress. Post-upgrade fixes then run even when
        /// no upgrade was needed. The finally block restores the window layout on every exit,
        /// including early returns and calls where nothing was upgraded.
        /// </summary>
        private async Task<bool> UpdateDatabaseToLatestVersionAsync(DataManager dataManager, bool isBackupDatabaseBeingUpdated = false)
        {
            bool updateSuccessful = false;
            bool isDatabaseUpdated = false;
            try
            {
                // The wrapper turns any exception into false, so a version that cannot be read is
                // treated as not newer and falls through to the out-of-date check.
                if (IsDatabaseVersionNewerThanSoftware(dataManager))
                {
                    dataManager.ClearSqliteConnectionPool();

                    ScoringEngineGlobal.ShowErrorMessage("Database Upgrade", string.Format("The database {0} is newer than the software.  TorteRex can not continue logging you in.  Please download a newer version of TorteRex and install it to continue.", dataManager.DatabaseFileName));
                    return false;
                }
                else
                {
                    if (IsDatabaseVersionOutOfDate(dataManager))
                    {
                        ScoringEngineGlobal.ShowInformationMessage("Database Upgrade", string.Format("The database {0} is out of date and will be upgraded.  Click OK to proceed.", isBackupDatabaseBeingUpdated ? "you are restoring" : dataManager.DatabaseFileName));

                        // The free-space check runs before the layout switches, so refusing here
                        // leaves the normal window in place.
                        if (!DatabaseHelper.CheckHardDriveSpaceBeforeUpgrade(dataManager.DirectoryName, dataManager.DatabaseFileName))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Database Upgrade", "Your hard disk drive does not have enough space to do the database upgrade.  TorteRex can not continue logging you in.  Please clean up your hard drive and make space, and then try again.");
                            return false;
                        }

                        IsCloseButtonVisible = false;
                        IsPleaseWaitVisible = true;
                        PleaseWaitMessage = "Database Upgrading";
                        IsLoginFormVisible = false;
                        IsOfflineRegistrationKeyAreaVisible = false;
                        IsOfflineWorkstationKeyAreaVisible = false;
                        IsAdvancedOptionsVisible = false;
                        IsButtonRowVisible = false;
                        // The work runs on a thread-pool thread so the overlay can repaint.
                        // updateSuccessful is set only inside it, so a failed backup skips the
                        // loop and leaves it false, which is then reported as an upgrade error.
                        await Task.Run(() =>
                        {
                            if (DatabaseHelper.CreateBackup(dataManager.DirectoryName, dataManager.DatabaseFileName, System.IO.Path.Combine(dataManager.DirectoryName, "Backups"), true))
                            {
                                if (_deletePassingHistoryOlderThanThirtyDaysBeforeUpgrading || _compressDatabaseBeforeUpgrading)
                                {
                                    PerformDatabaseMaintenance(dataManager, _deletePassingHistoryOlderThanThirtyDaysBeforeUpgrading, _compressDatabaseBeforeUpgrading);
                                }
                                
                                Model.Enums.SoftwareEdition softwareEdition = GetPlanTypeFromDatabase(dataManager).SoftwareEditionFromPlanType();
                                SystemVersion systemVersion = dataManager.GetSystemVersion();
                                long databaseVersionSoFar = systemVersion.Database;
                                long maxDatabaseVersion = 327;
                                // startingDatabaseVersion is the number of versions still to go.
                                // With the database at 320 and the target 327 it is 7, so step 1
                                // shows ceil(100/7) = 15% and step 7 shows 100%.
                                long startingDatabaseVersion = maxDatabaseVersion - systemVersion.Database;
                                long upgradeVersionStep = 1;
                                while (databaseVersionSoFar < maxDatabaseVersion)
                                {
                                    int percentComplete = (int)Math.Ceiling(upgradeVersionStep / (decimal)startingDatabaseVersion * 100);
                                    // Dispatcher.Invoke runs the message update on the UI thread
                                    // and waits for it, because this code runs on the background
                                    // task.
                                    ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                                    {
                                        PleaseWaitMessage = string.Format("Database Upgrade {0}% Complete", percentComplete);
                                    });
                                    updateSuccessful = DatabaseHelper.RunNextUpdate(dataManager, softwareEdition);
                                    if (!updateSuccessful)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        upgradeVersionStep++;
                                        // The version is re-read after each step instead of being
                                        // incremented, so the loop ends by the database's own
                                        // reported version.
                                        systemVersion = dataManager.GetSystemVersion();
                                        databaseVersionSoFar = systemVersion.Database;
                                    }
                                }
                            }
                        });
                        if (!updateSuccessful)
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Database Upgrade", string.Format("An error occured upgrading database {0}.  TorteRex can not continue logging you in.  Please contact support.", dataManager.DatabaseFileName));
                            return false;
                        }
                        isDatabaseUpdated = true;
                    }
                }
                // Runs after every successful check, upgraded or not, because it also makes sure
                // all settings rows exist.
                if (!PerformPostUpgradeTriggers(dataManager))
                {
                    ScoringEngineGlobal.ShowErrorMessage("Post Upgrade Error", string.Format("An error occured on database {0} while performing post-update errors.", dataManager.DatabaseFileName));
                    return false;
                }
                if (isDatabaseUpdated)
                {
                    ScoringEngineGlobal.ShowInformationMessage("Database Upgrade", string.Format("Upgrades on the database {0} have been completed.", isBackupDatabaseBeingUpdated ? "you are restoring" : dataManager.DatabaseFileName));
                }
                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("UpdateDatabaseToLatestVersion Error", ex.ToString());
                return false;
            }
            finally
            {
                IsCloseButtonVisible = true;
                IsPleaseWaitVisible = false;
                PleaseWaitMessage = string.Empty;
                IsLoginFormVisible = true;
                IsButtonRowVisible = true;
            }
        }

        /// <summary>
        /// Requires exactly one account, parses its stored key and compares the edition. It does
        /// not catch, so database errors reach the caller.
        /// </summary>
        private bool CheckIfSoftwareEditionMatchesDatabase(DataManager dataManager, Model.Enums.SoftwareEdition softwareEdition)
        {
            List<Account> accounts = dataManager.GetAccounts();
            if (accounts.Count != 1)
            {
                return false;
            }
            Account account = accounts[0];

            RegistrationKey registrationKey = new RegistrationKey();
            registrationKey.LoadKey(account.RegistrationKey);

            if (registrationKey.SoftwareEdition == softwareEdition)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the key straight from the first Account row with raw SQL. An empty table makes
        /// Rows[0] throw.
        /// </summary>
        private PlanType GetPlanTypeFromDatabase(DataManager dataManager)
        {
            string sqlCommand = @"SELECT RegistrationKey FROM [Account] LIMIT 1;";
            string registrationKeyString = Convert.ToString(dataManager.ExecuteSQLCommandPlusReturnResults(sqlCommand).Rows[0]["RegistrationKey"]);

            RegistrationKey registrationKey = new RegistrationKey();
            registrationKey.LoadKey(registrationKeyString);

            return registrationKey.PlanType;
        }

        /// <summary>
        /// Any exception counts as not newer.
        /// </summary>
        private bool IsDatabaseVersionNewerThanSoftware(DataManager dataManager)
        {
            try
            {
                if (dataManager.IsDatabaseVersionNewerThanSoftware())
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Any exception counts as up to date, so an unreadable version skips the upgrade.
        /// </summary>
        private bool IsDatabaseVersionOutOfDate(DataManager dataManager)
        {
            try
            {
                if (dataManager.IsDatabaseVersionOutOfDate())
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Applies the follow-up work flagged on DatabaseHelper: numbering and unit fixes, and
        /// cloud re-queues of decoders, races, qualifying lists and results, or all items. It then
        /// ensures every settings row exists and the sound settings path exists. Any exception
        /// returns false.
        /// </summary>
        private bool PerformPostUpgradeTriggers(DataManager dataManager)
        {
            try
            {
                //Fix FPV Frequency Order Numbering
                if (DatabaseHelper.IsFixFPVFrequencyOrderNumberingTriggered)
                {
                    DatabaseHelper.FixFPVFrequencyOrderNumbering(dataManager);
                }
                //Cloud Resync (All)
                if (DatabaseHelper.IsResyncCloudTriggered)
                {
                    CloudHelper.ResyncAllItems(dataManager);
                }
                //Cloud Resync (Track Decoders)
                if (DatabaseHelper.IsResyncCloudTrackDecodersTriggered)
                {
                    CloudHelper.QueueAllTrackDecoders(dataManager);
                }
                //Cloud Resync (Races)
                if (DatabaseHelper.IsResyncCloudRacesTriggered)
                {
                    CloudHelper.QueueAllRaces(dataManager);
                }
                //Cloud Resync (Top Qualifying List)
                if (DatabaseHelper.IsResyncCloudTopQualifyingListsTriggered)
                {
                    CloudHelper.QueueAllTopQualifyingList(dataManager);
                }
                //Cloud Resync (Race Result)
                if (DatabaseHelper.IsResyncCloudRaceResultsTriggered)
                {
                    CloudHelper.QueueAllRaceResults(dataManager);
                }
                //Convert Measurement Units to Meters (RC and Drone)
                if (DatabaseHelper.IsMeasurementUnitsToMetersTriggered)
                {
                    DatabaseHelper.FixMeasurementUnitsToMeters(dataManager);
                }

                //Ensure that each setting exists after upgrade (in the case where a later database version adds a new record)
                PlanType planType = GetPlanTypeFromDatabase(dataManager);
                SoftwareEdition softwareEdition = planType.SoftwareEditionFromPlanType();
                DatabaseHelper.EnsureSettingsCreated(dataManager, softwareEdition, _isLoginAsChildWorkstation, planType.GetDefaultDriverDisplayType());
                DatabaseHelper.EnsureSoundSettingsProgramFilesPathExists(dataManager);


                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// logoURL is included so you can force fetch a logo
        /// logolastpdated is included so you can refetch a logo if it exists, but it was updated by the cloud again
        /// </summary>
        /// <param name="logoURL"></param>
        private async Task LaunchAsync(DataManager dataManager, string logoURL, DateTime? logoLastUpdated)
        {
            // Final launch sequence. It saves the login settings first, so they are kept even if a
            // later step stops the launch. Next come the optional backup restores, the account and
            // workstation lookup (by forced IDs in support mode, otherwise by login), subscription
            // validation, child login or child-flag handling, and the logo refresh. It then
            // records the launch values, unhooks the parent events, raises LaunchRequest and
            // always closes the window afterwards.
            if (string.IsNullOrWhiteSpace(dataManager.DatabaseFileName))
            {
                ScoringEngineGlobal.ShowErrorMessage("Launch Error", "An issue occurred retrieving your database name.  Unable to launch TorteRex.");
                return;
            }
            
            //Save Login Settings
            SaveSettings(_rememberUserNamePassword);

            //Restore Database Backup
            if (IsLoginRestoreDatabaseBackup)
            {
                dataManager.ClearSqliteConnectionPool();

               // Interactive restore of the user's chosen backup over this database; a refusal or
               // a failure stops the launch.
               if(!await RestoreDatabaseBackupAsync(dataManager.DirectoryName, dataManager.DatabaseFileName, _databaseBackupFilePath, false))
               {
                    return;
               }
            }
            //Restore Parent Database Backup
            if (IsLoginAsChildWorkstation && IsLoginAsChildRestoreDatabaseBackup)
            {
                dataManager.ClearSqliteConnectionPool();

                // Parent restore. isParentBackup makes the restore also ask the parent for its
                // workstation ID and require that ID in the backup.
                if (!await RestoreDatabaseBackupAsync(dataManager.DirectoryName, dataManager.DatabaseFileName, _parentDatabaseBackupFilePath, true))
                {
                    return;
                }
            }

            // Placeholders only; both are replaced by the out arguments below.
            Account account = new Account();
            Workstation workstation = new Workstation();
            if (IsSupportMode)
            {

                if (!ExtractDatabaseAccountWorkstationByIDs(dataManager, _forcedLoginAccountID, _forcedLoginWorkstationID, out account, out workstation))
                {
                    ScoringEngineGlobal.ShowErrorMessage("Launch Error", "Unable to login.  Check your forced login settings and try again.");
                    dataManager.ClearSqliteConnectionPool();
                    return;
                }
            }
            else
            {
                if (!ExtractDatabaseAccountWorkstationByLogin(dataManager, _userName, _passwordBoxView.Password, out account, out workstation))
                {
                    ScoringEngineGlobal.ShowErrorMessage("Launch Error", "Unable to login.  Check your username and password and try again.");
                    dataManager.ClearSqliteConnectionPool();
                    return;
                }
            }

            if(!ValidateSubscriptionSetPlanTypeExpirationDate(dataManager, account.ID))
            {
                return;
            }

            //Mark database as child database
            if (IsLoginAsChildWorkstation)
            {
                // A child login must be accepted by the parent before the database is marked as a
                // child. A normal login instead asks before using a database last marked as a
                // child.
                if(!LoginAsChild())
                {
                    dataManager.ClearSqliteConnectionPool();
                    return;
                }
                if(!MarkDatabaseAsChildDatabase(dataManager))
                {
                    dataManager.ClearSqliteConnectionPool();
                    return;
                }
            }
            else
            {
                if(!CheckForMarkedAsChildDatabase(dataManager))
                {
                    dataManager.ClearSqliteConnectionPool();
                    return;
                }
            }

            //Logo
            if (System.OperatingSystem.IsWindows() && !IsLoginAsChildWorkstation && logoLastUpdated != null && (account.LogoLastUpdated == null || account.LogoLastUpdated < logoLastUpdated))
            {
                //No local logo, or cloud logo is newer
                account.Logo = GetLogo(logoURL);
                // A failed download leaves Logo null and LogoLastUpdated unchanged. The account
                // row is still written, so the next login with a newer cloud timestamp tries the
                // download again.
                if (account.Logo != null)
                {
                    account.LogoLastUpdated = logoLastUpdated;
                }
                dataManager.UpdateAccount(account);
            }

            // The launch values are stored before LaunchRequest so its handlers can read
            // AccountID, WorkstationID and DatabaseFileName.
            SetLaunchParameters(account.ID, workstation.ID, dataManager.DatabaseFileName);
            if (ScoringEngineGlobal.ClientWorker is not null)
            {
                // These are the same four handlers the constructor attached. Removing them stops
                // parent replies from reaching this view model after launch.
                ScoringEngineGlobal.ClientWorker.PingResponse -= ClientWorker_PingResponse;
                ScoringEngineGlobal.ClientWorker.WorkstationIDResponse -= ClientWorker_WorkstationIDResponse;
                ScoringEngineGlobal.ClientWorker.Connected -= ClientWorker_Connected;
                ScoringEngineGlobal.ClientWorker.LoginForChildResponse -= ClientWorker_LoginForChildResponse;
            }

            dataManager.ClearSqliteConnectionPool();

            //Launch
            OnAvailableRequest();
            try
            {
                // Handlers run the main application inside this call. An out-of-memory error or
                // any other exception shows a message and closes the application.
                OnLaunchRequest();
            }
            catch (OutOfMemoryException)
            {
                ScoringEngineGlobal.ShowErrorMessage("Out of Memory Exception", "Windows has reported it is out of memory, and TorteRex must close." + Environment.NewLine + "It is recommended to:" + Environment.NewLine + Environment.NewLine + "- Restart your computer" + Environment.NewLine + "- Uninstall any non-critical programs" + Environment.NewLine + "- Stop programs from starting that you don't need" + Environment.NewLine + "- Add RAM to your computer");
                ScoringEngineGlobal.CloseApplication();
            }
            catch (Exception ex)
            {

                Logger.LogAndSend("TorteRex Catastrophic Error", ex.ToString(), "ErrorLog.txt");
                ScoringEngineGlobal.ShowErrorMessage("General Application Error", "An unrecoverable error has occured while running TorteRex.  Please contact TorteRex support at (555) 555-0100 to receive support.");
                ScoringEngineGlobal.CloseApplication();
            }
            finally
            {
                // Runs however the launch ended, so the login window always requests its own
                // close.
                OnAvailableRequest();
                CloseApplication();
            }
        }

        /// <summary>
        /// Rewrites the remembered-settings file from scratch (FileMode.Create truncates it) in the
        /// line order LoadSettings expects. A null octet writes an empty line, which TryParse
        /// rejects on the next start, so the octet comes back null. Only SecurityException is
        /// caught here; other errors go to the caller.
        /// </summary>
        private void SaveSettings(bool rememberUserNamePassword)
        {
            try
            {
                IsolatedStorageFile userStore = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForAssembly();

                //Username
                IsolatedStorageFileStream userStoreStream = new IsolatedStorageFileStream("TorteRexRememberedLoginPassword", FileMode.Create, userStore);

                StreamWriter userStoreWriter = new StreamWriter(userStoreStream);
                if (rememberUserNamePassword)
                {
                    userStoreWriter.WriteLine(UserName);
                    // Protected with DPAPI for the current Windows user, then Base64-encoded so it
                    // fits on one text line.
                    userStoreWriter.WriteLine(Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(_passwordBoxView.Password), null, DataProtectionScope.CurrentUser)));
                }
                else
                {
                    // Two blank lines keep the later fields on the line positions LoadSettings
                    // reads.
                    userStoreWriter.WriteLine(string.Empty);
                    userStoreWriter.WriteLine(string.Empty);
                }
                userStoreWriter.WriteLine(_selectedMACAddressCode);
                userStoreWriter.WriteLine(_ipAddressOctet1.ToString());
                userStoreWriter.WriteLine(_ipAddressOctet2.ToString());
                userStoreWriter.WriteLine(_ipAddressOctet3.ToString());
                userStoreWriter.WriteLine(_ipAddressOctet4.ToString());
                userStoreWriter.WriteLine(_parentDatabaseBackupFilePath);
                userStoreWriter.WriteLine(_isLoginAsChildWorkstation.ToString());
                userStoreWriter.WriteLine(_isLoginAsChildRestoreDatabaseBackup.ToString());

                userStoreWriter.Flush();
                userStoreWriter.Close();
            }
            catch (SecurityException ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("Remember Login and Password", ex.Message);
            }
        }

        /// <summary>
        /// Replaces a current database with a backup while keeping this machine's identity. The
        /// current account and workstation are read by login, the backup is copied to restore.db,
        /// upgraded, and checked for the same account (and, for a parent backup, for the parent's
        /// workstation). After confirmation when interactive, the backup's account and workstation
        /// are replaced, the current file is backed up and deleted with its .txt companion, and
        /// restore.db is moved into its place.
        /// </summary>
        private async Task<bool> RestoreDatabaseBackupAsync(string currentDirectoryName, string currentDatabaseFileName, string backupDatabaseFilePath, bool isParentBackup, bool isInteractive = true)
        {
            Account account = new Account();
            Workstation workstation = new Workstation();
            if (!ExtractDatabaseAccountWorkstationByLogin(currentDirectoryName, currentDatabaseFileName, _userName, _passwordBoxView.Password, out account, out workstation))
            {
                ScoringEngineGlobal.ShowErrorMessage("ExtractDatabaseAccountWorkstationByLogin Error", "TorteRex was unable to retrieve the account and workstation from your existing database.  Backup can not proceed.");
                return false;
            }

            // Overwrites any restore.db left from an earlier attempt.
            System.IO.File.Copy(backupDatabaseFilePath, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "restore.db"), true);

            DataManager dataManager = new DataManager(currentDirectoryName, "restore.db");
            // true selects the "you are restoring" wording in the upgrade messages.
            if (!await UpdateDatabaseToLatestVersionAsync(dataManager, true))
            {
                dataManager.ClearSqliteConnectionPool();
                return false;
            }
            if (!VerifyAccountExistsInDatabase(dataManager, account.ID))
            {
                dataManager.ClearSqliteConnectionPool();
                System.IO.File.Delete(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "restore.db"));
                ScoringEngineGlobal.ShowErrorMessage("RestoreDatabaseBackup Error", "The database to be restored does not match the credentials given.  You can only restore a database backup that was created with the same account.");
                return false;
            }
            // The parent check connects to the parent and may block for up to
            // PARENT_RESPONSE_TIMEOUT per step.
            if(isParentBackup && !CheckDatabaseForParentWorkstation(dataManager))
            {
                dataManager.ClearSqliteConnectionPool();
                return false;
            }
            if (isInteractive && !ScoringEngineGlobal.ShowYesNoQuestionMessage("Backup Database Restore", "Restoring this database will overwrite your existing database.  All your local data for this account and workstation will be overwritten.  Are you sure you wish to continue?"))
            {
                dataManager.ClearSqliteConnectionPool();
                return false;
            }
            if (!ReplaceDatabaseAccountWorkstation(dataManager, account, workstation))
            {
                dataManager.ClearSqliteConnectionPool();
                System.IO.File.Delete(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "restore.db"));
                ScoringEngineGlobal.ShowErrorMessage("RestoreDatabaseBackup Error", "An error occurred updated the account and workstation in the database you are attempting to restore.");
                return false;
            }
            // The current database is backed up before it is deleted. If the backup fails, the
            // restore stops and the current file stays in place.
            if (!DatabaseHelper.CreateBackup(currentDirectoryName, currentDatabaseFileName, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "Backups"), true))
            {
                ScoringEngineGlobal.ShowErrorMessage("BackupCurrentDatabase Error", "An error occurred attempting to backup your current database before overwriting it.  Check your folder permissions and then try again.");
                return false;
            }

            dataManager.ClearSqliteConnectionPool();

            if (!DeleteExistingDatabasePlusLastAccessedFile(currentDatabaseFileName))
            {
                ScoringEngineGlobal.ShowErrorMessage("DeleteExistingDatabasePlusLastAccessedFile Error", "An error occurred attempting to delete your current database after copying it to make way for your backup.");
                return false;
            }
            // restore.db takes the current file's name, so later steps reopen it under the same
            // name.
            System.IO.File.Move(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "restore.db"), string.Format(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "{0}"), currentDatabaseFileName));

            if (isInteractive)
            {
                string instructions = "The backup database has been restored.  Please perform the following options before racing:";
                instructions = instructions + Environment.NewLine + Environment.NewLine;
                instructions = instructions + "- Update the printer settings" + Environment.NewLine + "- Update the automatic file saving locations" + Environment.NewLine;
                instructions = instructions + "- Update the decoder settings to point to the proper loop" + Environment.NewLine;

                ScoringEngineGlobal.ShowInformationMessage("Restore Database Backup", "The backup database has been restored.  Please perform the following options before racing:" + instructions);
            }
            return true;
        }

        /// <summary>
        /// Looks up both records by ID. A missing account or workstation returns false without a
        /// message; exceptions are shown.
        /// </summary>
        private bool ExtractDatabaseAccountWorkstationByIDs(DataManager dataManager, long accountID, long workstationID, out Account account, out Workstation workstation)
        {
            account = null;
            workstation = null;
            try
            {
                account = dataManager.GetAccount(accountID);
                if (account == null)
                {
                    return false;
                }
                workstation = dataManager.GetWorkstation(workstationID);
                if (workstation == null)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("ExtractDatabaseAccountWorkstationByIDs Error", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Opens its own DataManager for the file and always clears its pool, so the caller can
        /// overwrite the file afterwards. Exceptions are logged and return false.
        /// </summary>
        private bool ExtractDatabaseAccountWorkstationByLogin(string directoryName, string databaseFileName, string username, string password, out Account account, out Workstation workstation)
        {
            account = null;
            workstation = null;

            try
            {
                DataManager dataManager = new DataManager(directoryName, databaseFileName);

                try
                {
                    return ExtractDatabaseAccountWorkstationByLogin(dataManager, username, password, out account, out workstation);
                }
                finally
                {
                    dataManager.ClearSqliteConnectionPool();
                }
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("ExtractDatabaseAccountWorkstationByLogin", ex.ToString(), databaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Requires exactly one account and exactly one workstation. The username is compared
        /// ignoring case with invariant culture. Unlike the silent verify, a password-slice
        /// mismatch shows a message here.
        /// </summary>
        private bool ExtractDatabaseAccountWorkstationByLogin(DataManager dataManager, string username, string password, out Account account, out Workstation workstation)
        {
            account = null;
            workstation = null;
            try
            {
                List<Account> accounts = dataManager.GetAccounts();
                if (accounts.Count() != 1)
                {
                    return false;
                }

                account = accounts[0];

                RegistrationKey registrationKey = new RegistrationKey();
                registrationKey.LoadKey(account.RegistrationKey);

                if (!registrationKey.UserName.Equals(username, StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }

                string sha1Password = EncryptionHelper.SHA1EncryptString(password);
                if (registrationKey.PasswordSHA1 != sha1Password.Substring(17, 5))
                {
                    ScoringEngineGlobal.ShowErrorMessage("Registration Key", "The Registration Key does not match your password.  Please check your key and try again");
                    return false;
                }

                List<Workstation> workstations = dataManager.GetWorkstations();
                if (workstations.Count() != 1)
                {
                    return false;
                }
                workstation = workstations[0];

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("ExtractDatabaseAccountWorkstationByLogin", ex.ToString(), dataManager.DatabaseFileName, null, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Asks the parent for its workstation ID and requires that ID in the database being
        /// restored. It connects first when not connected, waiting up to PARENT_RESPONSE_TIMEOUT,
        /// then sends the request and waits again. A timeout or an ID of 0 fails. The waits block
        /// the calling thread.
        /// </summary>
        private bool CheckDatabaseForParentWorkstation(DataManager dataManager)
        {
            _parentWorkstationID = 0;
            try
            {
                if (!ScoringEngineGlobal.ClientWorker.IsConnected)
                {
                    // Nullable octets print as empty text when null, so a missing octet produces a
                    // string such as "192..1.20".
                    string serverIPAddress = IPAddressOctet1.ToString() + "." + IPAddressOctet2.ToString() + "." + IPAddressOctet3.ToString() + "." + IPAddressOctet4.ToString();

                    // Cleared before connecting so a signal left from an earlier connection cannot
                    // count as this one.
                    _receivedParentConnection.Reset();
                    // The connect runs on a thread-pool thread while this thread waits for the
                    // Connected handler to signal.
                    Task.Run(() =>
                    {
                        ScoringEngineGlobal.ClientWorker.Connect(serverIPAddress);
                    });
                    bool received = _receivedParentConnection.WaitOne(PARENT_RESPONSE_TIMEOUT);
                    if (!received)
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Parent Connection Test", "TorteRex was unable to connect with the parent workstation.  Make sure the parent host service is turned on and that no firewall/anti-virus software is blocking the connection, then try again.");
                        return false;
                    }
                }
                WorkstationIDRequest workstationIDRequest = new WorkstationIDRequest();
                ScoringEngineGlobal.ClientWorker.SendWorkstationIDRequest(workstationIDRequest);
                bool responseReceived = _receivedParentWorkstationID.WaitOne(PARENT_RESPONSE_TIMEOUT);
                if(!responseReceived)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Parent Connection Error", "The parent request for the workstation ID timed out.  Check your connection and try again.");
                    return false;
                }
                if(_parentWorkstationID == 0)
                {
                    return false;
                }
            }
            catch
            {
                ScoringEngineGlobal.ShowErrorMessage("Parent Connection Error", "An error occurred obtaining the workstation ID from the parent.  Check your connection and try again.");
                return false;
            }
            try
            {
                // The parent's ID must exist as a workstation in this database, or the child
                // restore is refused.
                Workstation workstation = dataManager.GetWorkstation(_parentWorkstationID);
                if (workstation == null)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Parent Workstation Missing", string.Format("TorteRex was unable to login as a child.  The correct workstation is missing.", dataManager.DatabaseFileName));
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("Parent Workstation Error", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Confirms the given account ID is present in the backup; exceptions are logged and
        /// treated as absent.
        /// </summary>
        private bool VerifyAccountExistsInDatabase(DataManager dataManager, long accountID)
        {
            try
            {
                //Account - make sure account exists
                Account account = dataManager.GetAccount(accountID);
                if (account == null)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("VerifyAccountExistsInDatabase", ex.ToString(), dataManager.DatabaseFileName, accountID, null, "ErrorLog.txt");
                return false;
            }
        }

        /// <summary>
        /// Makes a restored backup belong to this account and machine. The account details and
        /// password hash are copied in, all workstations are deleted and this one recreated,
        /// printer and archive settings are reset to defaults, and every track decoder is set to
        /// SimulatedDecoder. These are the items the post-restore message asks the user to set up
        /// again.
        /// </summary>
        private bool ReplaceDatabaseAccountWorkstation(DataManager dataManager, Account account, Workstation workstation)
        {
            try
            {
                //Account - update details
                Account existingAccount = dataManager.GetAccount(account.ID);
                if (existingAccount == null)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Incorrect Database Account", string.Format("TorteRex was unable to restore the backup database.  The account record is the database does not match the account you are logging into.  Please check your login credentials and try again.", dataManager.DatabaseFileName));
                    return false;
                }
                existingAccount.ID = account.ID;
                existingAccount.Name = account.Name;
                existingAccount.Address = account.Address;
                existingAccount.City = account.City;
                existingAccount.StateID = account.StateID;
                existingAccount.ZipCode = account.ZipCode;
                existingAccount.CountryID = account.CountryID;
                existingAccount.ContactEmail = account.ContactEmail;
                existingAccount.RegistrationKey = account.RegistrationKey;
                existingAccount.FullPasswordHash = account.FullPasswordHash;
                dataManager.UpdateAccount(existingAccount);

                //Workstation - remove all and add back
                List<Workstation> workstations = dataManager.GetWorkstations();
                foreach (Workstation storedWorkstation in workstations)
                {
                    dataManager.DeleteWorkstation(storedWorkstation);
                }
                dataManager.CreateWorkstation(workstation.ID, workstation.Name, workstation.MACAddressCode);

                PrinterSetting printerSetting = dataManager.GetPrinterSetting();
                if (printerSetting != null)
                {
                    printerSetting.PrimaryPrinter = null;
                    printerSetting.PrimaryPrinterNumberOfCopies = 1;
                    printerSetting.PrimaryPrinterPageSize = PrinterPageSize.Letter;
                    printerSetting.SecondaryPrinter = null;
                    printerSetting.SecondaryPrinterNumberOfCopies = 1;
                    printerSetting.SecondaryPrinterPageSize = PrinterPageSize.Letter;
                    printerSetting.IsUsingMinimumInk = false;
                    printerSetting.IsPracticeSessionAutoPrinting = false;
                    printerSetting.IsCompletedControlledPracticeSessionAutoPrinting = false;
                    printerSetting.IsLineupCreationAutoPrinting = false;
                    printerSetting.IsLineupBumpUpsAutoPrinting = false;
                    printerSetting.IsRaceResultAutoPrinting = true;
                    printerSetting.IsRaceResultEditorAutoPrinting = true;
                    printerSetting.IsReceiptPracticeSessionAutoPrinting = false;
                    printerSetting.IsReceiptRaceResultAutoPrinting = false;
                    printerSetting.IsReceiptSpeedTrapAlertAutoPrinting = false;

                    dataManager.UpdatePrinterSetting(printerSetting);
                }
                ArchiveSetting archiveSetting = dataManager.GetArchiveSetting();
                if (archiveSetting != null)
                {
                    // Archive output folders are reset to a subfolder of My Documents, with every
                    // file type except race results switched off.
                    string documentsFolderPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TorteRex");

                    archiveSetting.IsPracticeDriverSessionArchived = false;
                    archiveSetting.IsControlledPracticeSessionArchived = false;
                    archiveSetting.IsLineupArchived = false;
                    archiveSetting.IsRaceResultArchived = true;
                    archiveSetting.IsRaceResultEditorArchived = true;
                    archiveSetting.IsPDFCreated = false;
                    archiveSetting.PDFFolder = documentsFolderPath;
                    archiveSetting.IsPNGCreated = false;
                    archiveSetting.PNGFolder = documentsFolderPath;
                    archiveSetting.IsExcelCreated = false;
                    archiveSetting.ExcelFolder = documentsFolderPath;
                    archiveSetting.IsWordCreated = false;
                    archiveSetting.WordFolder = documentsFolderPath;
                    dataManager.UpdateArchiveSetting(archiveSetting);
                }
                //Track Decoder
                List<TrackDecoder> trackDecoders = dataManager.GetTrackDecoders();
                foreach (TrackDecoder trackDecoder in trackDecoders)
                {
                    // All decoders are switched to SimulatedDecoder, regardless of the connection
                    // type stored in the backup.
                    trackDecoder.ConnectionType = DecoderConnectionType.SimulatedDecoder;
                    dataManager.UpdateTrackDecoder(trackDecoder);
                }

                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("ReplaceDatabaseAccountWorkstation Error", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Deletes the database file and its companion text file, e.g. "bob-7.db" and
        /// "bob-7.db.txt". Missing files are skipped; a delete error is shown and returns false.
        /// </summary>
        private bool DeleteExistingDatabasePlusLastAccessedFile(string databaseFileName)
        {
            try
            {
                if (System.IO.File.Exists(string.Format(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "{0}"), databaseFileName)))
                {
                    System.IO.File.Delete(string.Format(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "{0}"), databaseFileName));
                }
                //Also delete any matching DateTime LastAccessed files too
                if (System.IO.File.Exists(string.Format(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "{0}.txt"), databaseFileName)))
                {
                    System.IO.File.Delete(string.Format(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "{0}.txt"), databaseFileName));
                }

                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("DeleteExistingDatabasePlusLastAccessedFile Error", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies the plan, end date, edition, alternate name type and staff type from the stored
        /// key, then checks the dates against UTC now (E is the end date). Before start−2 days it
        /// refuses. From E−5 to E it warns unless a renewal is scheduled. From E to E+8 it warns of
        /// grace. After E+8, or when already on the expired plan, it refuses if the edition has no
        /// expired plan, otherwise it downgrades _planType.
        /// </summary>
        private bool ValidateSubscriptionSetPlanTypeExpirationDate(DataManager dataManager, long accountID)
        {
            try
            {
                //Verify sufficient subscription has been paid for and whether to enter expired mode
                Account account = dataManager.GetAccount(accountID);
                RegistrationKey registrationKey = new RegistrationKey();
                registrationKey.LoadKey(account.RegistrationKey);
                _planType = registrationKey.PlanType;
                _expirationDate = registrationKey.SubscriptionEndDate;
                _softwareEdition = registrationKey.SoftwareEdition;
                _alternateNameType = registrationKey.AlternateNameType;
                _staffType = registrationKey.StaffType;

                if (DateTime.UtcNow < registrationKey.SubscriptionStartDate.AddDays(-2))
                {
                    ScoringEngineGlobal.ShowErrorMessage("Subscription Date Error", "Your subscription starts on " + registrationKey.SubscriptionStartDate.ToString("M/d/yyyy") + ".  Make sure you computer clock is set correctly and try again.");
                    return false;
                }

                // With E as the end date, E−3 days shows this warning, unless an online login
                // reported a scheduled renewal.
                if (DateTime.UtcNow >= _expirationDate.AddDays(-5) && DateTime.UtcNow <= _expirationDate && !_isRenewalScheduled)
                {
                    ScoringEngineGlobal.ShowWarningMessage("Subscription About to Expire", "Your subscription will expire on " + registrationKey.SubscriptionEndDate.ToString("MMMM d, yyyy") + ".  To verify/update your subscription, log into your account at https://www.timing-service.example.");
                }

                if (DateTime.UtcNow > _expirationDate && DateTime.UtcNow <= _expirationDate.AddDays(8))
                {
                    if (_planType != _softwareEdition.GetSoftwareEditionExpiredPlanType())
                    {
                        ScoringEngineGlobal.ShowWarningMessage("Subscription Expired", "Your TorteRex subscription has expired! TorteRex will continue to work today on a grace period, but you should update your subscription immediately to avoid losing access to features." + Environment.NewLine + Environment.NewLine + "If you have renewed, make sure you computer is online then close and reopen to refresh the subscription.");
                    }
                }
                // With end date E, E+9 days lands here. Editions without an expired plan cannot
                // launch; the others run on the expired plan.
                if (DateTime.UtcNow > _expirationDate.AddDays(8) || _planType == _softwareEdition.GetSoftwareEditionExpiredPlanType())
                {
                    PlanType? softwareEditionExpiredPlanType = _softwareEdition.GetSoftwareEditionExpiredPlanType();
                    if (softwareEditionExpiredPlanType == null)
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Subscription Expired", "Your subscription expired on " + registrationKey.SubscriptionEndDate.ToString("M/d/yyyy") + ".  You will need to renew your TorteRex subscription to continue." + Environment.NewLine + Environment.NewLine + "If you have renewed, make sure you computer is online then close and reopen to refresh the subscription.");
                        return false;
                    }
                    else
                    {
                        ScoringEngineGlobal.ShowWarningMessage("Subscription Expired", "Your subscription expired on " + registrationKey.SubscriptionEndDate.ToString("M/d/yyyy") + ".  The software will run in expired mode, and many features will not be available until you renew." + Environment.NewLine + Environment.NewLine + "If you have renewed, make sure you computer is online then close and reopen to refresh the subscription.");
                        _planType = softwareEditionExpiredPlanType.Value;
                    }
                }

                //Verify Clock is not set backwards
                CloudSync cloudSync = dataManager.GetCloudSyncByNewestUTCDateTime();
                // With no cloud sync rows there is nothing to compare the clock against. Otherwise
                // the computer clock may be at most two days behind the newest sync time.
                if (cloudSync == null)
                {
                    return true;
                }
                else if (DateTime.UtcNow < cloudSync.UTCDateTime.AddDays(-2))
                {
                    ScoringEngineGlobal.ShowErrorMessage("Clock Error", "Transactions have occurred in the database after your computer's current time.  Please make sure your computer clock is correct then try again.");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("ValidateSubscription Error", "An error occurred while validating your subscription.  Please contact TorteRex support." + Environment.NewLine + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Logs this workstation in at the parent. It connects when needed, sends the username,
        /// password and local time, and waits for the reply. A timeout, a null reply, or a refused
        /// login shows an error and returns false.
        /// </summary>
        private bool LoginAsChild()
        {
            if (!ScoringEngineGlobal.ClientWorker.IsConnected)
            {
                string serverIPAddress = IPAddressOctet1.ToString() + "." + IPAddressOctet2.ToString() + "." + IPAddressOctet3.ToString() + "." + IPAddressOctet4.ToString();

                _receivedParentConnection.Reset();
                Task.Run(() =>
                {
                    ScoringEngineGlobal.ClientWorker.Connect(serverIPAddress);
                });
                bool received = _receivedParentConnection.WaitOne(PARENT_RESPONSE_TIMEOUT);
                if (!received)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Parent Connection", "TorteRex was unable to connect with the parent workstation.  Make sure the parent host service is turned on and that no firewall/anti-virus software is blocking the connection, then try again.");
                    return false;
                }
            }

            // The reply handler stores _loginForChildResponse before setting the event, so the
            // response is available once WaitOne returns true.
            ScoringEngineGlobal.ClientWorker.LoginForChild(_userName, _passwordBoxView.Password, DateTime.Now);
            if (!_receivedParentLoginResponse.WaitOne(PARENT_RESPONSE_TIMEOUT))
            {
                ScoringEngineGlobal.ShowErrorMessage("Parent Connection", "TorteRex was unable to login to the parent with the current username and password.  Verify your credentials and try again.");
                return false;
            }
            if (_loginForChildResponse == null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Parent Connection", "TorteRex did not recevie a response from the parent.  Verify your credentials and try again.");
                return false;
            }
            else
            {
                if (!_loginForChildResponse.IsLoginAccepted)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Parent Connection", _loginForChildResponse.Error);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets IsChildDatabase on the general settings row; errors are logged, shown and return
        /// false.
        /// </summary>
        private bool MarkDatabaseAsChildDatabase(DataManager dataManager)
        {
            try
            {
                GeneralSetting generalSetting = dataManager.GetGeneralSetting();
                generalSetting.IsChildDatabase = true;
                dataManager.UpdateGeneralSetting(generalSetting);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("MarkDatabaseAsChildDatabase Error", ex.ToString(), dataManager.DatabaseFileName, AccountID, WorkstationID, "ErrorLog.txt");
                ScoringEngineGlobal.ShowErrorMessage("Mark Database As Child Database Error", "An error occured while updating the database.");
                return false;
            }
        }

        /// <summary>
        /// A database last used as a child needs explicit confirmation before a normal login. On
        /// yes the flag is cleared so the question does not return.
        /// </summary>
        private bool CheckForMarkedAsChildDatabase(DataManager dataManager)
        {
            try
            {
                GeneralSetting generalSetting = dataManager.GetGeneralSetting();
                if (generalSetting.IsChildDatabase)
                {
                    if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Child Database", "This database was last used as a child database.  Do you wish to continue?"))
                    {
                        return false;
                    }
                    else
                    {
                        generalSetting.IsChildDatabase = false;
                        dataManager.UpdateGeneralSetting(generalSetting);
                        return true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("CheckForMarkedAsChildDatabase Error", ex.ToString(), dataManager.DatabaseFileName, AccountID, WorkstationID, "ErrorLog.txt");
                ScoringEngineGlobal.ShowErrorMessage("Check For Marked As Child Database Error", "An error occured while updating the database.");
                return false;
            }
        }

        /// <summary>
        /// Writes through the fields, so no PropertyChanged is raised for these launch values.
        /// </summary>
        private void SetLaunchParameters(long accountID, long workstationID, string databaseFileName)
        {
            _accountID = accountID;
            _workstationID = workstationID;
            _databaseFileName = databaseFileName;
        }

        /// <summary>
        /// Shows the offline layout. It can run on the online check's worker thread. It creates the
        /// Database folder under the application base directory if needed. With any .db file
        /// present, login and offline registration stay available; with none, only the registration
        /// key input is offered.
        /// </summary>
        private void SwitchToOfflineMode()
        {
            IsOnline = false;
            IsOnlineTextDisplay = "Unable to connect to TorteRex servers (you might be offline)";

            Directory.CreateDirectory(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database"));
            if (Directory.EnumerateFileSystemEntries(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database"), "*.db").Any())
            {
                IsOfflineRegistrationButtonVisible = true;
                IsLoginButtonVisible = true;
            }
            else
            {
                IsOfflineRegistrationButtonVisible = false;
                IsLoginButtonVisible = false;
                IsOfflineRegistrationKeyAreaVisible = true;
                IsContinueRegistrationKeyButtonVisible = true;
            }
        }

        /// <summary>
        /// Returns true when a file with exactly this name exists in the Database folder beside the
        /// executable. Any exception counts as absent.
        /// </summary>
        private bool CheckIfDatabaseExistsInDatabaseFolder(string directoryName, string databaseFileName, Model.Enums.SoftwareEdition? softwareEdition)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database"));
                FileInfo databaseFile = directoryInfo.GetFiles(databaseFileName).FirstOrDefault();
                if (databaseFile != null)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Searches three folders under Program Files (x86) in a fixed order, filtered by edition;
        /// a null edition searches all of them. In each folder an exact file-name match wins,
        /// otherwise the largest file matching the current user's name pattern is returned
        /// (OrderByDescending by length, first item). It returns null when nothing is found or on
        /// any error.
        /// </summary>
        private string GetDatabasePathToRestoreFromOldInstallerDatabaseFolder(string databaseFileName, string userName, Model.Enums.SoftwareEdition? softwareEdition)
        {
            try
            {
                if (softwareEdition == null || softwareEdition == Model.Enums.SoftwareEdition.RIDE)
                {
                    string ridePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "TorteRex", "ScoringEngine [RC]", "Database");
                    if (System.IO.Path.Exists(ridePath))
                    {
                        DirectoryInfo rideDirectoryInfo = new DirectoryInfo(ridePath);
                        if (databaseFileName != null)
                        {
                            FileInfo rideDatabase = rideDirectoryInfo.GetFiles(databaseFileName).FirstOrDefault();
                            if (rideDatabase != null)
                            {
                                return System.IO.Path.Combine(ridePath, rideDatabase.Name);
                            }
                        }

                        FileInfo[] rideDbFiles = rideDirectoryInfo.GetFiles(_userName + "*.db").OrderByDescending(x => x.Length).ToArray();
                        foreach (FileInfo rideDbFile in rideDbFiles)
                        {
                            return System.IO.Path.Combine(ridePath, rideDbFile.Name);
                        }
                    }
                }

                if (softwareEdition == null || softwareEdition == Model.Enums.SoftwareEdition.FPV)
                {
                    string fpvPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "TorteRex", "ScoringEngine [FPV]", "Database");
                    if (System.IO.Path.Exists(fpvPath))
                    {
                        DirectoryInfo fpvDirectoryInfo = new DirectoryInfo(fpvPath);
                        if (databaseFileName != null)
                        {
                            FileInfo fpvDatabase = fpvDirectoryInfo.GetFiles(databaseFileName).FirstOrDefault();
                            if (fpvDatabase != null)
                            {
                                return System.IO.Path.Combine(fpvPath, fpvDatabase.Name);
                            }
                        }
                        FileInfo[] fpvDbFiles = fpvDirectoryInfo.GetFiles(_userName + "*.db").OrderByDescending(x => x.Length).ToArray();
                        foreach (FileInfo fpvDbFile in fpvDbFiles)
                        {
                            return System.IO.Path.Combine(fpvPath, fpvDbFile.Name);
                        }
                    }
                }
                if (softwareEdition == null || softwareEdition == Model.Enums.SoftwareEdition.RIDE)
                {
                    string ride1MPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "TorteRex", "Database");
                    if (System.IO.Path.Exists(ride1MPath))
                    {
                        DirectoryInfo rideDirectoryInfo = new DirectoryInfo(ride1MPath);
                        if (databaseFileName != null)
                        {
                            FileInfo rideDatabase = rideDirectoryInfo.GetFiles(databaseFileName).FirstOrDefault();
                            if (rideDatabase != null)
                            {
                                return System.IO.Path.Combine(ride1MPath, rideDatabase.Name);
                            }
                        }
                        FileInfo[] ride1MDbFiles = rideDirectoryInfo.GetFiles(_userName + "*.db").OrderByDescending(x => x.Length).ToArray();
                        foreach (FileInfo ride1MDbFile in ride1MDbFiles)
                        {
                            return System.IO.Path.Combine(ride1MPath, ride1MDbFile.Name);
                        }
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Opens a DataManager for the file, runs the maintenance below, and always clears the pool
        /// afterwards.
        /// </summary>
        private bool PerformDatabaseMaintenance(string directoryName, string databaseFileName, bool deletePassingHistoryOlderThanThirtyDaysBeforeUpgrading, bool isDatabaseMaintenanceCompressDatabaseSet)
        {
            DataManager dataManager = new DataManager(directoryName, databaseFileName);
            try
            {
                return PerformDatabaseMaintenance(dataManager, deletePassingHistoryOlderThanThirtyDaysBeforeUpgrading, isDatabaseMaintenanceCompressDatabaseSet);

            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("PerformDatabaseMaintenance Error", ex.ToString());
                return false;
            }
            finally
            {
                dataManager.ClearSqliteConnectionPool();
            }
        }

        /// <summary>
        /// When the compress flag is set the database is vacuumed. Errors are shown and return
        /// false.
        /// </summary>
        private bool PerformDatabaseMaintenance(DataManager dataManager, bool deletePassingHistoryOlderThanThirtyDaysBeforeUpgrading, bool isDatabaseMaintenanceCompressDatabaseSet)
        {
            try
            {
                SystemVersion systemVersion = dataManager.GetSystemVersion();

                if (isDatabaseMaintenanceCompressDatabaseSet)
                {
                    dataManager.VacuumDatabase();
                }

                return true;
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("PerformDatabaseMaintenance Error", ex.ToString());
                return false;
            }
        }

        #endregion

        #region Advanced Command

        private CommandStub _advancedCommand;
        /// <summary>
        /// Each command below follows the same lazy pattern: the CommandStub is created on first
        /// access and its handler attached once, so repeated binding reads reuse one instance.
        /// </summary>
        public ICommand AdvancedCommand
        {
            get
            {
                if (_advancedCommand == null)
                {
                    _advancedCommand = new CommandStub();
                    _advancedCommand.OnExecuting += advancedCommand_OnExecuting;
                }
                return _advancedCommand;
            }
        }

        /// <summary>
        /// Toggles the advanced options panel open and closed.
        /// </summary>
        private void advancedCommand_OnExecuting(object parameter)
        {
            IsAdvancedOptionsVisible = !IsAdvancedOptionsVisible;
        }

        #endregion

        #region ManagerAccountCommand

        private CommandStub _manageAccountCommand;
        public ICommand ManageAccountCommand
        {
            get
            {
                if (_manageAccountCommand == null)
                {
                    _manageAccountCommand = new CommandStub();
                    _manageAccountCommand.OnExecuting += manageAccountCommand_OnExecuting;
                }
                return _manageAccountCommand;
            }
        }

        /// <summary>
        /// Opens the account management web page through the global browser helper.
        /// </summary>
        private void manageAccountCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnOpenBrowser("https://www.timing-service.example/account/");
        }

        #endregion

        #region OfflineRegistration Command

        private CommandStub _offlineRegistrationCommand;
        public ICommand OfflineRegistrationCommand
        {
            get
            {
                if (_offlineRegistrationCommand == null)
                {
                    _offlineRegistrationCommand = new CommandStub();
                    _offlineRegistrationCommand.OnExecuting += offlineRegistrationCommand_OnExecuting;
                }
                return _offlineRegistrationCommand;
            }
        }

        /// <summary>
        /// Switches to the first offline registration step.
        /// </summary>
        private void offlineRegistrationCommand_OnExecuting(object parameter)
        {
            StartOfflineRegistration();
        }

        #endregion

        #region ContinueRegistrationKeyCommand Command

        private CommandStub _continueRegistrationKeyCommand;
        public ICommand ContinueRegistrationKeyCommand
        {
            get
            {
                if (_continueRegistrationKeyCommand == null)
                {
                    _continueRegistrationKeyCommand = new CommandStub();
                    _continueRegistrationKeyCommand.OnExecuting += continueRegistrationKeyCommand_OnExecuting;
                }
                return _continueRegistrationKeyCommand;
            }
        }

        /// <summary>
        /// async void, so the command returns at the first await while processing continues on the
        /// UI context.
        /// </summary>
        private async void continueRegistrationKeyCommand_OnExecuting(object parameter)
        {
            await ProcessRegistrationKeyAsync();
        }

        #endregion

        #region ContinueWorkstationKeyCommand Command

        private CommandStub _continueWorkstationKeyCommand;
        public ICommand ContinueWorkstationKeyCommand
        {
            get
            {
                if (_continueWorkstationKeyCommand == null)
                {
                    _continueWorkstationKeyCommand = new CommandStub();
                    _continueWorkstationKeyCommand.OnExecuting += continueWorkstationKeyCommand_OnExecuting;
                }
                return _continueWorkstationKeyCommand;
            }
        }

        /// <summary>
        /// The returned task is not awaited. The handler returns as soon as
        /// ProcessWorkstationKeyAsync first yields, and the rest runs as its continuation.
        /// </summary>
        private void continueWorkstationKeyCommand_OnExecuting(object parameter)
        {
            ProcessWorkstationKeyAsync();
        }

        #endregion

        #region Login

        private CommandStub _loginCommand;
        public ICommand LoginCommand
        {
            get
            {
                if (_loginCommand == null)
                {
                    _loginCommand = new CommandStub();
                    _loginCommand.OnExecuting += loginCommand_OnExecuting;
                }
                return _loginCommand;
            }
        }

        /// <summary>
        /// Any exception from the login is shown, and AvailableRequest is raised so the window
        /// becomes usable again.
        /// </summary>
        private async void loginCommand_OnExecuting(object parameter)
        {
            try
            {
                await LoginAsync();
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("Login Error", ex.ToString());
                OnAvailableRequest();
            }
        }

        #endregion

        #region CancelCommand Command

        private CommandStub _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new CommandStub();
                    _cancelCommand.OnExecuting += cancelCommand_OnExecuting;
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Leaves the offline key steps and returns to normal login.
        /// </summary>
        private void cancelCommand_OnExecuting(object parameter)
        {
            CancelOfflineRegistration();
        }

        #endregion

        #region Database Backup File Path Open Dialog Command

        private CommandStub _databaseBackupFilePathOpenDialog;
        public ICommand DatabaseBackupFilePathOpenDialog
        {
            get
            {
                if (_databaseBackupFilePathOpenDialog == null)
                {
                    _databaseBackupFilePathOpenDialog = new CommandStub();
                    _databaseBackupFilePathOpenDialog.OnExecuting += databaseBackupFilePathOpenDialog_OnExecuting;
                }
                return _databaseBackupFilePathOpenDialog;
            }
        }

        private void databaseBackupFilePathOpenDialog_OnExecuting(object parameter)
        {
            // The current directory is saved and restored around the dialog, so whatever directory
            // the dialog leaves current does not persist. Later code such as the disk-space check
            // reads the current directory.
            string originalDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.FileName = string.Empty;
            ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            ofd.DefaultExt = ".bak;.db";
            ofd.Filter = "TorteRex Database (*.bak,*.db)|*.bak;*.db";
            if (ofd.ShowDialog() == true)
            {
                DatabaseBackupFilePath = ofd.FileName;
            }

            Environment.CurrentDirectory = originalDirectory;
        }
        #endregion

        #region Parent Backup File Path Open Dialog Command

        private CommandStub _parentBackupFilePathOpenDialog;
        public ICommand ParentBackupFilePathOpenDialog
        {
            get
            {
                if (_parentBackupFilePathOpenDialog == null)
                {
                    _parentBackupFilePathOpenDialog = new CommandStub();
                    _parentBackupFilePathOpenDialog.OnExecuting += parentBackupFilePathOpenDialog_OnExecuting;
                }
                return _parentBackupFilePathOpenDialog;
            }
        }

        private void parentBackupFilePathOpenDialog_OnExecuting(object parameter)
        {
            // Parent backups are limited to .bak files, while the normal restore dialog also
            // accepts .db.
            string originalDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.FileName = string.Empty;
            ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            ofd.DefaultExt = ".bak";
            ofd.Filter = "TorteRex Database (*.bak)|*.bak";
            if (ofd.ShowDialog() == true)
            {
                ParentDatabaseBackupFilePath = ofd.FileName;
            }

            Environment.CurrentDirectory = originalDirectory;
        }


        #endregion

        #region Parent Test Command

        private CommandStub _parentTestCommand;
        public ICommand ParentTestCommand
        {
            get
            {
                if (_parentTestCommand == null)
                {
                    _parentTestCommand = new CommandStub();
                    _parentTestCommand.OnExecuting += parentTestCommand_OnExecuting;
                }
                return _parentTestCommand;
            }
        }

        /// <summary>
        /// Tests the parent link. Each octet is validated in order and only the first error is
        /// shown. The code then connects if needed, sends a timestamped ping and waits for the
        /// reply within PARENT_RESPONSE_TIMEOUT. The finally block disconnects on every exit,
        /// including when the connection already existed before the test.
        /// </summary>
        private void parentTestCommand_OnExecuting(object parameter)
        {
            if (ValidateProperty("IPAddressOctet1") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Test", ValidateProperty("IPAddressOctet1"));
                return;
            }
            if (ValidateProperty("IPAddressOctet2") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Test", ValidateProperty("IPAddressOctet2"));
                return;
            }
            if (ValidateProperty("IPAddressOctet3") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Test", ValidateProperty("IPAddressOctet3"));
                return;
            }
            if (ValidateProperty("IPAddressOctet4") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Test", ValidateProperty("IPAddressOctet4"));
                return;
            }
            try
            {
                if (!ScoringEngineGlobal.ClientWorker.IsConnected)
                {
                    string serverIPAddress = IPAddressOctet1.ToString() + "." + IPAddressOctet2.ToString() + "." + IPAddressOctet3.ToString() + "." + IPAddressOctet4.ToString();

                    // Cleared before connecting so only a Connected signal from this attempt ends
                    // the wait.
                    _receivedParentConnection.Reset();
                    Task.Run(() =>
                    {
                        ScoringEngineGlobal.ClientWorker.Connect(serverIPAddress);
                    });
                    bool received = _receivedParentConnection.WaitOne(PARENT_RESPONSE_TIMEOUT);
                    if (!received)
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Parent Connection Test", "TorteRex was unable to connect with the parent workstation.  Make sure the parent host service is turned on and that no firewall/anti-virus software is blocking the connection, then try again.");
                        return;
                    }
                }
                PingRequest pingRequest = new PingRequest();
                pingRequest.DateTimeUTC = DateTime.UtcNow;

                ScoringEngineGlobal.ClientWorker.SendPingRequest(pingRequest);

                // _receivedParentPing is not reset before the ping, so a signal left from an
                // earlier reply would end this wait immediately.
                bool responseReceived = _receivedParentPing.WaitOne(PARENT_RESPONSE_TIMEOUT);
                if (!responseReceived)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Parent Connection Test", "TorteRex was unable to communicate with the parent workstation.  Make sure the parent host service is turned on and that no firewall/anti-virus software is blocking the connection, then try again.");
                    return;
                }
                else
                {
                    ScoringEngineGlobal.ShowInformationMessage("Parent Connection Test", "TorteRex was able to communicate with the parent successfully");
                    return;
                }
            }
            catch
            {
                ScoringEngineGlobal.ShowErrorMessage("Parent Connection Test", "TorteRex was unable to communicate with the parent workstation.  Make sure the parent host service is turned on and that no firewall/anti-virus software is blocking the connection, then try again.");
                return;
            }
            finally
            {
                ScoringEngineGlobal.ClientWorker.Disconnect(false);
            }
        }
        #endregion

        #region Database Maintenance Database Backup File Path Open Dialog Command

        private CommandStub _databaseMaintenanceFilePathOpenDialog;
        public ICommand DatabaseMaintenanceFilePathOpenDialog
        {
            get
            {
                if (_databaseMaintenanceFilePathOpenDialog == null)
                {
                    _databaseMaintenanceFilePathOpenDialog = new CommandStub();
                    _databaseMaintenanceFilePathOpenDialog.OnExecuting += databaseMaintenanceFilePathOpenDialog_OnExecuting;
                }
                return _databaseMaintenanceFilePathOpenDialog;
            }
        }

        private void databaseMaintenanceFilePathOpenDialog_OnExecuting(object parameter)
        {
            // Same current-directory save and restore as the other dialogs; this one opens in the
            // Database folder beside the executable.
            string originalDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.FileName = string.Empty;
            ofd.InitialDirectory = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database");
            ofd.DefaultExt = ".bak;.db";
            ofd.Filter = "TorteRex Database (*.bak,*.db)|*.bak;*.db";
            if (ofd.ShowDialog() == true)
            {
                DatabaseMaintenanceFilePath = ofd.FileName;
            }

            Environment.CurrentDirectory = originalDirectory;
        }
        #endregion

        #region DatabaseMaintenance Compress Database Command

        private CommandStub _databaseMaintenanceCompressDatabaseCommand;
        public ICommand DatabaseMaintenanceCompressDatabaseCommand
        {
            get
            {
                if (_databaseMaintenanceCompressDatabaseCommand == null)
                {
                    _databaseMaintenanceCompressDatabaseCommand = new CommandStub();
                    _databaseMaintenanceCompressDatabaseCommand.OnExecuting += databaseMaintenanceCompressDatabaseCommand_OnExecuting;
                }
                return _databaseMaintenanceCompressDatabaseCommand;
            }
        }

        /// <summary>
        /// Compresses a chosen database file. The file must exist. A backup is made into the
        /// Database\Backups folder beside the executable, and the compress-only maintenance then
        /// runs. The finally block raises AvailableRequest and shows the completion message on
        /// every exit.
        /// </summary>
        private void databaseMaintenanceCompressDatabaseCommand_OnExecuting(object parameter)
        {
            if (!System.IO.File.Exists(_databaseMaintenanceFilePath))
            {
                ScoringEngineGlobal.ShowErrorMessage("Compress Database", "The database file was not found.");
                return;
            }
            OnWaitingRequest();
            try
            {
                if (!DatabaseHelper.CreateBackup(Path.GetDirectoryName(_databaseMaintenanceFilePath), Path.GetFileName(_databaseMaintenanceFilePath), System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database", "Backups"), true))
                {
                    OnAvailableRequest();
                    ScoringEngineGlobal.ShowInformationMessage("Compress Database Error", "Unable to make a backup before compressing.  Aborting compression.");
                    return;
                }
                PerformDatabaseMaintenance(Path.GetDirectoryName(_databaseMaintenanceFilePath), Path.GetFileName(_databaseMaintenanceFilePath), false, true);
            }
            finally
            {
                OnAvailableRequest();
                ScoringEngineGlobal.ShowInformationMessage("Compress Database", "Compress database maintenance is complete.");
            }
        }

        #endregion

        #region Background workers

        /// <summary>
        /// Runs on the BackgroundWorker thread. A ping with state 1 switches to the online layout
        /// and returns. Any other state, a null response or an exception ends in
        /// SwitchToOfflineMode.
        /// </summary>
        private void OnlineCheckWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                PingGetRequest pingGetRequest = new MethodTypes.PingGet.PingGetRequest();
                CloudResponse<PingGetResponse> pingResponse = ScoringEngineGlobal.CloudWorker.SendPingGetRequest(pingGetRequest);
                if (pingResponse?.state == 1)
                {
                    IsOnline = true;
                    IsOnlineTextDisplay = "Successfully connected to TorteRex servers";

                    IsOfflineRegistrationKeyAreaVisible = false;
                    IsOfflineWorkstationKeyAreaVisible = false;
                    IsAdvancedOptionsButtonVisible = true;
                    IsOfflineRegistrationButtonVisible = false;
                    IsContinueRegistrationKeyButtonVisible = false;
                    IsContinueWorkstationKeyButtonVisible = false;
                    IsLoginButtonVisible = true;
                    IsCancelButtonVisible = false;

                    return;
                }
            }
            catch
            {
                //Do nothing
            }
            SwitchToOfflineMode();
        }

        /// <summary>
        /// The cast assumes the ClientWorker always passes
        /// ClientResponseEventArgs&lt;PingResponse&gt;; any other type throws InvalidCastException.
        /// Only the signal is used.
        /// </summary>
        private void ClientWorker_PingResponse(object sender, EventArgs e)
        {
            PingResponse pingResponse = ((ClientResponseEventArgs<PingResponse>)e).Response;
            _receivedParentPing.Set();
        }

        /// <summary>
        /// Stores the parent's ID before signalling, so the waiting thread reads the value after
        /// WaitOne returns.
        /// </summary>
        private void ClientWorker_WorkstationIDResponse(object sender, EventArgs e)
        {
            WorkstationIDResponse workstationIDResponse = ((ClientResponseEventArgs<WorkstationIDResponse>)e).Response;
            _parentWorkstationID = workstationIDResponse.WorkstationID;
            _receivedParentWorkstationID.Set();
        }

        /// <summary>
        /// Releases the waits that follow a Connect call.
        /// </summary>
        private void ClientWorker_Connected(object sender, EventArgs e)
        {
            _receivedParentConnection.Set();
        }

        /// <summary>
        /// Stores the reply (possibly null) before signalling, so LoginAsChild reads it once the
        /// wait ends.
        /// </summary>
        private void ClientWorker_LoginForChildResponse(object sender, EventArgs e)
        {
            ClientResponseEventArgs<LoginForChildResponse> loginForChildResponse = (ClientResponseEventArgs<LoginForChildResponse>)e;
            _loginForChildResponse = loginForChildResponse.Response;
            _receivedParentLoginResponse.Set();
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Object-level error is always empty; only per-property errors are reported.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// WPF's IDataErrorInfo support calls this indexer per bound property, and any non-empty
        /// string marks that field invalid.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Shared by the binding indexer, LoginAsync and the parent test. Names not listed in the
        /// switch return empty, meaning valid. File.Exists returns false for null or blank paths,
        /// so unset path fields show as errors. Each octet must be non-null and within 0–255, so
        /// 256 or −1 fails the range check.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string returnValue = string.Empty;

            switch (propertyName)
            {
                case "RegistrationKey":
                    if (string.IsNullOrWhiteSpace(_registrationKey))
                    {
                        returnValue = "A registration key is required.";
                    }
                    break;
                case "UserName":
                    if (string.IsNullOrWhiteSpace(_userName))
                    {
                        returnValue = "A username is required.";
                    }
                    break;
                case "WorkstationKey":
                    if (string.IsNullOrWhiteSpace(_workstationKey))
                    {
                        returnValue = "A workstation key is required.";
                    }
                    break;
                case "DatabaseBackupFilePath":
                    if (!System.IO.File.Exists(_databaseBackupFilePath))
                    {
                        returnValue = "Database backup file path must be valid";
                    }
                    break;
                case "IPAddressOctet1":
                    if (_ipAddressOctet1 == null)
                    {
                        returnValue = "Ethernet Octet 1 must be a number";
                    }
                    else
                    {
                        // Both ends are inclusive: 0 and 255 pass, 256 fails.
                        if (_ipAddressOctet1 < 0 || _ipAddressOctet1 > 255)
                        {
                            returnValue = "Ethernet Octet 1 must be between 0 and 255";
                        }
                    }
                    break;
                case "IPAddressOctet2":
                    if (_ipAddressOctet2 == null)
                    {
                        returnValue = "Ethernet Octet 2 must be a number";
                    }
                    else
                    {
                        if (_ipAddressOctet2 < 0 || _ipAddressOctet2 > 255)
                        {
                            returnValue = "Ethernet Octet 2 must be between 0 and 255";
                        }
                    }
                    break;
                case "IPAddressOctet3":
                    if (_ipAddressOctet3 == null)
                    {
                        returnValue = "Ethernet Octet 3 must be a number";
                    }
                    else
                    {
                        if (_ipAddressOctet3 < 0 || _ipAddressOctet3 > 255)
                        {
                            returnValue = "Ethernet Octet 3 must be between 0 and 255";
                        }
                    }
                    break;
                case "IPAddressOctet4":
                    if (_ipAddressOctet4 == null)
                    {
                        returnValue = "Ethernet Octet 4 must be a number";
                    }
                    else
                    {
                        if (_ipAddressOctet4 < 0 || _ipAddressOctet4 > 255)
                        {
                            returnValue = "Ethernet Octet 4 must be between 0 and 255";
                        }
                    }
                    break;
                case "ParentDatabaseBackupFilePath":
                    if (!System.IO.File.Exists(_parentDatabaseBackupFilePath))
                    {
                        returnValue = "Parent database backup file path must be valid";
                    }
                    break;
                case "DatabaseMaintenanceFilePath":
                    if (!System.IO.File.Exists(_databaseMaintenanceFilePath))
                    {
                        returnValue = "Database maintenance file path must be valid";
                    }
                    break;
            }

            return returnValue;
        }

        #endregion

    }
}
