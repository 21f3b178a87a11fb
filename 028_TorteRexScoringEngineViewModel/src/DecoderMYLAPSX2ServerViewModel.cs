/*
 * Backs the settings tab for the MYLAPS X2 server. As on the link server tab, its connection and
 * option properties are stored in ScoringEngineGlobal and copied to the live server held by the
 * decoder manager, and toggling IsOn starts or shuts that server down. Load caches the server,
 * subscribes only to its StatusChanged event and copies its device list once; after that, the list
 * changes only when the refresh command runs. Unload removes the status handler, and two clipboard
 * commands copy details of the device selected in the list.
 */
using System;
using System.ComponentModel;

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
    public class DecoderMYLAPSX2ServerViewModel : ViewModelBase, IScoringEngineTabViewModel, IPasswordBoxViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Set in Load. Unload, UpdateIsOnEnabled and the refresh command all dereference it, so
        /// they depend on Load having found a server.
        /// </summary>
        private IMYLAPSX2Server _iMYLAPSX2Server;
        private bool _isOnEnabled;
        /// <summary>
        /// Given by LoadPasswordBoxView and read by PasswordChanged, so the view must be attached
        /// first.
        /// </summary>
        private IPasswordBoxView _passwordBoxView;

        private ObservableCollection<IMYLAPSX2ServerDevice> _MYLAPSX2ServerDevices;
        private IMYLAPSX2ServerDevice _selectedMYLAPSX2ServerDevice;

        public IMYLAPSX2Server IMYLAPSX2Server
        {
            get { return _iMYLAPSX2Server; }
            set
            {
                if (_iMYLAPSX2Server != value)
                {
                    _iMYLAPSX2Server = value;
                    NotifyPropertyChanged("IMYLAPSX2Server");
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
        /// The state is held in ScoringEngineGlobal. It is written before start or shutdown and
        /// before UpdateIsOnEnabled, which reads it back through this getter.
        /// </summary>
        public bool IsOn
        {
            get { return ScoringEngineGlobal.X2ServerIsOn; }
            set
            {
                if(ScoringEngineGlobal.X2ServerIsOn != value)
                {
                    ScoringEngineGlobal.X2ServerIsOn = value;
                    NotifyPropertyChanged("IsOn");

                    if (ScoringEngineGlobal.X2ServerIsOn)
                    {
                        ScoringEngineGlobal.DecoderManager.StartMYLAPSX2Server();
                    }
                    else
                    {
                        ScoringEngineGlobal.DecoderManager.ShutdownMYLAPSX2Server();
                    }

                    UpdateIsOnEnabled();
                }
            }
        }

        /// <summary>
        /// Each setting is saved to ScoringEngineGlobal first and then pushed to the server fetched
        /// through DecoderManager at call time, not to the cached field.
        /// </summary>
        public string IPAddress
        {
            get { return ScoringEngineGlobal.X2ServerIPAddress; }
            set
            {
                if (ScoringEngineGlobal.X2ServerIPAddress != value)
                {
                    ScoringEngineGlobal.X2ServerIPAddress = value;
                    NotifyPropertyChanged("IPAddress");

                    ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.IPAddress = value;
                }
            }
        }

        public string Username
        {
            get { return ScoringEngineGlobal.X2ServerUsername; }
            set
            {
                if (ScoringEngineGlobal.X2ServerUsername != value)
                {
                    ScoringEngineGlobal.X2ServerUsername = value;
                    NotifyPropertyChanged("Username");

                    ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.Username = value;
                }
            }
        }

        public bool IsFlagCallsAllowed
        {
            get { return ScoringEngineGlobal.X2ServerIsFlagCallsAllowed; }
            set 
            {
                if (ScoringEngineGlobal.X2ServerIsFlagCallsAllowed != value)
                {
                    ScoringEngineGlobal.X2ServerIsFlagCallsAllowed = value;
                    NotifyPropertyChanged("IsFlagCallsAllowed");

                    ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.IsFlagCallsAllowed = value;
                }
            }
        }

        public bool IsUsingAdjustedTime
        {
            get { return ScoringEngineGlobal.X2ServerIsUsingAdjustedTime; }
            set
            {
                if (ScoringEngineGlobal.X2ServerIsUsingAdjustedTime != value)
                {
                    ScoringEngineGlobal.X2ServerIsUsingAdjustedTime = value;
                    NotifyPropertyChanged("IsUsingAdjustedTime");

                    ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.IsUsingAdjustedTime = value;
                }
            }
        }

        /// <summary>
        /// Replaced with a new collection on Load and on refresh, which raises a property change
        /// rather than item-level events.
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

        public DecoderMYLAPSX2ServerViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Unlike the link server tab, this has no subscription to device updates. The device list
        /// stays a snapshot until RefreshMYLAPSX2ServerDevicesCommand runs.
        /// </summary>
        public void Load()
        {
            IMYLAPSX2Server = ScoringEngineGlobal.DecoderManager?.MYLAPSX2Server;

            _iMYLAPSX2Server.StatusChanged += new EventHandler(_iMYLAPSX2Server_StatusChanged);

            MYLAPSX2ServerDevices = new ObservableCollection<IMYLAPSX2ServerDevice>(_iMYLAPSX2Server.MYLAPSX2ServerDevices);

            UpdateIsOnEnabled();
        }

        public void Unload()
        {
            // Removing with a new delegate works because it wraps the same method on this
            // instance, matching the one added in Load.
            _iMYLAPSX2Server.StatusChanged -= new EventHandler(_iMYLAPSX2Server_StatusChanged);
        }

        public void LoadPasswordBoxView(IPasswordBoxView passwordBoxView)
        {
            _passwordBoxView = passwordBoxView;

            _passwordBoxView.Password = ScoringEngineGlobal.X2ServerPassword;
        }

        /// <summary>
        /// Once past the guard, the password is stored in ScoringEngineGlobal and copied to the
        /// live server.
        /// </summary>
        public void PasswordChanged()
        {
            if (ScoringEngineGlobal.CurrentScoringEngineViewType != ScoringEngineViewType.Decoder)
            {
                return; //this is required so only one tab is storing password info 
            }

            ScoringEngineGlobal.X2ServerPassword = _passwordBoxView.Password;

            ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.Password = _passwordBoxView.Password;
        }

        private void Initialize()
        {

        }

        /// <summary>
        /// Leaves the switch disabled while IsOn is false and the server status is anything other
        /// than Stopped, which covers the time after switching off until the server reports it has
        /// stopped. StatusChanged calls this again, which re-enables the switch once the status is
        /// Stopped.
        /// </summary>
        private void UpdateIsOnEnabled()
        {
            if (!IsOn && _iMYLAPSX2Server.ServerStatus != ServerStatus.Stopped)
            {
                IsOnEnabled = false;
            }
            else
            {
                IsOnEnabled = true;
            }
        }

        private CommandStub _refreshMYLAPSX2ServerDevicesCommand;
        /// <summary>
        /// Created lazily once and reused, so the handler is attached a single time.
        /// </summary>
        public ICommand RefreshMYLAPSX2ServerDevicesCommand
        {
            get
            {
                if (_refreshMYLAPSX2ServerDevicesCommand == null)
                {
                    _refreshMYLAPSX2ServerDevicesCommand = new CommandStub();
                    _refreshMYLAPSX2ServerDevicesCommand.OnExecuting += _refreshMYLAPSX2ServerDevicesCommand_OnExecuting;
                }

                return _refreshMYLAPSX2ServerDevicesCommand;
            }
        }
        /// <summary>
        /// Takes a fresh copy of the server's current device list. The selected device field is
        /// left as it was.
        /// </summary>
        private void _refreshMYLAPSX2ServerDevicesCommand_OnExecuting(object parameter)
        {
            MYLAPSX2ServerDevices = new ObservableCollection<IMYLAPSX2ServerDevice>(_iMYLAPSX2Server.MYLAPSX2ServerDevices);
        }

        private CommandStub _copyMACAddressToClipboardCommand;
        public ICommand CopyMACAddressToClipboardCommand
        {
            get
            {
                if (_copyMACAddressToClipboardCommand == null)
                {
                    _copyMACAddressToClipboardCommand = new CommandStub();
                    _copyMACAddressToClipboardCommand.OnExecuting += copyMACAddressToClipboardCommand_OnExecuting;
                }

                return _copyMACAddressToClipboardCommand;
            }
        }
        /// <summary>
        /// Does nothing when no device is selected; otherwise it copies the device's MACAddress
        /// value as given.
        /// </summary>
        private void copyMACAddressToClipboardCommand_OnExecuting(object parameter)
        {
            if (_selectedMYLAPSX2ServerDevice == null)
            {
                return;
            }

            ClipboardHelper.CopyToClipboard(_selectedMYLAPSX2ServerDevice.MACAddress);
        }

        private CommandStub _copyLatitudeLongitudeToClipboardCommand;
        public ICommand CopyLatitudeLongitudeToClipboardCommand
        {
            get
            {
                if (_copyLatitudeLongitudeToClipboardCommand == null)
                {
                    _copyLatitudeLongitudeToClipboardCommand = new CommandStub();
                    _copyLatitudeLongitudeToClipboardCommand.OnExecuting += copyLatitudeLongitudeToClipboardCommand_OnExecuting;
                }

                return _copyLatitudeLongitudeToClipboardCommand;
            }
        }
        /// <summary>
        /// Does nothing with no selection. The text is latitude and longitude joined by a single
        /// comma with no space, each converted with ToString() under the current culture; for
        /// example, 52.5 and 13.4 give "52.5,13.4" where the decimal separator is a period.
        /// </summary>
        private void copyLatitudeLongitudeToClipboardCommand_OnExecuting(object parameter)
        {
            if (_selectedMYLAPSX2ServerDevice == null)
            {
                return;
            }

            ClipboardHelper.CopyToClipboard(_selectedMYLAPSX2ServerDevice.Latitude.ToString() + "," + _selectedMYLAPSX2ServerDevice.Longitude.ToString());
        }

        private void _iMYLAPSX2Server_StatusChanged(object sender, EventArgs e)
        {
            UpdateIsOnEnabled();
        }       

        /// <summary>
        /// Along with the indexer, no property ever reports a validation error.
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
