/*
 * Connects a settings tab to the Flagtronics track director held by
 * ScoringEngineGlobal.DecoderManager. The on state, connection type, port, IP address, URL and
 * read-only flag live in ScoringEngineGlobal; each setter writes the global value, raises its
 * change, and pushes the value to the director object. The on switch starts or shuts down the
 * director, and IsOnEnabled follows both that switch and the director's server status, refreshed
 * from its StatusChanged event between Load and Unload. The connection type decides which of the
 * serial, Ethernet and URL input groups is visible.
 */
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.Text;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
	public class DecoderFlagtronicsTrackDirectorViewModel : ViewModelBase, IScoringEngineTabViewModel, IDataErrorInfo
	{
		private IFlagtronicsTrackDirector _iFlagtronicsTrackDirector;
		public IFlagtronicsTrackDirector IFlagtronicsTrackDirector
		{
			get
			{
				return _iFlagtronicsTrackDirector;
			}
			set
			{
				if (_iFlagtronicsTrackDirector != value)
				{
					_iFlagtronicsTrackDirector = value;
					NotifyPropertyChanged(nameof(IFlagtronicsTrackDirector));
				}
			}
		}

		private bool _isOnEnabled;
		public bool IsOnEnabled
		{
			get
			{
				return _isOnEnabled;
			}
			set
			{
				if (_isOnEnabled != value)
				{
					_isOnEnabled = value;
					NotifyPropertyChanged(nameof(IsOnEnabled));
				}
			}
		}

		/// <summary>
		/// Backed by ScoringEngineGlobal rather than a field, so every instance of this tab reads
		/// the same on state.
		/// </summary>
		public bool IsOn
		{
			get
			{
				return ScoringEngineGlobal.TrackDirectorIsOn;
			}
			set
			{
				if (ScoringEngineGlobal.TrackDirectorIsOn != value)
				{
					ScoringEngineGlobal.TrackDirectorIsOn = value;
					NotifyPropertyChanged(nameof(IsOn));

					// Turning on starts the director through the decoder manager and turning off
					// shuts it down; UpdateIsOnEnabled then runs because the switch's own state is
					// part of its enable rule.
					if (ScoringEngineGlobal.TrackDirectorIsOn)
						ScoringEngineGlobal.DecoderManager.StartFlagtronicsTrackDirector();
					else
						ScoringEngineGlobal.DecoderManager.ShutdownFlagtronicsTrackDirector();

					UpdateIsOnEnabled();
				}
			}
		}

		public TrackDirectorConnectionType ConnectionType
		{
			get
			{
				return ScoringEngineGlobal.TrackDirectorConnectionType;
			}
			set
			{
				if (ScoringEngineGlobal.TrackDirectorConnectionType != value)
				{
					ScoringEngineGlobal.TrackDirectorConnectionType = value;
					NotifyPropertyChanged(nameof(ConnectionType));

					// The visible input group is updated before the new type is converted to the
					// decoder's enum and handed to the director.
					ChangeConnectionType();
					ScoringEngineGlobal.DecoderManager.FlagtronicsTrackDirector.ConnectionType = DecoderHelper.ConvertFromModelTrackDirectorConnectionTypeToDecoderTrackDirectorConnectionType(value);
				}
			}
		}

		private bool _isUSBSerialVisible;
		public bool IsUSBSerialVisible
		{
			get
			{
				return _isUSBSerialVisible;
			}
			set
			{
				if (_isUSBSerialVisible != value)
				{
					_isUSBSerialVisible = value;
					NotifyPropertyChanged(nameof(IsUSBSerialVisible));
				}
			}
		}

		private ObservableCollection<string> _portNames;
		public ObservableCollection<string> PortNames
		{
			get { return _portNames; }
			set
			{
				if (value != _portNames)
				{
					_portNames = value;
					NotifyPropertyChanged(nameof(PortNames));
				}
			}
		}

		/// <summary>
		/// A null value, as set by the clear command, is passed on to the director like any other.
		/// </summary>
		public string PortName
		{
			get
			{
				return ScoringEngineGlobal.TrackDirectorPortName;
			}
			set
			{
				if (ScoringEngineGlobal.TrackDirectorPortName != value)
				{
					ScoringEngineGlobal.TrackDirectorPortName = value;
					NotifyPropertyChanged(nameof(PortName));

					ScoringEngineGlobal.DecoderManager.FlagtronicsTrackDirector.PortName = value;
				}
			}
		}

		private bool _isEthernetVisible;
		public bool IsEthernetVisible
		{
			get
			{
				return _isEthernetVisible;
			}
			set
			{
				if (_isEthernetVisible != value)
				{
					_isEthernetVisible = value;
					NotifyPropertyChanged(nameof(IsEthernetVisible));
				}
			}
		}

		public string IPAddress
		{
			get
			{
				return ScoringEngineGlobal.TrackDirectorIPAddress;
			}
			set
			{
				if (ScoringEngineGlobal.TrackDirectorIPAddress != value)
				{
					ScoringEngineGlobal.TrackDirectorIPAddress = value;
					NotifyPropertyChanged(nameof(IPAddress));

					ScoringEngineGlobal.DecoderManager.FlagtronicsTrackDirector.IPAddress = value;
				}
			}
		}

		private bool _isURLVisible;
		public bool IsURLVisible
		{
			get
			{
				return _isURLVisible;
			}
			set
			{
				if (_isURLVisible != value)
				{
					_isURLVisible = value;
					NotifyPropertyChanged(nameof(IsURLVisible));
				}
			}
		}

		public string URL
		{
			get
			{
				return ScoringEngineGlobal.TrackDirectorURL;
			}
			set
			{
				if (ScoringEngineGlobal.TrackDirectorURL != value)
				{
					ScoringEngineGlobal.TrackDirectorURL = value;
					NotifyPropertyChanged(nameof(URL));

					ScoringEngineGlobal.DecoderManager.FlagtronicsTrackDirector.URL = value;
				}
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return ScoringEngineGlobal.TrackDirectorIsReadOnly;
			}
			set
			{
				if (ScoringEngineGlobal.TrackDirectorIsReadOnly != value)
				{
					ScoringEngineGlobal.TrackDirectorIsReadOnly = value;
					NotifyPropertyChanged(nameof(IsReadOnly));

					ScoringEngineGlobal.DecoderManager.FlagtronicsTrackDirector.IsReadOnly = value;
				}
			}
		}

		/// <summary>
		/// The constructor only fills the port list; the link to the director and its status event
		/// is made in Load.
		/// </summary>
		public DecoderFlagtronicsTrackDirectorViewModel()
		{
			Initialize();
		}

		public void Load()
		{
			// Load needs a decoder manager with a director, because the next line subscribes on
			// the field and UpdateIsOnEnabled reads its ServerStatus.
			IFlagtronicsTrackDirector = ScoringEngineGlobal.DecoderManager?.FlagtronicsTrackDirector;
			// Each Load adds one handler and each Unload removes one, so the two must be called in
			// pairs or status changes are handled more than once.
			_iFlagtronicsTrackDirector.StatusChanged += _iFlagtronicsTrackDirector_StatusChanged;

			UpdateIsOnEnabled();
			ChangeConnectionType();
		}

		public void Unload()
		{
			_iFlagtronicsTrackDirector.StatusChanged -= _iFlagtronicsTrackDirector_StatusChanged;
		}

		private void Initialize()
		{
			_portNames = new ObservableCollection<string>();

			PopulatePortList();
		}

		/// <summary>
		/// While the switch is on it stays enabled, so it can always be turned off; while off it is
		/// enabled only when ServerStatus is Listening. E.g. IsOn false with any other status gives
		/// false, and IsOn true gives true whatever the status.
		/// </summary>
		private void UpdateIsOnEnabled()
		{
			if (!IsOn &&
				_iFlagtronicsTrackDirector.ServerStatus != Decoder.Objects.Enums.ServerStatus.Listening)
			{
				IsOnEnabled = false;
			}
			else
			{
				IsOnEnabled = true;
			}
		}

		/// <summary>
		/// Each known connection type shows exactly one input group and any other value hides all
		/// three. Only the serial case re-reads the port list, so switching to serial lists the
		/// ports present at that moment.
		/// </summary>
		private void ChangeConnectionType()
		{
			TrackDirectorConnectionType value = ConnectionType;

			switch (value)
			{
				case TrackDirectorConnectionType.SerialPort:
					IsUSBSerialVisible = true;
					IsEthernetVisible = false;
					IsURLVisible = false;

					PopulatePortList();
					break;

				case TrackDirectorConnectionType.EthernetHTTP:
					IsUSBSerialVisible = false;
					IsEthernetVisible = true;
					IsURLVisible = false;

					break;

				case TrackDirectorConnectionType.EthernetURL:
					IsUSBSerialVisible = false;
					IsEthernetVisible = false;
					IsURLVisible = true;

					break;

				default:
					IsUSBSerialVisible = false;
					IsEthernetVisible = false;
					IsURLVisible = false;

					break;
			}
		}

		/// <summary>
		/// Builds a new collection and replaces PortNames instead of editing the old one, so the
		/// setter raises its change notification; an empty list means no ports were found.
		/// </summary>
		private void PopulatePortList()
		{
			var ports = new ObservableCollection<string>();

			foreach (string port in SerialPort.GetPortNames())
			{
				ports.Add(port);
			}

			PortNames = ports;
		}

		/// <summary>
		/// Server status changes affect only whether the on switch is enabled.
		/// </summary>
		private void _iFlagtronicsTrackDirector_StatusChanged(object sender, EventArgs e)
		{
			UpdateIsOnEnabled();
		}

		#region Commands

		private CommandStub _clearPortNameCommand;
		public ICommand ClearPortNameCommand
		{
			get
			{
				if (_clearPortNameCommand == null)
				{
					_clearPortNameCommand = new CommandStub();
					_clearPortNameCommand.OnExecuting += clearPortNameCommand_OnExecuting;
				}

				return _clearPortNameCommand;
			}
		}

		private void clearPortNameCommand_OnExecuting(object parameter)
		{
			// Assigns through PortName so the cleared value reaches both the global setting and
			// the director.
			PortName = null;
		}

		private CommandStub _refreshCOMPortListCommand;
		public ICommand RefreshCOMPortListCommand
		{
			get
			{
				if (_refreshCOMPortListCommand == null)
				{
					_refreshCOMPortListCommand = new CommandStub();
					_refreshCOMPortListCommand.OnExecuting += refreshCOMPortListCommand_OnExecuting;
				}

				return _refreshCOMPortListCommand;
			}
		}

		private void refreshCOMPortListCommand_OnExecuting(object parameter)
		{
			PopulatePortList();
		}

		#endregion Commands

		#region IDataErrorInfo

		public string Error => String.Empty;

		public string this[string propertyName] => this.ValidateProperty(propertyName);

		/// <summary>
		/// No property is validated on this tab; every name gives an empty string, so bound fields
		/// never show an error.
		/// </summary>
		public string ValidateProperty(string propertyName)
		{
			string result = String.Empty;

			return result;
		}

		#endregion IDataErrorInfo
	}
}
