/*
 * Drives the launch window's login screen. It shows a loading state, restores saved settings and
 * wires client and cloud worker events, then lets the user connect to the service by IP address
 * and password. LoadPasswordBoxView must be called first: it stores the password box and runs
 * InitialLoad, which creates the timer, reset events and event handlers that later steps use. The
 * connect handler starts Connect and Login on pool tasks and blocks on two ManualResetEvents set
 * by the ClientWorker handlers, with each wait limited to LOGIN_TIMEOUT. With automatic login on,
 * a 500 ms timer calls the same connect handler once more than five seconds have passed, while a
 * cloud version check can enable the update download command.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using TorteRex.Cloud.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.RaceVision.ViewModel.Interfaces;

namespace TorteRex.RaceVision.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo so bindings can validate the IP address through the indexer and
    /// Error members below.
    /// </summary>
    public class LaunchWindowViewModel : ViewModelBase, IPasswordBoxViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Seconds the automatic login waits after InitialLoad before connecting, checked against
        /// _isAutomaticallyLoginStartDateTime by the timer handler.
        /// </summary>
        private const int AUTOMATIC_LOGIN_TIMEOUT_SECONDS = 5;
        /// <summary>
        /// In milliseconds. It is turned into a 5 second TimeSpan for each of the two WaitOne
        /// calls, so one full attempt can block for up to about 10 seconds.
        /// </summary>
        private const int LOGIN_TIMEOUT = 5000; //Wait 5 seconds for the connect and the login to succeed.
        /// <summary>
        /// Created in the constructor from the current synchronization context, so the
        /// version-check work it starts runs on the thread that built this object.
        /// </summary>
        private TaskFactory _uiTaskFactory;
        private bool _isSoftwareUpdateAvailable = false;
        private string _softwareUpdateDownloadURL = null!;
        private bool _isPleaseWaitVisible = false;
        private string _pleaseWaitMessage = null!;
        private bool _isLoginFormVisible = false;
        private bool _ipAddressFocus = false;
        private IPasswordBoxView _passwordBoxView = null!;
        /// <summary>
        /// Signalled by ClientWorker_Connected and waited on by the connect handler. As a
        /// manual-reset event, it stays set until the next attempt resets it.
        /// </summary>
        private System.Threading.ManualResetEvent _connectionSuccessResetEvent = null!;
        private System.Threading.ManualResetEvent _loginResponseResetEvent = null!;
        /// <summary>
        /// Holds the last response captured by ClientWorker_LoginResponse, read by the connect
        /// handler after its login wait succeeds.
        /// </summary>
        private LoginResponse _loginResponse = null!;
        private DateTime _isAutomaticallyLoginStartDateTime;
        /// <summary>
        /// Static, so this one field is shared across instances; InitialLoad replaces it with a new
        /// timer each time it runs.
        /// </summary>
        private static System.Timers.Timer? _isAutomaticallyLoginAutoReconnectTimer;
        /// <summary>
        /// Set when close is requested; from then on the client worker event handlers ignore
        /// further events.
        /// </summary>
        private bool _isClosing = false;
        private bool _isCloseButtonVisible = false;
        private bool _isButtonRowVisible = false;
        private CommandStub? _closeCommand;
        private CommandStub? _softwareUpdateDownloadCommand;
        private CommandStub? _connectCommand;
        public string VersionNumberWithRevisionIfNotZero
        {
            get
            {
                return RaceVisionGlobal.VersionNumberWithRevisionIfNotZero;
            }
        }
        public bool IsSoftwareUpdateAvailable
        {
            get
            {
                return _isSoftwareUpdateAvailable;
            }
            set
            {
                if (_isSoftwareUpdateAvailable != value)
                {
                    _isSoftwareUpdateAvailable = value;
                    NotifyPropertyChanged("IsSoftwareUpdateAvailable");
                }
            }
        }
        public bool IsPleaseWaitVisible
        {
            get
            {
                return _isPleaseWaitVisible;
            }
            set
            {
                if (_isPleaseWaitVisible != value)
                {
                    _isPleaseWaitVisible = value;
                    NotifyPropertyChanged("IsPleaseWaitVisible");
                }
            }
        }
        public string PleaseWaitMessage
        {
            get
            {
                return _pleaseWaitMessage;
            }
            set
            {
                if (_pleaseWaitMessage != value)
                {
                    _pleaseWaitMessage = value;
                    NotifyPropertyChanged("PleaseWaitMessage");
                }
            }
        }
        public bool IsLoginFormVisible
        {
            get
            {
                return _isLoginFormVisible;
            }
            set
            {
                if (_isLoginFormVisible != value)
                {
                    _isLoginFormVisible = value;
                    NotifyPropertyChanged("IsLoginFormVisible");
                }
            }
        }
        /// <summary>
        /// Unlike the other setters this one has no equality check, so assigning the same value
        /// still raises a notification.
        /// </summary>
        public bool IPAddressFocus
        {
            get
            {
                return _ipAddressFocus;
            }
            set
            {
                _ipAddressFocus = value;
                NotifyPropertyChanged("IPAddressFocus");
            }
        }
        /// <summary>
        /// Reads and writes the global setting directly, so the entered address is shared with the
        /// rest of the application.
        /// </summary>
        public string IPAddress
        {
            get
            {
                return RaceVisionGlobal.IPAddress;
            }
            set
            {
                if (RaceVisionGlobal.IPAddress != value)
                {
                    RaceVisionGlobal.IPAddress = value;
                    NotifyPropertyChanged("IPAddress");
                }
            }
        }
        public bool IsAutomaticallyLogin
        {
            get
            {
                return RaceVisionGlobal.IsAutomaticallyLogin;
            }
            set
            {
                if (RaceVisionGlobal.IsAutomaticallyLogin != value)
                {
                    RaceVisionGlobal.IsAutomaticallyLogin = value;
                    NotifyPropertyChanged("IsAutomaticallyLogin");
                }
            }
        }
        public bool IsRememberPassword
        {
            get
            {
                return RaceVisionGlobal.IsRememberPassword;
            }
            set
            {
                if (RaceVisionGlobal.IsRememberPassword != value)
                {
                    RaceVisionGlobal.IsRememberPassword = value;
                    NotifyPropertyChanged("IsRememberPassword");
                }
            }
        }
        public bool IsCloseButtonVisible
        {
            get
            {
                return _isCloseButtonVisible;
            }
            set
            {
                if (_isCloseButtonVisible != value)
                {
                    _isCloseButtonVisible = value;
                    NotifyPropertyChanged("IsCloseButtonVisible");
                }
            }
        }
        public bool IsButtonRowVisible
        {
            get
            {
                return _isButtonRowVisible;
            }
            set
            {
                if (_isButtonRowVisible != value)
                {
                    _isButtonRowVisible = value;
                    NotifyPropertyChanged("IsButtonRowVisible");
                }
            }
        }
        /// <summary>
        /// Must be constructed on a thread with a synchronization context, since
        /// FromCurrentSynchronizationContext captures the calling thread's context and throws if
        /// there is none.
        /// </summary>
        public LaunchWindowViewModel() : base()
        {
            _uiTaskFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Entry point for the view: InitialLoad uses _passwordBoxView, so the box has to be stored
        /// before it runs.
        /// </summary>
        public void LoadPasswordBoxView(IPasswordBoxView passwordBoxView)
        {
            _passwordBoxView = passwordBoxView;
            InitialLoad();
        }
        /// <summary>
        /// Copies the box contents into the global password on each change, so the global setting
        /// follows the typed text.
        /// </summary>
        public void PasswordChanged()
        {
            RaceVisionGlobal.Password = _passwordBoxView.Password;
        }
        private void InitialLoad()
        {
            // Cleared so the event handlers accept connect and login events again for this load.
            _isClosing = false;
            try
            {
                //Hide close button so they can't elect to close until we're all done loading.
                IsCloseButtonVisible = false;
                IsPleaseWaitVisible = true;
                PleaseWaitMessage = "Loading Database";
                IsLoginFormVisible = false;
                IsButtonRowVisible = false;
                //Load last defaults, namely fetch the Password
                _passwordBoxView.Password = RaceVisionGlobal.Password;
                //Setup the automatic login autoreconnect timer
                _isAutomaticallyLoginAutoReconnectTimer = new System.Timers.Timer();
                // Fires every 500 ms, and each tick only checks elapsed time. The real delay is
                // therefore AUTOMATIC_LOGIN_TIMEOUT_SECONDS rounded up to a following tick,
                // roughly 5 to 5.5 seconds.
                _isAutomaticallyLoginAutoReconnectTimer.Interval = 500;
                _isAutomaticallyLoginAutoReconnectTimer.Elapsed += _isAutomaticallyLoginAutoReconnectTimer_Elapsed;
                if (RaceVisionGlobal.IsAutomaticallyLogin)
                {
                    //If we're logging in automatically we want to start the timer so that we will automatically login after a nice short timeout, and they have a chance to disable the automatic login if they want
                    _isAutomaticallyLoginStartDateTime = DateTime.Now;
                    _isAutomaticallyLoginAutoReconnectTimer.Start();
                }
                //Hook events from the ClientWorker so we can know if we are connected or not (handle hangs)
                RaceVisionGlobal.ClientWorker.Connected += ClientWorker_Connected;
                RaceVisionGlobal.ClientWorker.LoginResponse += ClientWorker_LoginResponse;
                //Setup the local variable to handling causing synchronization to connect and login with timeouts
                _connectionSuccessResetEvent = new System.Threading.ManualResetEvent(false);
                _loginResponseResetEvent = new System.Threading.ManualResetEvent(false);
                // The bound properties read global settings, so these notifications make the view
                // re-read the current global values.
                NotifyPropertyChanged("IPAddress");
                _passwordBoxView.Password = RaceVisionGlobal.Password;
                NotifyPropertyChanged("IsAutomaticallyLogin");
                NotifyPropertyChanged("IsRememberPassword");
                //Wire up to update the version information text box once the cloudworker gives us back a response that we can query
                RaceVisionGlobal.CloudWorker.VersionCheckReceived += CloudWorker_VersionCheckReceived;
                //Trigger the cloud to respond in kind with a version check (offline is o.k.)
                RaceVisionGlobal.CloudWorker.RequestUpdateCheck();
            }
            catch (Exception anyException)
            {
                // Any setup failure is shown as a message, and the finally block still reveals the
                // login form.
                RaceVisionGlobal.OnShowErrorMessage("Initialize Error", anyException.ToString());
            }
            finally
            {
                // Runs on success and failure alike, undoing the loading state set at the top and
                // focusing the IP address field.
                IsCloseButtonVisible = true;
                IsPleaseWaitVisible = false;
                PleaseWaitMessage = string.Empty;
                IsLoginFormVisible = true;
                IsButtonRowVisible = true;
                IPAddressFocus = true;
            }
        }
        #region Commands
        /// <summary>
        /// Created on first access and then cached, so the handler is attached once per command
        /// object.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new CommandStub();
                    _closeCommand.OnExecuting += closeCommand_OnExecuting;
                }
                return _closeCommand;
            }
        }
        private void closeCommand_OnExecuting(object parameter)
        {
            // Set before raising the closing request so late connect or login events are ignored.
            _isClosing = true;
            RaceVisionGlobal.OnClosingRequest();
        }
        public ICommand SoftwareUpdateDownloadCommand
        {
            get
            {
                if (_softwareUpdateDownloadCommand == null)
                {
                    _softwareUpdateDownloadCommand = new CommandStub();
                    _softwareUpdateDownloadCommand.OnExecuting += softwareUpdateDownloadCommand_OnExecuting;
                }
                return _softwareUpdateDownloadCommand;
            }
        }
        private void softwareUpdateDownloadCommand_OnExecuting(object parameter)
        {
            // Does nothing until a version check has found a newer release and stored its URL.
            if (_isSoftwareUpdateAvailable == false)
            {
                return;
            }
            string message = string.Format(@"A RaceVision software update is available.  Download the upgrade as soon as possible to get all the latest features!  Would you like to go download it now ({0})?", _softwareUpdateDownloadURL);
            if (RaceVisionGlobal.OnShowYesNoQuestionMessage("Software Update Available", message) == true)
            {
                try
                {
                    RaceVisionGlobal.OnOpenBrowser(_softwareUpdateDownloadURL);
                }
                catch (System.ComponentModel.Win32Exception ce)
                {
                    //https://stackoverflow.com/questions/906597/catching-error-of-no-registered-file-type-to-launch-filename
                    if (ce.ErrorCode == -2147467259)
                    {
                        RaceVisionGlobal.OnShowErrorMessage("Error Opening Browser", ce.Message);
                    }
                }
                catch (Exception anyException)
                {
                    RaceVisionGlobal.OnShowErrorMessage("Error Opening Browser", anyException.ToString());
                }
            }
        }
        public ICommand ConnectCommand
        {
            get
            {
                if (_connectCommand == null)
                {
                    _connectCommand = new CommandStub();
                    _connectCommand.OnExecuting += connectCommand_OnExecuting;
                }
                return _connectCommand;
            }
        }
        private void connectCommand_OnExecuting(object parameter)
        {
            // The error returns below restore the pointer cursor before leaving.
            RaceVisionGlobal.OnShowWaitingCursor();
            // Stopped first so the automatic timer does not start another attempt after this one;
            // the null-forgiving operator relies on InitialLoad having created the timer.
            _isAutomaticallyLoginAutoReconnectTimer!.Stop();
            // ValidateProperty returns an empty string for a valid address, so any message aborts
            // before Parse, which would throw on bad input.
            if (ValidateProperty("IPAddress") != string.Empty)
            {
                RaceVisionGlobal.OnShowErrorMessage("Service IP Address Error", "A valid IP address is required to login.");
                RaceVisionGlobal.OnShowPointerCursor();
                return;
            }
            IPAddress ipAddress = System.Net.IPAddress.Parse(IPAddress);
            //Call connect, which on the primary thread happens asynchronously via VAL: Connected is called if successful connect and it sets the _connectionSuccessResetEvent
            _connectionSuccessResetEvent.Reset();
            System.Threading.Tasks.Task.Run(() => RaceVisionGlobal.ClientWorker.Connect(ipAddress.ToString()));
            // Blocks the calling thread for up to LOGIN_TIMEOUT. WaitOne returns false on timeout,
            // which is reported as a connection failure.
            bool isSuccessfulConnect = _connectionSuccessResetEvent.WaitOne(new TimeSpan(0, 0, 0, 0, LOGIN_TIMEOUT)); //Wait 5 seconds to connect!
            if (isSuccessfulConnect == false)
            {
                RaceVisionGlobal.OnShowErrorMessage("Connect Error", "RaceVision was not able to connect to TorteRex.  Be sure the TorteRex Service is running at the address provided and try again.");
                RaceVisionGlobal.OnShowPointerCursor();
                return;
            }
            //Call login, which on the primary thread happens asynchronously via VAL: Login() returns a bool true/false
            _loginResponseResetEvent.Reset();
            // Sends the password currently in the box. The response is stored in _loginResponse
            // before _loginResponseResetEvent is set.
            System.Threading.Tasks.Task.Run(() => RaceVisionGlobal.ClientWorker.Login(_passwordBoxView.Password, true, null, System.Environment.MachineName, ApplicationType.RaceVision, ClientOperatingSystem.UnknownOrLeaveDisabled));
            // A timeout here means no login response arrived. That differs from a rejected login,
            // which is handled below.
            bool isValidLogin = _loginResponseResetEvent.WaitOne(new TimeSpan(0, 0, 0, 0, LOGIN_TIMEOUT)); //Wait 5 seconds to login!
            if (isValidLogin == false)
            {
                RaceVisionGlobal.OnShowErrorMessage("Connect Error", "RaceVision was not able to login to TorteRex.  Be sure the TorteRex Service is running at the address provided and try again.");
                RaceVisionGlobal.OnShowPointerCursor();
                return;
            }
            // A response event with a null payload leaves nothing to inspect, so the attempt ends
            // here.
            if (_loginResponse == null)
            {
                return;
            }
            if (_loginResponse.IsLoginAccepted == false)
            {
                RaceVisionGlobal.OnShowErrorMessage("Login Failure", _loginResponse.Error);
                RaceVisionGlobal.OnShowPointerCursor();
                return;
            }
            // Only after an accepted login is the typed password saved and the past-initial-login
            // flag set, ahead of the launch request.
            RaceVisionGlobal.Password = _passwordBoxView.Password;
            RaceVisionGlobal.IsPastInitialLogin = true;
            RaceVisionGlobal.OnShowPointerCursor();
            RaceVisionGlobal.OnLaunchRequest();

        }
        #endregion
        #region Custom Logic
        private void _isAutomaticallyLoginAutoReconnectTimer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            // Example: with ticks every 500 ms, the tick near 5.0 s after the start may not yet
            // exceed 5 seconds, so the connect runs on that tick or on the one near 5.5 s.
            if (DateTime.Now.Subtract(_isAutomaticallyLoginStartDateTime).TotalSeconds > AUTOMATIC_LOGIN_TIMEOUT_SECONDS)
            {
                connectCommand_OnExecuting(null!);
            }
        }
        private void ClientWorker_Connected(object? sender, EventArgs e)
        {
            // After close is requested the event is ignored, and a waiting connect handler runs
            // into its timeout.
            if (_isClosing)
            {
                return;
            }
            _connectionSuccessResetEvent.Set();
        }
        private void ClientWorker_LoginResponse(object? sender, EventArgs e)
        {
            if (_isClosing)
            {
                return;
            }
            // The event arrives as plain EventArgs. The cast expects a
            // ClientResponseEventArgs<LoginResponse>, and any other type throws
            // InvalidCastException.
            ClientResponseEventArgs<LoginResponse> clientResponseEventArgs = (ClientResponseEventArgs<LoginResponse>)(object)e;
            _loginResponse = clientResponseEventArgs.Response!; //So we know if login was successful or not after the event is fired!
            // Set only after _loginResponse is stored, so the waiting connect handler reads this
            // response.
            _loginResponseResetEvent.Set();
        }
        private void CloudWorker_VersionCheckReceived(object? sender, EventArgs e)
        {
            // Marshals the work onto the context captured in the constructor, so the property
            // change and the URL update happen there.
            _uiTaskFactory.StartNew(() =>
            {
                // A direct cast throws on a different type rather than yielding null, so the null
                // check below only covers a null argument.
                VersionCheckEventArgs versionCheckEventArgs = (VersionCheckEventArgs)(object)e;
                if (versionCheckEventArgs == null)
                {
                    return;
                }
                TorteRex.Cloud.Objects.Methods.TorteRexVersionGetCurrent.TorteRexVersionGetCurrentResponse? torteRexDownloadGetLatestReleaseResponse = versionCheckEventArgs.TorteRexVersionGetCurrentResponse;
                if (torteRexDownloadGetLatestReleaseResponse == null)
                {
                    return;
                }
                Version currentVersion = RaceVisionGlobal.GetVersion();
                Version cloudVersion = new((int)torteRexDownloadGetLatestReleaseResponse.major, (int)torteRexDownloadGetLatestReleaseResponse.minor, (int)torteRexDownloadGetLatestReleaseResponse.build, (int)torteRexDownloadGetLatestReleaseResponse.revision);
                if (currentVersion.CompareTo(cloudVersion) < 0)
                {
                    IsSoftwareUpdateAvailable = true;
                    // The download command reads both the flag and this URL.
                    _softwareUpdateDownloadURL = torteRexDownloadGetLatestReleaseResponse.download_url;
                }
            }
            );
        }
        #endregion
        #region Validation
        /// <summary>
        /// Reports no object-level error; per-property errors come from the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Called by data binding with a property name. An empty string means valid, and any other
        /// text is the message to display.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                #pragma warning disable CS8603 // Possible null reference return.
                return this.ValidateProperty(propertyName);
                #pragma warning restore CS8603 // Possible null reference return.
            }
        }
        /// <summary>
        /// Only IPAddress is checked, and any other property name returns an empty string. Example:
        /// a parseable IPv4 or IPv6 string passes, while text such as abc returns the invalid
        /// message.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string errorMessage = string.Empty;
            if (propertyName == "IPAddress")
            {
                // Only a null value gets the provided message. An empty string goes on to TryParse
                // and is reported as invalid.
                if (IPAddress == null)
                {
                    errorMessage = "IP Address must be provided";
                }
                else
                {
                    // The parsed value is discarded; only the TryParse result matters here.
                    IPAddress ipAddress = System.Net.IPAddress.None;
                    if (!System.Net.IPAddress.TryParse(IPAddress, out ipAddress!))
                    {
                        errorMessage = "IP Address must be valid";
                    }
                }
            }
            return errorMessage;
        }
        #endregion
    }
}
