/*
 * Decodes and builds encrypted registration and workstation keys, and backs a settings view for
 * live broadcasting and cloud sync progress. RegistrationKey and WorkstationKey each decrypt a
 * string through EncryptionHelper, cut it at fixed positions and fill their properties, returning
 * false instead of throwing when a part is malformed. FenteToViewModel reads and writes shared
 * state on ScoringEngineGlobal. It attaches to the broadcast and cloud workers' events in its
 * constructor and detaches them in NavigateAway, so the two calls must be paired. Worker events
 * are moved onto the application dispatcher before they refresh the progress bar widths, colour
 * and error messages that the view binds to.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Input;
using System.Windows.Threading;

using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Holds the fields of one registration key; LoadKey fills them from an encrypted string and
    /// GenerateKey writes the text fields back into one.
    /// </summary>
    public class RegistrationKey
    {
        #region Properties

        public int EncryptionVersion { get; set; }
        public string UserName { get; set; }
        public long AccountID { get; set; }
        public string MACAddressCode { get; set; }
        public string PasswordSHA1 { get; set; }
        public PlanType PlanType { get; set; }
        /// <summary>
        /// The edition, alternate name and staff type are not stored in the key; LoadKey derives
        /// all three from PlanType.
        /// </summary>
        public SoftwareEdition SoftwareEdition { get; set; }
        public AlternateNameType AlternateNameType { get; set; }
        public StaffType StaffType { get; set; }
        /// <summary>
        /// The start date and length are kept both as their raw key text, which GenerateKey writes
        /// back, and as parsed DateTime values, which only LoadKey sets.
        /// </summary>
        public string SubscriptionStartDateYearText { get; set; }
        public string SubscriptionStartDateMonthText { get; set; }
        public string SubscriptionStartDateDayText { get; set; }
        public DateTime SubscriptionStartDate { get; set; }
        public string SubscriptionLengthNumberText { get; set; }
        public string SubscriptionLengthLetterText { get; set; }
        public DateTime SubscriptionEndDate { get; set; }

        #endregion

        #region Constructor

        public RegistrationKey()
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Strips dashes, upper-cases and trims, so a key typed in grouped or lower-case form
        /// reaches decryption as one continuous string. A null argument throws
        /// NullReferenceException here.
        /// </summary>
        public static string CleanupKey(string encryptedRegistrationKey)
        {
            return encryptedRegistrationKey.Replace("-", "").Replace("-", "").ToUpper().Trim();
        }

        /// <summary>
        /// Returns true only when decryption succeeds and every field parses; any failure returns
        /// false. Properties are assigned as they are read, so a rejected key can leave earlier
        /// fields changed. The decrypted text must have four '|'-separated parts: version, user
        /// name, account number and a packed string read at fixed offsets.
        /// </summary>
        public bool LoadKey(string encryptedRegistrationKey)
        {
            string decryptedRegistrationKey;
            try
            {
                decryptedRegistrationKey = EncryptionHelper.AESDecryptString(CleanupKey(encryptedRegistrationKey));
            }
            catch (Exception)
            {
                // A key that does not decrypt is an invalid key, as every caller reads false.
                return false;
            }

            string[] decyrptedParts;

            // A user name holding '|' splits into more than four parts, so such a key never loads.
            decyrptedParts = decryptedRegistrationKey.Split('|');

            if (decyrptedParts.Length != 4)
            {
                return false;
            }

            try
            {
                EncryptionVersion = Convert.ToInt32(decyrptedParts[0]);
                UserName = decyrptedParts[1];
                AccountID = Convert.ToInt32(decyrptedParts[2]);

                // Packed layout by offset: 0–11 MAC code, 12–16 password part, 17 plan character,
                // 18–19 year, 20–21 month, 22–23 day, 24–25 length number, 26 length unit. It
                // therefore needs at least 27 characters; a shorter string makes Substring throw,
                // and the outer catch returns false.
                string other = decyrptedParts[3];

                MACAddressCode = other.Substring(0, 12);
                PasswordSHA1 = other.Substring(12, 5);

                try
                {
                    // The plan is stored as one character whose code is the enum's numeric value;
                    // taking its ASCII byte and formatting it as a number lets Enum.Parse read it.
                    // For example, a value of 65 is written by GenerateKey as 'A', read back as
                    // byte 65, then parsed from "65".
                    byte[] byteArray = Encoding.ASCII.GetBytes(other.Substring(17, 1));
                    PlanType = (PlanType) Enum.Parse(typeof(PlanType), byteArray[0].ToString());

                    SoftwareEdition = PlanTypeHelper.SoftwareEditionFromPlanType(PlanType);

                    AlternateNameType = PlanTypeHelper.AlternateNameTypeFromPlanType(PlanType);

                    StaffType = PlanTypeHelper.StaffTypeFromPlanType(PlanType);
                }
                catch (Exception exception)
                {
                    return false;
                }

                SubscriptionStartDateYearText = other.Substring(18, 2);
                SubscriptionStartDateMonthText = other.Substring(20, 2);
                SubscriptionStartDateDayText = other.Substring(22, 2);

                int year;
                int month;
                int day;

                // Two-digit years map to 2000–2099: year "24", month "03" and day "15" give 15
                // March 2024. An impossible date such as month "13" makes the DateTime constructor
                // throw, and the outer catch returns false.
                year = 2000 + Convert.ToInt32(other.Substring(18, 2));
                month = Convert.ToInt32(other.Substring(20, 2));
                day = Convert.ToInt32(other.Substring(22, 2));

                SubscriptionStartDate = new DateTime(year, month, day);

                SubscriptionLengthNumberText = other.Substring(24, 2);
                SubscriptionLengthLetterText = other.Substring(26, 1);

                int subscriptionAmount;

                // The two-digit number is scaled by the unit letter into days, months or years;
                // "06M" from a start of 15 March 2024 gives an end of 15 September 2024. Any other
                // letter rejects the key.
                subscriptionAmount = Convert.ToInt32(other.Substring(24, 2));

                switch (other.Substring(26, 1))
                {
                    case "D":
                        SubscriptionEndDate = SubscriptionStartDate.AddDays(subscriptionAmount);
                        break;
                    case "M":
                        SubscriptionEndDate = SubscriptionStartDate.AddMonths(subscriptionAmount);
                        break;
                    case "Y":
                        SubscriptionEndDate = SubscriptionStartDate.AddYears(subscriptionAmount);
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the same four-part plain text that LoadKey splits and returns it AES-encrypted,
        /// without dashes. Only the Text properties feed the date and length, so the DateTime
        /// properties play no part. Each text must have the exact width LoadKey reads, two
        /// characters per date part and length number and one for the unit, for the key to load
        /// back.
        /// </summary>
        public string GenerateKey()
        {
            StringBuilder sb;

            sb = new StringBuilder();
            sb.Append(EncryptionVersion);
            sb.Append("|");
            sb.Append(UserName);
            sb.Append("|");
            sb.Append(AccountID);
            sb.Append("|");
            sb.Append(MACAddressCode);
            sb.Append(PasswordSHA1);
            // Narrowing through byte writes the plan as one character whose code is the enum
            // value, the form LoadKey decodes at offset 17.
            sb.Append((char)(byte)PlanType);
            sb.Append(SubscriptionStartDateYearText);
            sb.Append(SubscriptionStartDateMonthText);
            sb.Append(SubscriptionStartDateDayText);
            sb.Append(SubscriptionLengthNumberText);
            sb.Append(SubscriptionLengthLetterText);

            string decryptedRegistrationKey = sb.ToString();

            string encryptedRegistrationKey = EncryptionHelper.AESEncryptString(decryptedRegistrationKey);

            return encryptedRegistrationKey;
        }

        #endregion
    }

    /// <summary>
    /// Holds a checksum character and a numeric ID decoded from an ARC4-encrypted workstation key.
    /// </summary>
    public class WorkstationKey
    {
        #region Properties

        public string SHA1Checksum { get; set; }
        public long WorkstationID { get; set; }
        public int WorkstationIDLength { get; set; }

        #endregion

        #region Constructor

        public WorkstationKey()
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// The decrypted text is one checksum character, then the ID digits, then one digit giving
        /// how many ID digits there are. For example, "A123455" gives checksum "a" and length 5,
        /// and 1 + 5 + 1 = 7 matches, so WorkstationID is 12345. Because the length is one digit,
        /// IDs have at most nine digits.
        /// </summary>
        public bool LoadKey(string workstationKey)
        {
            workstationKey = workstationKey.Replace("-", "");
            string decryptedWorkstationKey = EncryptionHelper.ARC4DecryptString(workstationKey);

            // A null result, or text too short to hold a checksum, one ID digit and the length
            // digit, is rejected; this also means an ID length of zero can never pass.
            if (decryptedWorkstationKey == null)
            {
                return false;
            }

            if (decryptedWorkstationKey.Length < 3)
            {
                return false;
            }

            try
            {
                SHA1Checksum = decryptedWorkstationKey.Substring(0, 1).ToLower();

                // A last character that is not a digit makes Convert throw, and the catch turns
                // that into false.
                WorkstationIDLength = Convert.ToInt32(decryptedWorkstationKey.Substring(decryptedWorkstationKey.Length - 1, 1));

                if (decryptedWorkstationKey.Length != (1 + WorkstationIDLength + 1))
                {
                    return false;
                }

                WorkstationID = Convert.ToInt64(decryptedWorkstationKey.Substring(1, WorkstationIDLength));
            }
            catch (Exception exception)
            {
                return false;
            }

            return true;
        }

        #endregion
    }

    /// <summary>
    /// View model for live broadcast settings, the GPS update interval and cloud sync progress.
    /// Most properties pass straight through to ScoringEngineGlobal, so any other view using those
    /// globals sees the same values. The fields here hold only progress counts and the values the
    /// view binds to.
    /// </summary>
    public class FenteToViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        #region Fields

        private string _liveErrorMessage;
        private string _raceResultsErrorMessage;
        /// <summary>
        /// _cloudSyncsInitially is the pending count when the current progress run began;
        /// _cloudSyncsLeft and _cloudSyncsInProgress are the worker's latest counts, and completed
        /// is derived as initially minus left.
        /// </summary>
        private long _cloudSyncsInitially;
        private long _cloudSyncsCompleted;
        private long _cloudSyncsLeft;
        private long _cloudSyncsInProgress;
        private long _percentageComplete;
        /// <summary>
        /// _progressBarWidth is the total width supplied through ProgressBarWidth; both bar
        /// segments are scaled from it.
        /// </summary>
        private long _progressBarWidth;
        private long _progressBarCompletedPlusInProgressWidth;
        private string _progressBayCompletedPlusInProgressColor;
        private long _progressBarCompletedWidth;
        private bool _isResyncCurrentEventAvailable;
        private bool _partnersIsErrorState;
        private CalneVoViewModel _calneVoViewModel;

        #endregion
        #region Properties

        public string LiveErrorMessage
        {
            get { return _liveErrorMessage; }
            set
            {
                if (_liveErrorMessage != value)
                {
                    _liveErrorMessage = value;
                    NotifyPropertyChanged("LiveErrorMessage");
                }
            }
        }

        public bool IsBroadcasting
        {
            get 
            { 
                if (ScoringEngineGlobal.BroadcastWorker == null)
                {
                    return false;
                }

                return ScoringEngineGlobal.BroadcastWorker.IsBroadcasting; 
            }
            // Any assignment toggles broadcasting from the worker's current state, and the
            // assigned value is not read. The change notification comes later, when the worker
            // raises StatusChanged. With no broadcast worker, the setter does nothing and the
            // getter reports false.
            set 
            {
                if (ScoringEngineGlobal.BroadcastWorker == null)
                {
                    return;
                }

                if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
                {
                    TurnOnBroadcasting();
                }
                else
                {
                    TurnOffBroadcasting();
                }
            }
        }

        public bool IsAutoStart
        {
            get { return ScoringEngineGlobal.BroadcastIsAutoStart; }
            set
            {
                if (ScoringEngineGlobal.BroadcastIsAutoStart != value)
                {
                    ScoringEngineGlobal.BroadcastIsAutoStart = value;
                    NotifyPropertyChanged("IsAutoStart");
                }
            }
        }

        /// <summary>
        /// Lowest interval accepted by ValidateProperty: 100 when the global unlock flag is set,
        /// otherwise 500.
        /// </summary>
        public long GPSUpdateMillisecondsMinimum
        {
            get
            {
                if (ScoringEngineGlobal.IsGPSUpdateMillisecondsUnlocked)
                {
                    return 100;
                }

                return 500;
            }
        }

        public long GPSUpdateMilliseconds
        {
            get
            {
                return ScoringEngineGlobal.GPSUpdateMilliseconds;
            }
            // Values below the minimum are still stored; ValidateProperty only reports them
            // through IDataErrorInfo. OnSettingsChange runs after the notification on each real
            // change.
            set
            {
                if (ScoringEngineGlobal.GPSUpdateMilliseconds != value)
                {
                    ScoringEngineGlobal.GPSUpdateMilliseconds = value;
                    NotifyPropertyChanged("GPSUpdateMilliseconds");

                    ScoringEngineGlobal.OnSettingsChange();
                }
            }
        }

        public bool IsTrackPortalWebAddressVisibile => ScoringEngineGlobal.IsTrackPortalWebAddressVisibile;

        /// <summary>
        /// These addresses are computed on each read, and nothing in this class raises change
        /// notifications for them, so a binding picks up new global values only when it reads
        /// again.
        /// </summary>
        public String TrackPortalLiveWebAddress => $"{ScoringEngineGlobal.TrackPortalWebAddress}/live";

        public String OBSStreamKey => $"calnomex_Camera1_{ScoringEngineGlobal.Account.ID}";

        public String OBSGraphicsURL => $"{TrackPortalLiveWebAddress}/cg/";

        public string RaceResultsErrorMessage
        {
            get { return _raceResultsErrorMessage; }
            set
            {
                if (_raceResultsErrorMessage != value)
                {
                    _raceResultsErrorMessage = value;
                    NotifyPropertyChanged("RaceResultsErrorMessage");
                }
            }
        }

        public long CloudSyncsInitially
        {
            get { return _cloudSyncsInitially; }
            set
            {
                if (_cloudSyncsInitially != value)
                {
                    _cloudSyncsInitially = value;
                    NotifyPropertyChanged("CloudSyncsInitially");
                }
            }
        }

        public long CloudSyncsCompleted
        {
            get { return _cloudSyncsCompleted; }
            set
            {
                if (_cloudSyncsCompleted != value)
                {
                    _cloudSyncsCompleted = value;
                    NotifyPropertyChanged("CloudSyncsCompleted");
                }
            }
        }

        /// <summary>
        /// Setting the width rescales both bar segments at once, so the bars follow the size the
        /// view reports.
        /// </summary>
        public long ProgressBarWidth
        {
            get { return _progressBarWidth; }
            set
            {
                if (_progressBarWidth != value)
                {
                    _progressBarWidth = value;
                    NotifyPropertyChanged("ProgressBarWidth");

                    CalculateCloudSyncsWidth();
                }
            }
        }

        public long ProgressBarCompletedPlusInProgressWidth
        {
            get { return _progressBarCompletedPlusInProgressWidth; }
            set
            {
                if (_progressBarCompletedPlusInProgressWidth != value)
                {
                    _progressBarCompletedPlusInProgressWidth = value;
                    NotifyPropertyChanged("ProgressBarCompletedPlusInProgressWidth");
                }
            }
        }

        public string ProgressBarCompletedPlusInProgressColor
        {
            get { return _progressBayCompletedPlusInProgressColor; }
            set
            {
                if (_progressBayCompletedPlusInProgressColor != value)
                {
                    _progressBayCompletedPlusInProgressColor = value;
                    NotifyPropertyChanged("ProgressBarCompletedPlusInProgressColor");
                }
            }
        }

        public long ProgressBarCompletedWidth
        {
            get { return _progressBarCompletedWidth; }
            set
            {
                if (_progressBarCompletedWidth != value)
                {
                    _progressBarCompletedWidth = value;
                    NotifyPropertyChanged("ProgressBarCompletedWidth");
                }
            }
        }

        /// <summary>
        /// Writes go to the cloud worker with no notification here; the view is told through the
        /// worker's SyncSpeedUpdate event, handled below.
        /// </summary>
        public int SyncSpeed
        {
            get 
            {
                return ScoringEngineGlobal.CloudWorker.SyncSpeed;
            }
            set 
            {
                if (ScoringEngineGlobal.CloudWorker.SyncSpeed != value)
                {
                    ScoringEngineGlobal.CloudWorker.SyncSpeed = value;
                }
            }
        }

        /// <summary>
        /// Turning the option on also resumes a cloud worker that is off for racing; turning it off
        /// leaves the worker's state alone.
        /// </summary>
        public bool IsSyncingDuringRacing
        {
            get { return ScoringEngineGlobal.IsSyncingDuringRacing; }
            set
            {
                if (ScoringEngineGlobal.IsSyncingDuringRacing != value)
                {
                    ScoringEngineGlobal.IsSyncingDuringRacing = value;

                    NotifyPropertyChanged("IsSyncingDuringRacing");

                    if (ScoringEngineGlobal.CloudWorker?.IsOffForRacing == true)
                    {
                        if (value == true)
                        {
                            ScoringEngineGlobal.CloudWorker.IsOffForRacing = false;
                        }
                    }
                }
            }
        }

        public string TrackPortalRaceResultsWebAddress => $"{ScoringEngineGlobal.TrackPortalWebAddress}/events";

        public bool IsResyncCurrentEventAvailable
        {
            get { return _isResyncCurrentEventAvailable; }
            set
            {
                if (_isResyncCurrentEventAvailable != value)
                {
                    _isResyncCurrentEventAvailable = value;
                    NotifyPropertyChanged("IsResyncCurrentEventAvailable");
                }
            }
        }

        public bool PartnersIsErrorState
        {
            get { return _partnersIsErrorState; }
            set
            {
                if (_partnersIsErrorState != value)
                {
                    _partnersIsErrorState = value;
                    NotifyPropertyChanged("PartnersIsErrorState");
                }
            }
        }

        public CalneVoViewModel CalneVoViewModel
        {
            get { return _calneVoViewModel; }
            set
            {
                if (_calneVoViewModel != value)
                {
                    _calneVoViewModel = value;
                    NotifyPropertyChanged("CalneVoViewModel");
                }
            }
        }

        #endregion
        #region Commands

        private CommandStub _getHelpCommand;
        public ICommand GetHelpCommand
        {
            get
            {
                // Create command stub on first access.
                if (_getHelpCommand == null)
                {
                    _getHelpCommand = new CommandStub();
                    _getHelpCommand.OnExecuting += new CommandStub.ExecutingEventHandler(getHelpCommand_OnExecuting);
                }

                return _getHelpCommand;
            }
        }

        /// <summary>
        /// Opens the help view through the global navigation hook, with no options.
        /// </summary>
        private void getHelpCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Help, null);
        }

        private CommandStub _reSyncEventCommand;
        public ICommand ReSyncEventCommand
        {
            get
            {
                // Create command stub on first access.
                if (_reSyncEventCommand == null)
                {
                    _reSyncEventCommand = new CommandStub();
                    _reSyncEventCommand.OnExecuting += new CommandStub.ExecutingEventHandler(reSyncEventCommand_OnExecuting);
                }

                return _reSyncEventCommand;
            }
        }

        /// <summary>
        /// Does nothing without a selected event. Between the waiting and available requests, it
        /// saves the worker's sync speed and sets it to 1 while the event's items are queued for
        /// resync, then restores it. The counters are reset so the bar starts a new run, with the
        /// baseline taken as the pending count after queuing and completed set to zero.
        /// </summary>
        private void reSyncEventCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return;
            }
            
            ScoringEngineGlobal.OnWaitingRequest();

            int cloudSyncSpeed;

            cloudSyncSpeed = ScoringEngineGlobal.CloudWorker.SyncSpeed;

            ScoringEngineGlobal.CloudWorker.SyncSpeed = 1;

            CloudHelper.ResyncEventItems(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);

            CloudSyncsInitially = CloudHelper.GetCloudSyncsLeft();
            CloudSyncsCompleted = 0;
            _cloudSyncsLeft = _cloudSyncsInitially;
            _cloudSyncsInProgress = ScoringEngineGlobal.CloudWorker.CloudSyncsInProgress;
            CalculateCloudSyncsWidth();
            SetStatusPlusStatusColors();

            ScoringEngineGlobal.CloudWorker.SyncSpeed = cloudSyncSpeed;

            ScoringEngineGlobal.ShowInformationMessage("Re-Sync Event", "The re-syncing of the event has been initiated.");

            ScoringEngineGlobal.OnAvailableRequest();
        }

        private CommandStub _reSyncDriversCommand;
        public ICommand ReSyncDriversCommand
        {
            get
            {
                // Create command stub on first access.
                if (_reSyncDriversCommand == null)
                {
                    _reSyncDriversCommand = new CommandStub();
                    _reSyncDriversCommand.OnExecuting += new CommandStub.ExecutingEventHandler(reSyncDriversCommand_OnExecuting);
                }

                return _reSyncDriversCommand;
            }
        }

        /// <summary>
        /// Same sequence as the event resync, but it queues driver items and needs no selected
        /// event.
        /// </summary>
        private void reSyncDriversCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            int cloudSyncSpeed;

            cloudSyncSpeed = ScoringEngineGlobal.CloudWorker.SyncSpeed;

            ScoringEngineGlobal.CloudWorker.SyncSpeed = 1;

            CloudHelper.ResyncDriverItems(ScoringEngineGlobal.DataManager);

            CloudSyncsInitially = CloudHelper.GetCloudSyncsLeft();
            CloudSyncsCompleted = 0;
            _cloudSyncsLeft = _cloudSyncsInitially;
            _cloudSyncsInProgress = ScoringEngineGlobal.CloudWorker.CloudSyncsInProgress;
            CalculateCloudSyncsWidth();
            SetStatusPlusStatusColors();

            ScoringEngineGlobal.CloudWorker.SyncSpeed = cloudSyncSpeed;

            ScoringEngineGlobal.ShowInformationMessage("Re-Sync Drivers", "The re-syncing of the event has been initiated.");

            ScoringEngineGlobal.OnAvailableRequest();
        }

        private CommandStub _reSyncEverythingCommand;
        public ICommand ReSyncEverythingCommand
        {
            get
            {
                // Create command stub on first access.
                if (_reSyncEverythingCommand == null)
                {
                    _reSyncEverythingCommand = new CommandStub();
                    _reSyncEverythingCommand.OnExecuting += new CommandStub.ExecutingEventHandler(reSyncEverythingCommand_OnExecuting);
                }

                return _reSyncEverythingCommand;
            }
        }

        /// <summary>
        /// Same sequence again, queuing every item for resync.
        /// </summary>
        private void reSyncEverythingCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            int cloudSyncSpeed;

            cloudSyncSpeed = ScoringEngineGlobal.CloudWorker.SyncSpeed;

            ScoringEngineGlobal.CloudWorker.SyncSpeed = 1;

            CloudHelper.ResyncAllItems(ScoringEngineGlobal.DataManager);

            CloudSyncsInitially = CloudHelper.GetCloudSyncsLeft();
            CloudSyncsCompleted = 0;
            _cloudSyncsLeft = _cloudSyncsInitially;
            _cloudSyncsInProgress = ScoringEngineGlobal.CloudWorker.CloudSyncsInProgress;
            CalculateCloudSyncsWidth();
            SetStatusPlusStatusColors();

            ScoringEngineGlobal.CloudWorker.SyncSpeed = cloudSyncSpeed;

            ScoringEngineGlobal.ShowInformationMessage("Re-Sync Everything", "The re-syncing of all cloud data as been initiated.");

            ScoringEngineGlobal.OnAvailableRequest();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize runs first, while the sync counters are still zero. The counters then take
        /// their baseline from the current pending count, and the widths and colour are recomputed
        /// before the worker events are attached.
        /// </summary>
        public FenteToViewModel()
        {
            Initialize();

            // The global workers keep this instance reachable through these handlers until
            // NavigateAway removes them.
            ScoringEngineGlobal.BroadcastWorker.StatusChanged += BroadcastWorker_StatusChanged;

            _cloudSyncsInitially = CloudHelper.GetCloudSyncsLeft();
            _cloudSyncsCompleted = 0;
            _cloudSyncsLeft = _cloudSyncsInitially;
            _cloudSyncsInProgress = ScoringEngineGlobal.CloudWorker.CloudSyncsInProgress;
            CalculateCloudSyncsWidth();
            SetStatusPlusStatusColors();
            ScoringEngineGlobal.CloudWorker.StatusChanged += CloudWorker_StatusChanged;
            ScoringEngineGlobal.CloudWorker.SyncUpdate += CloudWorker_SyncUpdate;
            ScoringEngineGlobal.CloudWorker.SyncSpeedUpdate += CloudWorker_SyncSpeedUpdate;
        }

        #endregion
        #region Methods

        /// <summary>
        /// False whenever there is no partner view model; otherwise mirrors its error flag, with a
        /// notification only on change.
        /// </summary>
        public void PartnerStatusChanged()
        {
            PartnersIsErrorState = _calneVoViewModel != null && _calneVoViewModel.IsErrorState;
        }

        public void NavigateTo(object viewNavigationOptions)
        {

        }

        public void RefreshTo()
        {

        }

        /// <summary>
        /// Detaches each handler attached in the constructor. NavigateTo and RefreshTo attach
        /// nothing again, so an instance reused after this no longer follows worker events.
        /// </summary>
        public void NavigateAway()
        {
            ScoringEngineGlobal.BroadcastWorker.StatusChanged -= BroadcastWorker_StatusChanged;
            ScoringEngineGlobal.CloudWorker.StatusChanged -= CloudWorker_StatusChanged;
            ScoringEngineGlobal.CloudWorker.SyncUpdate -= CloudWorker_SyncUpdate;
            ScoringEngineGlobal.CloudWorker.SyncSpeedUpdate -= CloudWorker_SyncSpeedUpdate;
        }

        /// <summary>
        /// Writes the fields directly, so no notifications fire for them; the resync flag reflects
        /// the event selected at this moment.
        /// </summary>
        private void Initialize()
        {
            _isResyncCurrentEventAvailable = ScoringEngineGlobal.SelectedEvent != null;
            _calneVoViewModel = new(this);

            BroadcastWorkerStatusChanged();
            CloudWorkerStatusChanged();
            PartnerStatusChanged();
        }

        /// <summary>
        /// Broadcasting starts only when practice is running or an event is selected; otherwise an
        /// error message is shown and nothing starts.
        /// </summary>
        private void TurnOnBroadcasting()
        {
            if ((ScoringEngineGlobal.IsPracticeRunning == false) && (ScoringEngineGlobal.SelectedEvent == null))
            {
                ScoringEngineGlobal.ShowErrorMessage("Broadcast ON Error", "Broadcasting can not be turned on unless practice is running or an event is selected.");
                return;
            }

            LiveDataHelper.StartLiveData(showErrorPrompt: true);
        }

        private void TurnOffBroadcasting()
        {
            ScoringEngineGlobal.BroadcastWorker.BroadcastStop();
        }

        /// <summary>
        /// Raises IsBroadcasting so bindings read the worker's state again, then copies its error
        /// message.
        /// </summary>
        private void BroadcastWorkerStatusChanged()
        {
            NotifyPropertyChanged("IsBroadcasting");
            LiveErrorMessage = ScoringEngineGlobal.BroadcastWorker.ErrorMessage;
        }

        /// <summary>
        /// Recomputes the colour and widths from the worker's current state and copies its error
        /// message, which notifies only when the text changed.
        /// </summary>
        private void CloudWorkerStatusChanged()
        {
            SetStatusPlusStatusColors();
            CalculateCloudSyncsWidth();

            RaceResultsErrorMessage = ScoringEngineGlobal.CloudWorker.ErrorMessage;
        }

        /// <summary>
        /// Cloudy gives white, Offline gives red and any other status gives yellow for the
        /// completed-plus-in-progress segment.
        /// </summary>
        private void SetStatusPlusStatusColors()
        {
            switch (ScoringEngineGlobal.CloudWorker.CloudStatus)
            {
                case TorteRex.Cloud.Objects.Enums.CloudStatus.Cloudy:
                    {
                        ProgressBarCompletedPlusInProgressColor = "White";
                    }
                    break;
                case TorteRex.Cloud.Objects.Enums.CloudStatus.Offline:
                    {
                        ProgressBarCompletedPlusInProgressColor = "Red";
                    }
                    break;
                default:
                    {
                        ProgressBarCompletedPlusInProgressColor = "Yellow";
                    }
                    break;
            }

            NotifyPropertyChanged("LiveErrorMessage");
        }

        /// <summary>
        /// Widths are floor(count / baseline × total width), computed in decimal so the ratio keeps
        /// its fraction. For example, a baseline of 200 with 50 left, 10 in progress and width 300
        /// gives completed 150, a completed width of 225, a completed-plus-in-progress width of 240
        /// and 75 percent. A zero baseline means nothing was pending, so both segments fill the bar
        /// and the percentage is 100.
        /// </summary>
        private void CalculateCloudSyncsWidth()
        {
            CloudSyncsCompleted = _cloudSyncsInitially - _cloudSyncsLeft;

            // Completed goes negative when more items are pending than at the baseline, such as
            // 120 left against 100; the baseline is then read again from CloudHelper and completed
            // recomputed.
            if (CloudSyncsCompleted < 0)
            {
                CloudSyncsInitially = CloudHelper.GetCloudSyncsLeft();
                CloudSyncsCompleted = _cloudSyncsInitially - _cloudSyncsLeft;
            }

            if (ScoringEngineGlobal.CloudWorker.CloudStatus == TorteRex.Cloud.Objects.Enums.CloudStatus.Cloudy)
            {
                ProgressBarCompletedPlusInProgressWidth = 0;

                if (_cloudSyncsInitially != 0)
                {
                    ProgressBarCompletedWidth = (long)Math.Floor((decimal)_cloudSyncsCompleted / _cloudSyncsInitially * _progressBarWidth);
                }
                else
                {
                    ProgressBarCompletedWidth = 0;
                }
            }

            if (_cloudSyncsInitially == 0)
            {
                _percentageComplete = 100;

                ProgressBarCompletedPlusInProgressWidth = ProgressBarWidth;
                ProgressBarCompletedWidth = ProgressBarWidth;
                return;
            }

            _percentageComplete = (long)Math.Floor((decimal)_cloudSyncsCompleted / _cloudSyncsInitially * 100);

            ProgressBarCompletedPlusInProgressWidth = (long)Math.Floor(((decimal)(_cloudSyncsCompleted + _cloudSyncsInProgress) / _cloudSyncsInitially) * _progressBarWidth);
            ProgressBarCompletedWidth = (long)Math.Floor((decimal)_cloudSyncsCompleted / _cloudSyncsInitially * _progressBarWidth);
        }

        #endregion

        #region ViewModel Event Handling

        /// <summary>
        /// Dispatcher.Invoke runs the update synchronously on the application's dispatcher thread,
        /// where the bound properties change, and the thread raising the event waits for it.
        /// </summary>
        private void BroadcastWorker_StatusChanged(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.Invoke(() => BroadcastWorkerStatusChanged());
        }

        private void CloudWorker_StatusChanged(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.Invoke(() => CloudWorkerStatusChanged());
        }

        /// <summary>
        /// Copies the worker's latest in-progress and remaining counts on the dispatcher thread
        /// before rescaling the bars.
        /// </summary>
        private void CloudWorker_SyncUpdate(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.Invoke((() =>
            {
                _cloudSyncsInProgress = ScoringEngineGlobal.CloudWorker.CloudSyncsInProgress;
                _cloudSyncsLeft = ScoringEngineGlobal.CloudWorker.CloudSyncsLeft;
                CalculateCloudSyncsWidth();
            }));
        }

        /// <summary>
        /// Only raises the notification; SyncSpeed reads its value from the worker.
        /// </summary>
        private void CloudWorker_SyncSpeedUpdate(object sender, EventArgs e)
        {
            NotifyPropertyChanged("SyncSpeed");
        }

        #endregion
        #region IDataErrorInfo Members

        /// <summary>
        /// No object-level error is reported; per-property errors come from the indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        #endregion
        #region Validation

        /// <summary>
        /// Only GPSUpdateMilliseconds is checked, and every other name returns an empty string,
        /// meaning valid. The limit follows the same unlock flag as GPSUpdateMillisecondsMinimum.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string validationError = string.Empty;

            if (propertyName == "GPSUpdateMilliseconds")
            {
                if (ScoringEngineGlobal.IsGPSUpdateMillisecondsUnlocked == true)
                {
                    if (GPSUpdateMilliseconds < 100)
                    {
                        validationError = $"Refresh interval must be 100ms or greater";
                    }
                }
                else if (GPSUpdateMilliseconds < 500)
                {
                    validationError = $"Refresh interval must be 500ms or greater";
                }
            }

            return validationError;
        }

        #endregion
    }
}
