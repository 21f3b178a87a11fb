/*
 * Backs the device-center screen by exposing the shared DeviceCenterManager's state (running flag,
 * device connections, modules and connection counters) and the module settings kept in
 * ScoringEngineGlobal as bindable properties. Setters write the new value back to the global, and
 * for the RIDE and race-light modules they also push it into the live module. The constructor
 * calls Initialize, which fills the serial port list, preselects the first module and subscribes
 * to three manager events; NavigateAway removes those subscriptions again. Manager events become
 * PropertyChanged notifications, and connection changes are first moved onto the application
 * dispatcher. Commands are built lazily on first read, and IDataErrorInfo validates the two
 * file-output fields.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Besides INotifyPropertyChanged from ViewModelBase, implements the navigation hooks of
    /// IScoringEngineViewModel, IPasswordBoxViewModel and IDataErrorInfo. Under
    /// IPasswordBoxViewModel the validation password is pushed into and read back from an
    /// IPasswordBoxView object, not a bound property. Under IDataErrorInfo the view can ask for
    /// per-property error text.
    /// </summary>
    public class DeviceCenterViewModel : ViewModelBase, IScoringEngineViewModel, IPasswordBoxViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Device connection picked in the connection list; DisconnectSelectedCommand acts on it
        /// and does nothing while it is null.
        /// </summary>
        private IDeviceConnection _selectedDeviceConnection;
        /// <summary>
        /// Serial port choices offered to the view; PopulatePortList replaces the whole collection
        /// each time rather than editing it in place.
        /// </summary>
        private ObservableCollection<string> _portNames;
        /// <summary>
        /// Module picked in the module list; IsActive and ErrorMessage read through it, so both
        /// become false or null when nothing is selected.
        /// </summary>
        private IModule _selectedModule;
        /// <summary>
        /// Text typed for a broadcast; it is only stored here and sent when BroadcastMessageCommand
        /// runs.
        /// </summary>
        private string _broadcastMessage;
        /// <summary>
        /// When false, a broadcast passes zero seconds instead of MessageTimeoutSeconds; Initialize
        /// starts it at false.
        /// </summary>
        private bool _isMessageTimeoutEnabled;
        /// <summary>
        /// Seconds sent with a broadcast while the timeout is enabled; Initialize sets it to 120.
        /// </summary>
        private int _messageTimeoutSeconds;

        // Fields...
        private CommandStub _disconnectSelectedCommand;

        /// <summary>
        /// Like every command field below, stays null until its public ICommand getter is first
        /// read, then keeps the same instance with one handler attached.
        /// </summary>
        private CommandStub _refreshCOMPortListCommand;

        private CommandStub _rMonitorModuleRefreshCommand;

        private CommandStub _multiLoopTimingModuleResetSettingsCommand;

        private CommandStub _clearRIDEModulePortName;

        private CommandStub _broadcastMessageCommand;

        private CommandStub _clearMessageCommand;

        private CommandStub _lorreFenFilePathOpenDialog;

        /// <summary>
        /// The three commands after this one send Start, Finish and Off statuses to the race-light
        /// module, if one exists.
        /// </summary>
        private CommandStub _clearRaceLightModulePortName;
        private CommandStub _raceLightStartCommand;
        private CommandStub _raceLightFinishCommand;
        private CommandStub _raceLightCancelCommand;

        #region Constructors...
        /// <summary>
        /// Each new instance subscribes to the manager's events in Initialize and stays subscribed
        /// until NavigateAway runs.
        /// </summary>
        public DeviceCenterViewModel()
        {
            Initialize();
        }
        #endregion Constructors...

        #region Properties...
        /// <summary>
        /// The setter ignores the incoming value and toggles based on the manager's real state. If
        /// modules are stopped, any set tries to start them; if they are running, any set tries to
        /// stop them, possibly after a confirmation. The Turn methods raise IsDeviceCenterRunning
        /// themselves, so the getter reports the actual outcome even when starting is refused or
        /// stopping is cancelled.
        /// </summary>
        public bool IsDeviceCenterRunning
        {
            get { return ScoringEngineGlobal.DeviceCenterManager.IsModulesStarted; }
            set
            {
                if (ScoringEngineGlobal.DeviceCenterManager.IsModulesStarted == false)
                {
                    TurnOnDeviceCenter();
                }
                else
                {
                    TurnOffDeviceCenter();
                }
                // Starting or stopping can change what the module list shows, so it is refreshed
                // whatever the outcome.
                NotifyPropertyChanged("Modules");
            }
        }

        /// <summary>
        /// Same toggle pattern as IsDeviceCenterRunning: the value passed in is ignored, and the
        /// current global flag decides whether auto start is turned on or off.
        /// </summary>
        public bool IsAutoStart
        {
            get { return ScoringEngineGlobal.DeviceCenterIsAutoStart; }
            set
            {
                if (ScoringEngineGlobal.DeviceCenterIsAutoStart == false)
                {
                    TurnOnAutoStart();
                }
                else
                {
                    TurnOffAutoStart();
                }
            }
        }

        /// <summary>
        /// Asks NetworkHelper on every read with no caching, so WebURL and RaceBoardWebURL always
        /// use the address current at the time they are read.
        /// </summary>
        public string IPAddress
        {
            get { return NetworkHelper.GetLocalIPAddress(); }
        }

        /// <summary>
        /// Joins every local address except the one shown by IPAddress, separated by a comma and a
        /// space. For example, with addresses A, B and C and IPAddress returning B, the result is
        /// "A, C". It is empty when the machine has only the primary address.
        /// </summary>
        public string IPAddresses
        {
            get
            {
                var ipAddresses = NetworkHelper.GetLocalIPAddresses();
                var result = string.Empty;
                foreach (var ipAddress in ipAddresses)
                {
                    // IPAddress is re-read from NetworkHelper on each loop pass, not captured once
                    // before the loop.
                    if (ipAddress != IPAddress)
                    {
                        // A separator goes in only before the second and later kept addresses, so
                        // the result never starts or ends with a comma.
                        if (result != string.Empty)
                        {
                            result = result + ", ";
                        }
                        result = result + ipAddress;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the manager's own collection, so additions and removals made by the manager
        /// reach the view through the collection's change events.
        /// </summary>
        public ObservableCollection<IDeviceConnection> DeviceConnections
        {
            get { return ScoringEngineGlobal.DeviceCenterManager.DeviceConnections; }
        }

        /// <summary>
        /// Compares by reference, so picking the same connection again raises no notification.
        /// </summary>
        public IDeviceConnection SelectedDeviceConnection
        {
            get { return _selectedDeviceConnection; }
            set
            {
                if (_selectedDeviceConnection != value)
                {
                    _selectedDeviceConnection = value;
                    NotifyPropertyChanged("SelectedDeviceConnection");
                }
            }
        }

        /// <summary>
        /// The manager's live module collection; NotifyConnectionChanges also calls RefreshAll on
        /// each module in it.
        /// </summary>
        public ObservableCollection<IModule> Modules
        {
            get { return ScoringEngineGlobal.DeviceCenterManager.Modules; }
        }

        /// <summary>
        /// IsActive and ErrorMessage are derived from the selected module, so they are raised
        /// alongside the selection itself.
        /// </summary>
        public IModule SelectedModule
        {
            get { return _selectedModule; }
            set
            {
                if (_selectedModule != value)
                {
                    _selectedModule = value;
                    NotifyPropertyChanged("SelectedModule");
                    NotifyPropertyChanged("IsActive");
                    NotifyPropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises PortNames, which makes the view rebind to the new list.
        /// </summary>
        public ObservableCollection<string> PortNames
        {
            get { return _portNames; }
            set
            {
                if (value != _portNames)
                {
                    _portNames = value;
                    NotifyPropertyChanged("PortNames");
                }
            }
        }

        /// <summary>
        /// The four connection counters have no notification of their own; NotifyConnectionChanges
        /// raises all of them when the manager reports ConnectionsChanged.
        /// </summary>
        public long IncomingConnections
        {
            get
            {
                return ScoringEngineGlobal.DeviceCenterManager.ServiceModule.IncomingConnections;
            }
        }

        public long GuestConnections
        {
            get
            {
                return ScoringEngineGlobal.DeviceCenterManager.ServiceModule.GuestConnections;
            }
        }

        public long ValidatedConnections
        {
            get
            {
                return ScoringEngineGlobal.DeviceCenterManager.ServiceModule.ValidatedConnections;
            }
        }

        public long ChildConnections
        {
            get
            {
                return ScoringEngineGlobal.DeviceCenterManager.ServiceModule.ChildConnections;
            }
        }

        /// <summary>
        /// The three allowed-connection limits write straight to the globals and notify on every
        /// set, even when the value is unchanged.
        /// </summary>
        public long ServiceModuleAllowedGuestConnections
        {
            get
            {
                return ScoringEngineGlobal.ServiceModuleAllowedGuestConnections;
            }
            set
            {
                ScoringEngineGlobal.ServiceModuleAllowedGuestConnections = value;
                NotifyPropertyChanged("ServiceModuleAllowedGuestConnections");
            }
        }

        public long ServiceModuleAllowedValidatedConnections
        {
            get
            {
                return ScoringEngineGlobal.ServiceModuleAllowedValidatedConnections;
            }
            set
            {
                ScoringEngineGlobal.ServiceModuleAllowedValidatedConnections = value;
                NotifyPropertyChanged("ServiceModuleAllowedValidatedConnections");
            }
        }
        public long ServiceModuleAllowedChildConnections
        {
            get
            {
                return ScoringEngineGlobal.ServiceModuleAllowedChildConnections;
            }
            set
            {
                ScoringEngineGlobal.ServiceModuleAllowedChildConnections = value;
                NotifyPropertyChanged("ServiceModuleAllowedChildConnections");
            }
        }

        /// <summary>
        /// Changes of text notify only when the string actually differs.
        /// </summary>
        public string BroadcastMessage
        {
            get
            {
                return _broadcastMessage;
            }
            set
            {
                if (_broadcastMessage != value)
                {
                    _broadcastMessage = value;
                    NotifyPropertyChanged("BroadcastMessage");
                }
            }
        }

        public bool IsMessageTimeoutEnabled
        {
            get
            {
                return _isMessageTimeoutEnabled;
            }
            set
            {
                if (_isMessageTimeoutEnabled != value)
                {
                    _isMessageTimeoutEnabled = value;
                    NotifyPropertyChanged("IsMessageTimeoutEnabled");
                }
            }
        }

        public int MessageTimeoutSeconds
        {
            get
            {
                return _messageTimeoutSeconds;
            }
            set
            {
                if (_messageTimeoutSeconds != value)
                {
                    _messageTimeoutSeconds = value;
                    NotifyPropertyChanged("MessageTimeoutSeconds");
                }
            }
        }

        /// <summary>
        /// Stores the port name in the global and also hands it to the manager's live RIDE module,
        /// so a change applies to that module at once and not only to saved settings.
        /// </summary>
        public string RIDEModulePortName
        {
            get
            {
                return ScoringEngineGlobal.RIDEModulePortName;
            }
            set
            {
                ScoringEngineGlobal.RIDEModulePortName = value;
                NotifyPropertyChanged("RIDEModulePortName");

                ScoringEngineGlobal.DeviceCenterManager.RIDEModule.SerialPortName = value;
            }
        }

        /// <summary>
        /// Only the global changes here; nothing in this class pushes the port number into a
        /// running module.
        /// </summary>
        public long RMonitorModulePortNumber
        {
            get
            {
                return ScoringEngineGlobal.RMonitorModulePortNumber;
            }
            set
            {
                if (ScoringEngineGlobal.RMonitorModulePortNumber != value)
                {
                    ScoringEngineGlobal.RMonitorModulePortNumber = value;
                    NotifyPropertyChanged("RMonitorModulePortNumber");
                }
            }
        }

        /// <summary>
        /// Multi-loop timing port, stored in the global; the equality check avoids a notification
        /// when the value is unchanged.
        /// </summary>
        public long MultiLoopTimingModulePortNumber
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModulePortNumber;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModulePortNumber != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModulePortNumber = value;
                    NotifyPropertyChanged("MultiLoopTimingModulePortNumber");
                }
            }
        }

        /// <summary>
        /// Each multi-loop repeat-interval property from here on follows this pattern.
        /// MultiLoopTimingModuleResetSettingsCommand writes through these setters, so a reset
        /// stores and notifies each interval that really changes.
        /// </summary>
        public long MultiLoopTimingModuleHeartbeatRecordRepeatSeconds
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModuleHeartbeatRecordRepeatSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModuleHeartbeatRecordRepeatSeconds != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModuleHeartbeatRecordRepeatSeconds = value;
                    NotifyPropertyChanged("MultiLoopTimingModuleHeartbeatRecordRepeatSeconds");
                }
            }
        }

        public long MultiLoopTimingModuleCompleteLapResultsRepeatSeconds
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModuleCompleteLapResultsRepeatSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModuleCompleteLapResultsRepeatSeconds != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModuleCompleteLapResultsRepeatSeconds = value;
                    NotifyPropertyChanged("MultiLoopTimingModuleCompleteLapResultsRepeatSeconds");
                }
            }
        }

        public long MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds = value;
                    NotifyPropertyChanged("MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds");
                }
            }
        }

        public long MultiLoopTimingModuleFlagInformationRepeatSeconds
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModuleFlagInformationRepeatSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModuleFlagInformationRepeatSeconds != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModuleFlagInformationRepeatSeconds = value;
                    NotifyPropertyChanged("MultiLoopTimingModuleFlagInformationRepeatSeconds");
                }
            }
        }

        public long MultiLoopTimingModuleInvalidLapInformationRepeatSeconds
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModuleInvalidLapInformationRepeatSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModuleInvalidLapInformationRepeatSeconds != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModuleInvalidLapInformationRepeatSeconds = value;
                    NotifyPropertyChanged("MultiLoopTimingModuleInvalidLapInformationRepeatSeconds");
                }
            }
        }

        public long MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds = value;
                    NotifyPropertyChanged("MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds");
                }
            }
        }

        public long MultiLoopTimingModuleCurrentRunInformationRepeatSeconds
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModuleCurrentRunInformationRepeatSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModuleCurrentRunInformationRepeatSeconds != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModuleCurrentRunInformationRepeatSeconds = value;
                    NotifyPropertyChanged("MultiLoopTimingModuleCurrentRunInformationRepeatSeconds");
                }
            }
        }

        public long MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds = value;
                    NotifyPropertyChanged("MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds");
                }
            }
        }

        public long MultiLoopTimingModuleAnnouncementInformationRepeatSeconds
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModuleAnnouncementInformationRepeatSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModuleAnnouncementInformationRepeatSeconds != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModuleAnnouncementInformationRepeatSeconds = value;
                    NotifyPropertyChanged("MultiLoopTimingModuleAnnouncementInformationRepeatSeconds");
                }
            }
        }

        public long MultiLoopTimingModuleVersionInformationRepeatSeconds
        {
            get
            {
                return ScoringEngineGlobal.MultiLoopTimingModuleVersionInformationRepeatSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.MultiLoopTimingModuleVersionInformationRepeatSeconds != value)
                {
                    ScoringEngineGlobal.MultiLoopTimingModuleVersionInformationRepeatSeconds = value;
                    NotifyPropertyChanged("MultiLoopTimingModuleVersionInformationRepeatSeconds");
                }
            }
        }

        /// <summary>
        /// Like the other LorreFen settings, this is stored in the global only and notifies when it
        /// changes.
        /// </summary>
        public long LorreFenRefreshSeconds
        {
            get
            {
                return ScoringEngineGlobal.LorreFenRefreshSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.LorreFenRefreshSeconds != value)
                {
                    ScoringEngineGlobal.LorreFenRefreshSeconds = value;
                    NotifyPropertyChanged("LorreFenRefreshSeconds");
                }
            }
        }

        /// <summary>
        /// Number of decimal places for seconds, kept as a long in the global.
        /// </summary>
        public long LorreFenSecondsDecimalPlacesToDisplay
        {
            get
            {
                return ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay;
            }
            set
            {
                if (ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay != value)
                {
                    ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay = value;
                    NotifyPropertyChanged("LorreFenSecondsDecimalPlacesToDisplay");
                }
            }
        }

        /// <summary>
        /// Where the LorreFen output goes; changes notify only when the enum value differs.
        /// </summary>
        public DeviceCenter.LorreFen.Objects.Enums.LorreFenOutputLocationType LorreFenOutputLocationType
        {
            get
            {
                return ScoringEngineGlobal.LorreFenOutputLocationType;
            }
            set
            {
                if (ScoringEngineGlobal.LorreFenOutputLocationType != value)
                {
                    ScoringEngineGlobal.LorreFenOutputLocationType = value;
                    NotifyPropertyChanged("LorreFenOutputLocationType");
                }
            }
        }

        /// <summary>
        /// Checked by ValidateProperty, which flags it whenever the folder does not exist.
        /// LorreFenFilePathOpenDialog fills it from a folder picker.
        /// </summary>
        public string LorreFenFilePath
        {
            get
            {
                return ScoringEngineGlobal.LorreFenFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.LorreFenFilePath != value)
                {
                    ScoringEngineGlobal.LorreFenFilePath = value;
                    NotifyPropertyChanged("LorreFenFilePath");
                }
            }
        }

        /// <summary>
        /// Checked by ValidateProperty, which flags a null or empty name.
        /// </summary>
        public string LorreFenFileName
        {
            get
            {
                return ScoringEngineGlobal.LorreFenFileName;
            }
            set
            {
                if (ScoringEngineGlobal.LorreFenFileName != value)
                {
                    ScoringEngineGlobal.LorreFenFileName = value;
                    NotifyPropertyChanged("LorreFenFileName");
                    // LorreFenURL is built from the file name, so a name change must also
                    // announce the URL.
                    NotifyPropertyChanged("LorreFenURL");
                }
            }
        }

        /// <summary>
        /// Built on every read from a fixed storage location plus the account ID and the current
        /// LorreFen file name. The file-name setter raises it, because this class raises no
        /// notification when the account changes.
        /// </summary>
        public string LorreFenURL
        {
            get
            {
                return $"https://s3.us-east-1.amazonaws.com/assets.eventfiles.example/event_files/{ScoringEngineGlobal.Account.ID}/{ScoringEngineGlobal.LorreFenFileName}";
            }
        }

        /// <summary>
        /// Reports false whenever the manager has no race-light module, instead of failing on the
        /// missing module.
        /// </summary>
        public bool RaceLightIsSerialPortConnected
        {
            get
            {
                return ScoringEngineGlobal.DeviceCenterManager.RaceLightModule?.IsSerialPortConnected ?? false;
            }
        }

        /// <summary>
        /// Always stores the name in the global so the setting survives even with no race-light
        /// module. The live module is updated only when it exists.
        /// </summary>
        public string RaceLightPortName
        {
            get
            {
                return ScoringEngineGlobal.RaceLightModulePortName;
            }
            set
            {
                ScoringEngineGlobal.RaceLightModulePortName = value;
                NotifyPropertyChanged("RaceLightPortName");

                if (ScoringEngineGlobal.DeviceCenterManager.RaceLightModule != null)
                    ScoringEngineGlobal.DeviceCenterManager.RaceLightModule.SerialPortName = value;
            }
        }

        /// <summary>
        /// The delay, start and finish millisecond settings share the port name's rule: the global
        /// always takes the value, and the module only when it exists.
        /// </summary>
        public long RaceLightDelayMilliseconds
        {
            get
            {
                return ScoringEngineGlobal.RaceLightModuleDelayMilliseconds;
            }
            set
            {
                ScoringEngineGlobal.RaceLightModuleDelayMilliseconds = value;
                NotifyPropertyChanged("RaceLightDelayMilliseconds");
                if (ScoringEngineGlobal.DeviceCenterManager.RaceLightModule != null)
                    ScoringEngineGlobal.DeviceCenterManager.RaceLightModule.DelayMilliseconds = value;
            }
        }

        public long RaceLightStartMilliseconds
        {
            get
            {
                return ScoringEngineGlobal.RaceLightModuleStartMilliseconds;
            }
            set
            {
                ScoringEngineGlobal.RaceLightModuleStartMilliseconds = value;
                NotifyPropertyChanged("RaceLightStartMilliseconds");
                if (ScoringEngineGlobal.DeviceCenterManager.RaceLightModule != null)
                    ScoringEngineGlobal.DeviceCenterManager.RaceLightModule.StartMilliseconds = value;
            }
        }

        public long RaceLightFinishMilliseconds
        {
            get
            {
                return ScoringEngineGlobal.RaceLightModuleFinishMilliseconds;
            }
            set
            {
                ScoringEngineGlobal.RaceLightModuleFinishMilliseconds = value;
                NotifyPropertyChanged("RaceLightFinishMilliseconds");
                if (ScoringEngineGlobal.DeviceCenterManager.RaceLightModule != null)
                    ScoringEngineGlobal.DeviceCenterManager.RaceLightModule.FinishMilliseconds = value;
            }
        }

        /// <summary>
        /// Joins the http scheme, the primary local address and the web module port with a colon;
        /// WebPortNumber's setter raises it because the port is part of the text.
        /// </summary>
        public string WebURL
        {
            get { return $"http://{IPAddress}:{ScoringEngineGlobal.WebModulePortNumber}"; }
        }

        /// <summary>
        /// Writes and notifies on every set, then raises WebURL, which is derived from this port.
        /// </summary>
        public long WebPortNumber
        {
            get
            {
                return ScoringEngineGlobal.WebModulePortNumber;
            }
            set
            {
                ScoringEngineGlobal.WebModulePortNumber = value;
                NotifyPropertyChanged("WebPortNumber");
                NotifyPropertyChanged("WebURL");
            }
        }

        /// <summary>
        /// Same construction as WebURL, but uses the race-board web module's port.
        /// </summary>
        public string RaceBoardWebURL
        {
            get { return $"http://{IPAddress}:{ScoringEngineGlobal.RaceBoardWebModulePortNumber}"; }
        }

        /// <summary>
        /// Also raises RaceBoardWebURL, since that address is derived from this port number.
        /// </summary>
        public long RaceBoardWebPortNumber
        {
            get
            {
                return ScoringEngineGlobal.RaceBoardWebModulePortNumber;
            }
            set
            {
                ScoringEngineGlobal.RaceBoardWebModulePortNumber = value;
                NotifyPropertyChanged("RaceBoardWebPortNumber");
                NotifyPropertyChanged("RaceBoardWebURL");
            }
        }

        /// <summary>
        /// False when no module is selected; refreshed on selection changes and on the manager's
        /// status and error events.
        /// </summary>
        public bool IsActive
        {
            get { return _selectedModule?.IsActive ?? false; }
        }

        /// <summary>
        /// Null when no module is selected, so the view shows nothing in that case.
        /// </summary>
        public string ErrorMessage
        {
            get { return _selectedModule?.ErrorMessage; }
        }
        #endregion Properties...

        #region Methods...
        /// <summary>
        /// Does no work on arrival; subscription to the manager happens once, in the constructor.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
        }

        public void RefreshTo()
        {
        }

        /// <summary>
        /// Removes the three handlers attached in Initialize, so the manager's events stop reaching
        /// this instance and no longer hold a reference to it.
        /// </summary>
        public void NavigateAway()
        {
            ScoringEngineGlobal.DeviceCenterManager.StatusChanged -= DeviceCenterManager_StatusChanged;
            ScoringEngineGlobal.DeviceCenterManager.ConnectionsChanged -= DeviceCenterManager_ConnectionsChanged;
            ScoringEngineGlobal.DeviceCenterManager.ErrorOccurred -= DeviceCenterManager_ErrorOccurred;
        }

        /// <summary>
        /// Set by LoadPasswordBoxView; PasswordChanged reads the password from it.
        /// </summary>
        IPasswordBoxView _passwordBoxView;
        /// <summary>
        /// Stores the view and fills its password box with the saved validation password, so the
        /// box shows the current setting when it loads.
        /// </summary>
        public void LoadPasswordBoxView(IPasswordBoxView passwordBoxView)
        {
            _passwordBoxView = passwordBoxView;
            _passwordBoxView.Password = ScoringEngineGlobal.ServiceModuleValidationPassword;
        }

        /// <summary>
        /// Copies the box's password into the global only while the current view type is
        /// DeviceCenter; at any other time it returns and leaves the stored password as it was. It
        /// relies on LoadPasswordBoxView having supplied the view first.
        /// </summary>
        public void PasswordChanged()
        {
            if (ScoringEngineGlobal.CurrentScoringEngineViewType != Enums.ScoringEngineViewType.DeviceCenter) return;
            ScoringEngineGlobal.ServiceModuleValidationPassword = _passwordBoxView.Password;
        }

        /// <summary>
        /// Sets fields directly rather than through properties, so no notifications are raised
        /// before the view is bound.
        /// </summary>
        private void Initialize()
        {
            _isMessageTimeoutEnabled = false;
            _messageTimeoutSeconds = 120;
            // Builds the port list through the PortNames setter, which raises its notification.
            PopulatePortList();
            // The null-conditional Count gives null for a missing collection, and null > 0 is
            // false, so both a null and an empty module list skip the preselection.
            if (ScoringEngineGlobal.DeviceCenterManager.Modules?.Count > 0)
            {
                _selectedModule = ScoringEngineGlobal.DeviceCenterManager.Modules[0];
            }
            // The subscriptions are added only here, and NavigateAway takes them away again.
            ScoringEngineGlobal.DeviceCenterManager.StatusChanged += DeviceCenterManager_StatusChanged;
            ScoringEngineGlobal.DeviceCenterManager.ConnectionsChanged += DeviceCenterManager_ConnectionsChanged;
            ScoringEngineGlobal.DeviceCenterManager.ErrorOccurred += DeviceCenterManager_ErrorOccurred;
        }

        /// <summary>
        /// Rescans the machine's serial ports and puts an empty entry first, so "no port" can be
        /// chosen. For example, with ports COM1 and COM3 present the list becomes "", "COM1",
        /// "COM3".
        /// </summary>
        private void PopulatePortList()
        {
            var result = new ObservableCollection<string>();
            result.Add(string.Empty);
            var portNames = SerialPort.GetPortNames();
            foreach (var portName in portNames)
            {
                result.Add(portName);
            }
            PortNames = result;
        }

        /// <summary>
        /// Returns early with a dialog when the plan forbids the device center; in that case
        /// IsDeviceCenterRunning is not raised here. A failure inside StartModules is shown as an
        /// error message, and the running flag is then raised so the view reads back the manager's
        /// real state.
        /// </summary>
        private void TurnOnDeviceCenter()
        {
            if (PlanTypeHelper.IsDeviceCenterAllowed() == false)
            {
                PlanTypeHelper.ShowDeviceCenterNotAllowedDialog();
                return;
            }

            try
            {
                ScoringEngineGlobal.DeviceCenterManager.StartModules();
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("TorteRex Service ON Error", ex.Message);
            }
            NotifyPropertyChanged("IsDeviceCenterRunning");
        }

        /// <summary>
        /// Asks for confirmation only when devices are connected, and includes their count in the
        /// prompt. Declining returns from inside the try, which skips the final notification. An
        /// exception from ShutdownModules is shown as an error, and the running flag is raised
        /// afterwards.
        /// </summary>
        private void TurnOffDeviceCenter()
        {
            try
            {
                if (DeviceConnections.Count > 0)
                {
                    if (ScoringEngineGlobal.ShowYesNoWarningMessage("TorteRex Service OFF", $"You have {DeviceConnections.Count} device(s) connected.  Turning the service off will disconnect those users.  Are you sure?") == false) return;
                }
                ScoringEngineGlobal.DeviceCenterManager.ShutdownModules();
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("TorteRex Service OFF Error", ex.Message);
            }
            NotifyPropertyChanged("IsDeviceCenterRunning");
        }

        /// <summary>
        /// Shares TurnOnDeviceCenter's plan check: when the plan does not allow it, the dialog is
        /// shown and the flag stays off.
        /// </summary>
        private void TurnOnAutoStart()
        {
            if (PlanTypeHelper.IsDeviceCenterAllowed() == false)
            {
                PlanTypeHelper.ShowDeviceCenterNotAllowedDialog();
                return;
            }

            ScoringEngineGlobal.DeviceCenterIsAutoStart = true;
            NotifyPropertyChanged("IsAutoStart");
        }

        /// <summary>
        /// Turning auto start off needs no plan check; it clears the global and notifies.
        /// </summary>
        private void TurnOffAutoStart()
        {
            ScoringEngineGlobal.DeviceCenterIsAutoStart = false;
            NotifyPropertyChanged("IsAutoStart");
        }

        /// <summary>
        /// Raises every connection-derived property and the two collections, then asks each module
        /// to refresh its own bound values. It runs on the dispatcher thread because
        /// DeviceCenterManager_ConnectionsChanged invokes it there.
        /// </summary>
        private void NotifyConnectionChanges()
        {
            NotifyPropertyChanged("IncomingConnections");
            NotifyPropertyChanged("GuestConnections");
            NotifyPropertyChanged("ValidatedConnections");
            NotifyPropertyChanged("ChildConnections");
            NotifyPropertyChanged("DeviceConnections");
            NotifyPropertyChanged("Modules");
            foreach (var module in Modules)
            {
                module.RefreshAll();
            }
        }
        #endregion Methods...

        #region Command Properties/Handlers...
        public ICommand DisconnectSelectedCommand
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_disconnectSelectedCommand == null)
                {
                    _disconnectSelectedCommand = new CommandStub();
                    _disconnectSelectedCommand.OnExecuting += disconnectSelectedCommand_OnExecuting;
                }
                return _disconnectSelectedCommand;
            }
        }

        /// <summary>
        /// Does nothing with no selection. Otherwise it names the device and its IP in a yes/no
        /// prompt and disconnects only on yes.
        /// </summary>
        private void disconnectSelectedCommand_OnExecuting(object parameter)
        {
            if (_selectedDeviceConnection != null)
            {
                if (ScoringEngineGlobal.ShowYesNoWarningMessage("Disconnect Selected", $"Are you sure you want to disconnect {_selectedDeviceConnection.DeviceName} ({_selectedDeviceConnection.IPAddress})?"))
                {
                    ScoringEngineGlobal.DeviceCenterManager.Disconnect(_selectedDeviceConnection);
                }
            }
        }

        public ICommand RefreshCOMPortListCommand
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_refreshCOMPortListCommand == null)
                {
                    _refreshCOMPortListCommand = new CommandStub();
                    _refreshCOMPortListCommand.OnExecuting += refreshCOMPortListCommand_OnExecuting;
                }
                return _refreshCOMPortListCommand;
            }
        }

        /// <summary>
        /// Rescans the ports and replaces the collection, which picks up devices plugged in after
        /// the view opened.
        /// </summary>
        private void refreshCOMPortListCommand_OnExecuting(object parameter)
        {
            PopulatePortList();
        }

        public ICommand RMonitorModuleRefreshCommand
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_rMonitorModuleRefreshCommand == null)
                {
                    _rMonitorModuleRefreshCommand = new CommandStub();
                    _rMonitorModuleRefreshCommand.OnExecuting += rMonitorModuleRefreshCommand_OnExecuting;
                }
                return _rMonitorModuleRefreshCommand;
            }
        }

        /// <summary>
        /// Passes a null argument to the manager's refresh request; the null-conditional skips the
        /// call when the manager is null.
        /// </summary>
        private void rMonitorModuleRefreshCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.DeviceCenterManager?.OnRefreshRequested(null);
        }

        public ICommand MultiLoopTimingModuleResetSettingsCommand
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_multiLoopTimingModuleResetSettingsCommand == null)
                {
                    _multiLoopTimingModuleResetSettingsCommand = new CommandStub();
                    _multiLoopTimingModuleResetSettingsCommand.OnExecuting += multiLoopTimingModuleResetSettingsCommand_OnExecuting;
                }
                return _multiLoopTimingModuleResetSettingsCommand;
            }
        }

        /// <summary>
        /// Resets each multi-loop interval through its public setter, so each value is stored in
        /// the global and, where it changed, raised to the view. The heartbeat goes back to 1
        /// second and the announcement and version intervals to 60.
        /// </summary>
        private void multiLoopTimingModuleResetSettingsCommand_OnExecuting(object parameter)
        {
            MultiLoopTimingModuleHeartbeatRecordRepeatSeconds = 1;
            MultiLoopTimingModuleCompleteLapResultsRepeatSeconds = 20;
            MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds = 30;
            MultiLoopTimingModuleFlagInformationRepeatSeconds = 20;
            MultiLoopTimingModuleInvalidLapInformationRepeatSeconds = 40;
            MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds = 15;
            MultiLoopTimingModuleCurrentRunInformationRepeatSeconds = 40;
            MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds = 40;
            MultiLoopTimingModuleAnnouncementInformationRepeatSeconds = 60;
            MultiLoopTimingModuleVersionInformationRepeatSeconds = 60;
        }

        public ICommand ClearRIDEModulePortName
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_clearRIDEModulePortName == null)
                {
                    _clearRIDEModulePortName = new CommandStub();
                    _clearRIDEModulePortName.OnExecuting += clearRIDEModulePortName_OnExecuting;
                }
                return _clearRIDEModulePortName;
            }
        }

        /// <summary>
        /// Goes through the property setter so the live RIDE module also receives the empty name,
        /// not just the global.
        /// </summary>
        private void clearRIDEModulePortName_OnExecuting(object parameter)
        {
            RIDEModulePortName = string.Empty;
        }

        public ICommand BroadcastMessageCommand
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_broadcastMessageCommand == null)
                {
                    _broadcastMessageCommand = new CommandStub();
                    _broadcastMessageCommand.OnExecuting += broadcastMessageCommand_OnExecuting;
                }
                return _broadcastMessageCommand;
            }
        }

        /// <summary>
        /// Sends the stored text with zero seconds while the timeout is off, otherwise with
        /// MessageTimeoutSeconds. For example, with the timeout enabled and left at its initial
        /// 120, the broadcast carries 120.
        /// </summary>
        private void broadcastMessageCommand_OnExecuting(object parameter)
        {
            var displaySeconds = 0;
            if (IsMessageTimeoutEnabled)
            {
                displaySeconds = MessageTimeoutSeconds;
            }
            ServiceHelper.BroadcastMessageResponse(_broadcastMessage, displaySeconds);
        }

        public ICommand ClearMessageCommand
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_clearMessageCommand == null)
                {
                    _clearMessageCommand = new CommandStub();
                    _clearMessageCommand.OnExecuting += clearMessageCommand_OnExecuting;
                }
                return _clearMessageCommand;
            }
        }

        /// <summary>
        /// Uses the same broadcast call with empty text and zero seconds.
        /// </summary>
        private void clearMessageCommand_OnExecuting(object parameter)
        {
            ServiceHelper.BroadcastMessageResponse(string.Empty, 0);
        }

        public ICommand LorreFenFilePathOpenDialog
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_lorreFenFilePathOpenDialog == null)
                {
                    _lorreFenFilePathOpenDialog = new CommandStub();
                    _lorreFenFilePathOpenDialog.OnExecuting += lorreFenFilePathOpenDialog_OnExecuting;
                }
                return _lorreFenFilePathOpenDialog;
            }
        }

        /// <summary>
        /// Opens a Windows Forms folder picker and changes LorreFenFilePath only when the user
        /// confirms with OK; cancelling leaves the path as it was.
        /// </summary>
        private void lorreFenFilePathOpenDialog_OnExecuting(object parameter)
        {
            var folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            var result = folderDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                LorreFenFilePath = folderDialog.SelectedPath;
            }
        }

        public ICommand ClearRaceLightModulePortName
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_clearRaceLightModulePortName == null)
                {
                    _clearRaceLightModulePortName = new CommandStub();
                    _clearRaceLightModulePortName.OnExecuting += clearRaceLightModulePortName_OnExecuting;
                }
                return _clearRaceLightModulePortName;
            }
        }

        /// <summary>
        /// Goes through the property setter so a present race-light module also receives the empty
        /// port name.
        /// </summary>
        private void clearRaceLightModulePortName_OnExecuting(object parameter)
        {
            RaceLightPortName = string.Empty;
        }

        public ICommand RaceLightStartCommand
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_raceLightStartCommand == null)
                {
                    _raceLightStartCommand = new CommandStub();
                    _raceLightStartCommand.OnExecuting += raceLightStartCommand_OnExecuting;
                }
                return _raceLightStartCommand;
            }
        }

        /// <summary>
        /// SetStatus takes an int, so the status enum value is cast. The null-conditional makes
        /// this, Finish and Cancel do nothing when no race-light module exists.
        /// </summary>
        private void raceLightStartCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.DeviceCenterManager.RaceLightModule?.SetStatus((int)DeviceCenter.RaceLight.Module.StatusType.Start);
        }

        public ICommand RaceLightFinishCommand
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_raceLightFinishCommand == null)
                {
                    _raceLightFinishCommand = new CommandStub();
                    _raceLightFinishCommand.OnExecuting += raceLightFinishCommand_OnExecuting;
                }
                return _raceLightFinishCommand;
            }
        }

        /// <summary>
        /// Sends the Finish status to the race-light module.
        /// </summary>
        private void raceLightFinishCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.DeviceCenterManager.RaceLightModule?.SetStatus((int)DeviceCenter.RaceLight.Module.StatusType.Finish);
        }

        public ICommand RaceLightCancelCommand
        {
            get
            {
                // If the command instance doesn't exist then instantiate the command and link up the relevant events that need to be handled for it to work properly...
                if (_raceLightCancelCommand == null)
                {
                    _raceLightCancelCommand = new CommandStub();
                    _raceLightCancelCommand.OnExecuting += raceLightCancelCommand_OnExecuting;
                }
                return _raceLightCancelCommand;
            }
        }

        private void raceLightCancelCommand_OnExecuting(object parameter)
        {
            // Cancel sends the Off status rather than a separate cancel value.
            ScoringEngineGlobal.DeviceCenterManager.RaceLightModule?.SetStatus((int)DeviceCenter.RaceLight.Module.StatusType.Off);
        }
        #endregion Command Properties/Handlers...

        #region DeviceCenterManager Events
        /// <summary>
        /// Raised when modules start or stop; it refreshes the running flag, the module list and
        /// the selected module's derived values.
        /// </summary>
        private void DeviceCenterManager_StatusChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged("IsDeviceCenterRunning");
            NotifyPropertyChanged("Modules");
            NotifyPropertyChanged("IsActive");
            NotifyPropertyChanged("ErrorMessage");
        }

        /// <summary>
        /// Invoke runs NotifyConnectionChanges on the application's dispatcher thread and blocks
        /// the raising thread until it finishes, because the notifications and module refreshes
        /// touch values bound to the UI.
        /// </summary>
        private void DeviceCenterManager_ConnectionsChanged(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.Invoke(new Action(() =>
            {
                NotifyConnectionChanges();
            }));
        }

        /// <summary>
        /// An error changes module state, so the module list and the selected module's IsActive and
        /// ErrorMessage are raised again.
        /// </summary>
        private void DeviceCenterManager_ErrorOccurred(object sender, EventArgs e)
        {
            NotifyPropertyChanged("Modules");
            NotifyPropertyChanged("IsActive");
            NotifyPropertyChanged("ErrorMessage");
        }
        #endregion DeviceCenterManager Events

        #region IDataErrorInfo
        /// <summary>
        /// Whole-object error text is always empty; per-field messages come only from the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// WPF's IDataErrorInfo binding support calls this with the bound property's name and shows
        /// any non-empty result as a validation error.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Only LorreFenFilePath and LorreFenFileName are checked, and any other name yields an
        /// empty string, meaning no error. Directory.Exists returns false for null, empty or
        /// missing folders, so all three are flagged.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            var result = string.Empty;

            switch (propertyName)
            {
                case "LorreFenFilePath":
                    if (System.IO.Directory.Exists(LorreFenFilePath) == false)
                    {
                        result = "TorteRex JSON file path must be valid";
                    }
                    break;
                case "LorreFenFileName":
                    if (string.IsNullOrEmpty(LorreFenFileName))
                    {
                        result = "TorteRex JSON file name must be valid";
                    }
                    break;
            }

            return result;
        }
        #endregion IDataErrorInfo
    }
}
