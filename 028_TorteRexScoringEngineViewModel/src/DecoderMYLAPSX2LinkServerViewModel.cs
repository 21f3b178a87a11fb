/*
 * Backs the settings tab for the MYLAPS X2 link server. The connection and option properties read
 * from and write to shared ScoringEngineGlobal values, and each write is also pushed to the live
 * link server held by the decoder manager. Load caches that server, copies its device, active race
 * link and announce race link lists into observable collections, and subscribes to four of its
 * events; Unload removes the same handlers, so the two are meant to be called as a pair. Status
 * changes recompute whether the on/off switch may be used, and device or race link updates rebuild
 * the bound collections on the UI thread. A command imports GPS transponder rentals into the
 * active race link list, first raising the link bandwidth setting when the current one is too
 * small.
 */
using System;
using System.ComponentModel;
using System.Linq;

using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

using System.Collections.ObjectModel;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DecoderMYLAPSX2LinkServerViewModel : ViewModelBase, IScoringEngineTabViewModel, IPasswordBoxViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Set by Load from the decoder manager. Unload, UpdateIsOnEnabled and the event
        /// subscriptions use this field directly, so those calls depend on Load having run with a
        /// server present.
        /// </summary>
        private IMYLAPSX2LinkServer _iMYLAPSX2LinkServer;
        /// <summary>
        /// Backs IsOnEnabled, which UpdateIsOnEnabled recomputes after each toggle, after Load and
        /// after each server status change.
        /// </summary>
        private bool _isOnEnabled;
        /// <summary>
        /// Supplied by LoadPasswordBoxView. PasswordChanged reads the password from it, so the view
        /// must be attached before any password change is handled.
        /// </summary>
        private IPasswordBoxView _passwordBoxView;

        private ObservableCollection<IMYLAPSX2ServerDevice> _MYLAPSX2ServerDevices;
        private IMYLAPSX2ServerDevice _selectedMYLAPSX2ServerDevice;

        private ObservableCollection<IMYLAPSX2RaceLink> _MYLAPSX2ActiveRaceLinks;
        private IMYLAPSX2RaceLink _selectedMYLAPSX2ActiveRaceLink;

        private ObservableCollection<IMYLAPSX2RaceLink> _MYLAPSX2AnnounceRaceLinks;
        private IMYLAPSX2RaceLink _selectedMYLAPSX2AnnounceRaceLink;

        public IMYLAPSX2LinkServer IMYLAPSX2LinkServer
        {
            get { return _iMYLAPSX2LinkServer; }
            set
            {
                if (_iMYLAPSX2LinkServer != value)
                {
                    _iMYLAPSX2LinkServer = value;
                    NotifyPropertyChanged("IMYLAPSX2LinkServer");
                }
            }
        }

        public bool IsOnEnabled
        {
            get { return _isOnEnabled; }
            set
            {
                if (_isOnEnabled != value)
                {
                    _isOnEnabled = value;
                    NotifyPropertyChanged("IsOnEnabled");
                }
            }
        }

        /// <summary>
        /// The on/off state lives in ScoringEngineGlobal rather than in this instance. Setting it
        /// starts or shuts down the link server through the decoder manager.
        /// </summary>
        public bool IsOn
        {
            get { return ScoringEngineGlobal.X2LinkServerIsOn; }
            set
            {
                if (ScoringEngineGlobal.X2LinkServerIsOn != value)
                {
                    ScoringEngineGlobal.X2LinkServerIsOn = value;
                    NotifyPropertyChanged("IsOn");

                    // The global is written before start or shutdown and before UpdateIsOnEnabled,
                    // because that method reads IsOn back through this getter to decide whether
                    // the switch stays usable.
                    if (ScoringEngineGlobal.X2LinkServerIsOn)
                    {
                        ScoringEngineGlobal.DecoderManager.StartMYLAPSX2LinkServer();
                    }
                    else
                    {
                        ScoringEngineGlobal.DecoderManager.ShutdownMYLAPSX2LinkServer();
                    }

                    UpdateIsOnEnabled();
                }
            }
        }

        /// <summary>
        /// Each setting setter below follows the same order. It stores the value in
        /// ScoringEngineGlobal, raises the change, then copies the value to the server fetched
        /// through DecoderManager at call time rather than through the cached field.
        /// </summary>
        public string IPAddress
        {
            get { return ScoringEngineGlobal.X2LinkServerIPAddress; }
            set
            {
                if (ScoringEngineGlobal.X2LinkServerIPAddress != value)
                {
                    ScoringEngineGlobal.X2LinkServerIPAddress = value;
                    NotifyPropertyChanged("IPAddress");

                    ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.IPAddress = value;
                }
            }
        }

        public string Username
        {
            get { return ScoringEngineGlobal.X2LinkServerUsername; }
            set
            {
                if (ScoringEngineGlobal.X2LinkServerUsername != value)
                {
                    ScoringEngineGlobal.X2LinkServerUsername = value;
                    NotifyPropertyChanged("Username");

                    ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.Username = value;
                }
            }
        }

        public bool IsFlagCallsAllowed
        {
            get { return ScoringEngineGlobal.X2LinkServerIsFlagCallsAllowed; }
            set
            {
                if (ScoringEngineGlobal.X2LinkServerIsFlagCallsAllowed != value)
                {
                    ScoringEngineGlobal.X2LinkServerIsFlagCallsAllowed = value;
                    NotifyPropertyChanged("IsFlagCallsAllowed");

                    ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.IsFlagCallsAllowed = value;
                }
            }
        }

        public bool IsUsingAdjustedTime
        {
            get { return ScoringEngineGlobal.X2LinkServerIsUsingAdjustedTime; }
            set
            {
                if (ScoringEngineGlobal.X2LinkServerIsUsingAdjustedTime != value)
                {
                    ScoringEngineGlobal.X2LinkServerIsUsingAdjustedTime = value;
                    NotifyPropertyChanged("IsUsingAdjustedTime");

                    ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.IsUsingAdjustedTime = value;
                }
            }
        }

        /// <summary>
        /// Read-only and never raises a change notification. It is false whenever
        /// ScoringEngineGlobal.IsChild is set and true otherwise.
        /// </summary>
        public bool IsAutomaticRaceLinkActivationEnabled
        {
            get
            {
                if (ScoringEngineGlobal.IsChild)
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsAutomaticRaceLinkActivation
        {
            get { return ScoringEngineGlobal.X2LinkServerIsAutomaticRaceLinkActivation; }
            set
            {
                if (ScoringEngineGlobal.X2LinkServerIsAutomaticRaceLinkActivation != value)
                {
                    ScoringEngineGlobal.X2LinkServerIsAutomaticRaceLinkActivation = value;
                    NotifyPropertyChanged("IsAutomaticRaceLinkActivation");

                    ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.IsAutomaticRaceLinkActivation = value;
                }
            }
        }

        /// <summary>
        /// Load and DevicesUpdated replace this whole collection instead of editing it in place, so
        /// bindings see a property change rather than item-level collection events.
        /// </summary>
        public ObservableCollection<IMYLAPSX2ServerDevice> MYLAPSX2ServerDevices
        {
            get { return _MYLAPSX2ServerDevices; }
            set
            {
                if (_MYLAPSX2ServerDevices != value)
                {
                    _MYLAPSX2ServerDevices = value;
                    NotifyPropertyChanged("MYLAPSX2ServerDevices");
                }
            }
        }

        public IMYLAPSX2ServerDevice SelectedMYLAPSX2ServerDevice
        {
            get { return _selectedMYLAPSX2ServerDevice; }
            set
            {
                if (_selectedMYLAPSX2ServerDevice != value)
                {
                    _selectedMYLAPSX2ServerDevice = value;
                    NotifyPropertyChanged("SelectedMYLAPSX2ServerDevice");
                }
            }
        }

        public ObservableCollection<IMYLAPSX2RaceLink> MYLAPSX2ActiveRaceLinks
        {
            get { return _MYLAPSX2ActiveRaceLinks; }
            set
            {
                if (_MYLAPSX2ActiveRaceLinks != value)
                {
                    _MYLAPSX2ActiveRaceLinks = value;
                    NotifyPropertyChanged("MYLAPSX2ActiveRaceLinks");
                }
            }
        }

        public IMYLAPSX2RaceLink SelectedMYLAPSX2ActiveRaceLink
        {
            get { return _selectedMYLAPSX2ActiveRaceLink; }
            set
            {
                if (_selectedMYLAPSX2ActiveRaceLink != value)
                {
                    _selectedMYLAPSX2ActiveRaceLink = value;
                    NotifyPropertyChanged("SelectedMYLAPSX2ActiveRaceLink");
                }
            }
        }

        public ObservableCollection<IMYLAPSX2RaceLink> MYLAPSX2AnnounceRaceLinks
        {
            get { return _MYLAPSX2AnnounceRaceLinks; }
            set
            {
                if (_MYLAPSX2AnnounceRaceLinks != value)
                {
                    _MYLAPSX2AnnounceRaceLinks = value;
                    NotifyPropertyChanged("MYLAPSX2AnnounceRaceLinks");
                }
            }
        }

        public IMYLAPSX2RaceLink SelectedMYLAPSX2AnnounceRaceLink
        {
            get { return _selectedMYLAPSX2AnnounceRaceLink; }
            set
            {
                if (_selectedMYLAPSX2AnnounceRaceLink != value)
                {
                    _selectedMYLAPSX2AnnounceRaceLink = value;
                    NotifyPropertyChanged("SelectedMYLAPSX2AnnounceRaceLink");
                }
            }
        }
        
        public DecoderMYLAPSX2LinkServerViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// The null-conditional lookup can yield null for the server, but the subscriptions below
        /// dereference the field without a check.
        /// </summary>
        public void Load()
        {
            IMYLAPSX2LinkServer = ScoringEngineGlobal.DecoderManager?.MYLAPSX2LinkServer;

            // Each list is copied into a new collection. Later changes in the server's own lists
            // show up here only when an update event rebuilds them.
            MYLAPSX2ServerDevices = new ObservableCollection<IMYLAPSX2ServerDevice>(IMYLAPSX2LinkServer?.MYLAPSX2ServerDevices);
            MYLAPSX2ActiveRaceLinks = new ObservableCollection<IMYLAPSX2RaceLink>(IMYLAPSX2LinkServer?.MYLAPSX2ActiveRaceLinks);
            MYLAPSX2AnnounceRaceLinks = new ObservableCollection<IMYLAPSX2RaceLink>(IMYLAPSX2LinkServer?.MYLAPSX2AnnounceRaceLinks);

            _iMYLAPSX2LinkServer.StatusChanged += new EventHandler(_iMYLAPSX2LinkServer_StatusChanged);

            _iMYLAPSX2LinkServer.DevicesUpdated += new EventHandler(_iMYLAPSX2LinkServer_DevicesUpdated);

            _iMYLAPSX2LinkServer.RaceLinksUpdated += new EventHandler(_iMYLAPSX2LinkServer_RaceLinksUpdated);

            _iMYLAPSX2LinkServer.SystemSetupUpdated += new EventHandler(_iMYLAPSX2LinkServer_SystemSetupUpdated);

            // Called last so IsOnEnabled reflects the server status at the moment the tab is
            // loaded.
            UpdateIsOnEnabled();
        }

        public void Unload()
        {
            // Removing with a freshly created delegate works because delegates compare equal when
            // they wrap the same method on the same instance. It only detaches if the cached
            // server is still the instance Load subscribed to.
            _iMYLAPSX2LinkServer.StatusChanged -= new EventHandler(_iMYLAPSX2LinkServer_StatusChanged);

            _iMYLAPSX2LinkServer.DevicesUpdated -= new EventHandler(_iMYLAPSX2LinkServer_DevicesUpdated);

            _iMYLAPSX2LinkServer.RaceLinksUpdated -= new EventHandler(_iMYLAPSX2LinkServer_RaceLinksUpdated);

            _iMYLAPSX2LinkServer.SystemSetupUpdated -= new EventHandler(_iMYLAPSX2LinkServer_SystemSetupUpdated);
        }

        public void LoadPasswordBoxView(IPasswordBoxView passwordBoxView)
        {
            _passwordBoxView = passwordBoxView;

            _passwordBoxView.Password = ScoringEngineGlobal.X2LinkServerPassword;
        }

        /// <summary>
        /// Once past the guard, the password is stored in ScoringEngineGlobal and also copied to
        /// the live link server.
        /// </summary>
        public void PasswordChanged()
        {
            if (ScoringEngineGlobal.CurrentScoringEngineViewType != ScoringEngineViewType.Decoder)
            {
                return; //this is required so only one tab is storing password info 
            }

            ScoringEngineGlobal.X2LinkServerPassword = _passwordBoxView.Password;

            ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.Password = _passwordBoxView.Password;
        }

        private void Initialize()
        {

        }

        /// <summary>
        /// Disables the switch only while IsOn is false but the server has not yet reported
        /// Stopped, for example just after switching off while shutdown is still under way. The
        /// next StatusChanged that reports Stopped enables it again, and whenever IsOn is true the
        /// switch is enabled.
        /// </summary>
        private void UpdateIsOnEnabled()
        {
            if(!IsOn && _iMYLAPSX2LinkServer.ServerStatus != ServerStatus.Stopped)
            {
                IsOnEnabled = false;
            }
            else
            {
                IsOnEnabled = true;
            }
        }

        private void _iMYLAPSX2LinkServer_StatusChanged(object sender, EventArgs e)
        {
            UpdateIsOnEnabled();
        }

        private void _iMYLAPSX2LinkServer_DevicesUpdated(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the rebuild synchronously on the application's UI thread, so
            // the bound collection is replaced on the thread that owns the screen, whichever
            // thread raised the event.
            ScoringEngineGlobal.App.Dispatcher.Invoke(() => //invoke an Action (method) to update the screen
            {
                MYLAPSX2ServerDevices = new ObservableCollection<IMYLAPSX2ServerDevice>(IMYLAPSX2LinkServer?.MYLAPSX2ServerDevices);
            });
        }

        private void _iMYLAPSX2LinkServer_RaceLinksUpdated(object sender, EventArgs e)
        {
            // Both race link lists are rebuilt inside one dispatched call, so the screen shows
            // them from the same update.
            ScoringEngineGlobal.App.Dispatcher.Invoke(() => //invoke an Action (method) to update the screen
            {
                MYLAPSX2ActiveRaceLinks = new ObservableCollection<IMYLAPSX2RaceLink>(IMYLAPSX2LinkServer?.MYLAPSX2ActiveRaceLinks);

                MYLAPSX2AnnounceRaceLinks = new ObservableCollection<IMYLAPSX2RaceLink>(IMYLAPSX2LinkServer?.MYLAPSX2AnnounceRaceLinks);
            });
        }

        private void _iMYLAPSX2LinkServer_SystemSetupUpdated(object sender, EventArgs e)
        {
            
        }

        private CommandStub _importGPSRentalsToActiveCommand;
        /// <summary>
        /// The command is created on first access and then cached, so the OnExecuting handler is
        /// attached only once, however often bindings read the property.
        /// </summary>
        public ICommand ImportGPSRentalsToActiveCommand
        {
            get
            {
                if (_importGPSRentalsToActiveCommand == null)
                {
                    _importGPSRentalsToActiveCommand = new CommandStub();
                    _importGPSRentalsToActiveCommand.OnExecuting += importGPSRentalsToActiveCommand_OnExecuting;
                }

                return _importGPSRentalsToActiveCommand;
            }
        }
        private void importGPSRentalsToActiveCommand_OnExecuting(object parameter)
        {
            // Gathers the transponder number of every GPS rental as an int; this array is what
            // AddRacelinksToActiveList receives.
            var iMYLAPSX2RaceLinks = ScoringEngineGlobal.DataManager.GetTransponderRentalsByType(TimingEngine.Enums.TransponderType.GPS).Select(x => (int)x.TransponderNumber).ToArray();

            //check to reset the number of available transponders
            if (IMYLAPSX2LinkServer?.BandwidthMode < iMYLAPSX2RaceLinks.Count())
            {
                // The enclosing comparison is lifted over a nullable, so with no server it is
                // false and no settings are sent. Inside, the smallest of 64, 128, 256 or 512 that
                // holds the count is chosen. With BandwidthMode 64 and 100 GPS rentals, 100 > 64
                // enters the block and 100 is above 64 but not 128, so 128 is sent. Counts above
                // 512 still send 512.
                if (iMYLAPSX2RaceLinks.Count() > 256)
                {
                    IMYLAPSX2LinkServer?.SendLinkSettings(512, string.Empty);
                }
                else if (iMYLAPSX2RaceLinks.Count() > 128)
                {
                    IMYLAPSX2LinkServer?.SendLinkSettings(256, string.Empty);
                }
                else if (iMYLAPSX2RaceLinks.Count() > 64)
                {
                    IMYLAPSX2LinkServer?.SendLinkSettings(128, string.Empty);
                }
                else //64
                {
                    IMYLAPSX2LinkServer?.SendLinkSettings(64, string.Empty);
                }
                
            }

            // Runs whether or not bandwidth settings were sent, and comes after the settings call
            // so any new bandwidth is requested before the race links are added.
            IMYLAPSX2LinkServer?.AddRacelinksToActiveList(iMYLAPSX2RaceLinks);
        }


        /// <summary>
        /// Together with the indexer, this reports no validation error for any property, so bound
        /// fields never show an error state.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        public string this[string propertyName]
        {
            get
            {
                return this.ValidateProperty(propertyName);
            }
        }

        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }
    }
}
