/*
 * Drives a lap timer over a serial port or a TCP connection on port 9000, using a
 * newline-terminated ASCII command protocol. Start loops on the calling thread. Each pass opens
 * the chosen link, sends the enumeration command and reads blocks, which
 * BuildChorusRFLaptimerMessage cuts at each newline into lines for ParseChorusRFLaptimerProtocol.
 * A 5-second timer runs alongside: it re-sends enumeration while no nodes exist and otherwise
 * polls voltage and RSSI. An enumeration reply rebuilds Nodes and sends out queries; later
 * response lines are routed by node digit and response-type byte to handlers that update a node or
 * emit status, time and passing records through the base class.
 */
using TorteRex.Decoder.ChorusRFLaptimer.Protocol;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Timers;
namespace TorteRex.Decoder.ChorusRFLaptimer
{
	/// <summary>
	/// All parsing state (_message, _nodes) is used by the read loop thread. The status timer
	/// callback also reads _nodes and sends commands through the same base-class send path.
	/// </summary>
	public class ChorusRFLaptimerDecoder : 
		TorteRex.Decoder.Shared.DecoderBase,
		TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerDecoder,
		TorteRex.Decoder.Objects.Interfaces.IDecoder
	{
		/// <summary>
		/// Holds the last settings read by LoadSettingsXML and stays null until then.
		/// ParseChorusRFLaptimerConfiguredState treats null as having no saved nodes and sounds
		/// switched off.
		/// </summary>
		private TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettings _chorusRFLaptimerDecoderSettings;
		/// <summary>
		/// Created in Start and stopped in Shutdown. Its Elapsed handler runs every STATUS_CHECK
		/// milliseconds on a timer thread, at the same time as the read loop.
		/// </summary>
		private System.Timers.Timer _statusTimer;
		/// <summary>
		/// These short values apply only while the serial port opens and to the TCP connect wait.
		/// Once connected, the READSYNC/WRITESYNC values replace them.
		/// </summary>
		private const int CONNECT_READSYNC_TIMEOUT = 2000;
		private const int CONNECT_WRITESYNC_TIMEOUT = 2000;
		private const int STATUS_CHECK = 5000;
		/// <summary>
		/// If a read stalls this long on an open link, it throws. That ends the read loop through
		/// its finally blocks and sends Start into its retry wait.
		/// </summary>
		private const int READSYNC_TIMEOUT = 10000;
		private const int WRITESYNC_TIMEOUT = 10000;
		/// <summary>
		/// Passed as the timeout argument to every SendBytesToDecoder call in this class.
		/// </summary>
		private const int MILLISECONDS_TIMEOUT = 10;
		/// <summary>
		/// Every Ethernet connection uses this TCP port; only the IP address comes from
		/// configuration.
		/// </summary>
		private const int PORT_NUMBER = 9000;
		/// <summary>
		/// Backing value for IsSoundsEnabled. ParseChorusRFLaptimerConfiguredState does not read it
		/// and uses the loaded settings instead.
		/// </summary>
		private bool _isSoundsEnabled;
		/// <summary>
		/// Replaced as a whole on each enumeration reply. Response lines look up their node here by
		/// ID, so lines that arrive before any enumeration are dropped.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerNode> _nodes;
		public bool IsSoundsEnabled
		{
			get { return this._isSoundsEnabled; }
			set
			{
				// Only a real change notifies and broadcasts, so setting the same value twice
				// sends nothing to the nodes.
				if (this._isSoundsEnabled != value)
				{
					this._isSoundsEnabled = value;
					this.NotifyPropertyChanged("IsSoundsEnabled");
					// Sent as one R*S1 or R*S0 line, which addresses every node at once.
					this.SendSetEnableDisableSoundsToAllNodes(value);
				}
			}
		}
		/// <summary>
		/// Reports the lowest non-zero node voltage, rounded to two decimals, so a node that has
		/// not reported yet (still 0) does not pull the value down. For example, nodes at 16.2, 0
		/// and 15.987 give 15.99.
		/// </summary>
		public float LiPoVoltage
		{
			get
			{
				if (this._nodes == null)
				{
					return 0f;
				}
				if (this._nodes.Count == 0)
				{
					return 0f;
				}
				// When every node still reads 0, Min would have an empty sequence and throw, so 0
				// is returned instead.
				if (!this._nodes.Where((TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerNode x) => x.LiPoVoltage != 0f).Any<TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerNode>())
				{
					return 0f;
				}
				return (float)System.Math.Round((double)this._nodes.Where((TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerNode x) => x.LiPoVoltage != 0f).Min((TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerNode x) => x.LiPoVoltage), 2);
			}
		}
		public System.Collections.ObjectModel.ObservableCollection<TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerNode> Nodes
		{
			get { return this._nodes; }
			set
			{
				if (this._nodes != value)
				{
					this._nodes = value;
					this.NotifyPropertyChanged("Nodes");
				}
			}
		}
		/// <summary>
		/// Collects the bytes of the line being assembled until a newline arrives. Each connection
		/// resets it, so a half line from an earlier link is not joined to new data.
		/// </summary>
		private System.Collections.Generic.List<byte> _message = new System.Collections.Generic.List<byte>();
		/// <summary>
		/// Fixes the decoder type and capability flags. Serial USB and Ethernet are offered;
		/// Bluetooth and USB direct are not. Passings cannot be fetched by number or date range,
		/// and both RetrievePassingRecords overloads throw. The UTC offset starts at 0 and marked
		/// incomplete.
		/// </summary>
		public ChorusRFLaptimerDecoder(TorteRex.Decoder.Objects.Interfaces.IBluetoothLEAbility iBluetoothLEAbility) : 
			base(iBluetoothLEAbility)
		{
			this._type = TorteRex.Decoder.Objects.Enums.DecoderType.ChorusRFLaptimer;
			this._decoderReaderType = TorteRex.Decoder.Objects.Enums.DecoderReaderType.ChorusRFLaptimer;
			this._isUTCAdjustmentCompleted = false;
			this._decoderMicrosecondsUTCAdjustment = 0L;
			this._isConnectionSettingsAvailable = true;
			this._isUSBSerialAvailable = true;
			this._isUSBSerialAdvancedOptionsAvailable = false;
			this._isEthernetAvailable = true;
			this._isBluetoothSmartAvailable = false;
			this._isUSBDirectAvailable = false;
			this._isRetrievalByPassingNumberRangeAvailable = false;
			this._isRetrievalByDateTimeRangeAvailable = false;
			this._isTimelineNumberingConfigurable = true;
			this._nodes = new System.Collections.ObjectModel.ObservableCollection<TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerNode>();
		}
		/// <summary>
		/// Blocks the calling thread. Each pass runs one connection to its end, then waits 2
		/// seconds, or less if Shutdown signals, before reconnecting.
		/// </summary>
		public void Start()
		{
			this._isStarted = true;
			this._statusTimer = new System.Timers.Timer();
			this._statusTimer.Elapsed += new System.Timers.ElapsedEventHandler(this._statusTimer_Elapsed);
			this._statusTimer.Interval = STATUS_CHECK;
			this._statusTimer.Start();
			// _isActive is not set here; if it is false when Start is called, only the timer
			// starts and the method returns.
			while (this._isActive)
			{
				// A fresh event is created on each pass. Shutdown sets the current one so the
				// 2-second wait ends at once.
				this._retryConnectionEvent = new System.Threading.AutoResetEvent(false);
				try
				{
					TorteRex.Decoder.Objects.Enums.DecoderConnectionType connectionType = this._connectionType;
					// Connection types other than SerialUSB and Ethernet start nothing, so the
					// loop just waits and repeats.
					if (connectionType != TorteRex.Decoder.Objects.Enums.DecoderConnectionType.SerialUSB)
					{
						if (connectionType == TorteRex.Decoder.Objects.Enums.DecoderConnectionType.Ethernet)
						{
							this.StartEthernet();
						}
					}
					else
					{
						this.StartSerialUSB();
					}
				}
				catch (System.Exception ex)
				{
					this._decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
				}
				this._retryConnectionEvent.WaitOne(2000);
			}
		}
		/// <summary>
		/// Clears the stored offset so the next race-mode-on command computes a new one.
		/// </summary>
		public void ResetUTCAdjustment()
		{
			this._decoderMicrosecondsUTCAdjustment = 0L;
			this._isUTCAdjustmentCompleted = false;
		}
		public void RequestTime()
		{
		}
		public void ResetCalibration(long? frequency)
		{
		}
		/// <summary>
		/// Start must have run first, because the timer and the retry event are created there.
		/// Clearing _isActive stops the read loops once their current Read returns, and Set wakes
		/// Start's wait so the method exits promptly.
		/// </summary>
		public void Shutdown()
		{
			this._statusTimer.Stop();
			this._isActive = false;
			this._retryConnectionEvent.Set();
		}
		/// <summary>
		/// If deserialization returns null, the previous settings stay in place instead of being
		/// cleared.
		/// </summary>
		public void LoadSettingsXML(string settingsXML)
		{
			TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettings chorusRFLaptimerDecoderSettings = base.DeserializeSettingsXML<TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettings>(settingsXML);
			if (chorusRFLaptimerDecoderSettings == null)
			{
				return;
			}
			this._chorusRFLaptimerDecoderSettings = chorusRFLaptimerDecoderSettings;
		}
		/// <summary>
		/// Captures the sounds flag and each node's ID, band, channel, frequency and threshold. The
		/// foreach casts every entry to the concrete ChorusRFLaptimerNode, so Nodes must hold only
		/// that type.
		/// </summary>
		public string GetSettingsXML()
		{
			TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettings chorusRFLaptimerDecoderSettings = new TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettings();
			chorusRFLaptimerDecoderSettings.IsSoundsEnabled = this.IsSoundsEnabled;
			chorusRFLaptimerDecoderSettings.Nodes = new System.Collections.Generic.List<TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettingsNode>();
			foreach (TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node in this._nodes)
			{
				TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettingsNode chorusRFLaptimerDecoderSettingsNode = new TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettingsNode
				{
					ID = node.ID,
					Band = node.Band,
					Channel = node.Channel,
					Frequency = node.Frequency,
					Threshold = node.Threshold
				};
				chorusRFLaptimerDecoderSettings.Nodes.Add(chorusRFLaptimerDecoderSettingsNode);
			}
			return base.SerializeSettingsXML<TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettings>(chorusRFLaptimerDecoderSettings);
		}
		public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
		{
			throw new System.NotSupportedException();
		}
		public void RetrievePassingRecords(System.DateTime fromDateTime, System.DateTime? toDateTime)
		{
			throw new System.NotSupportedException();
		}
		/// <summary>
		/// Race mode 2 starts racing on all nodes and also fixes the UTC offset; see
		/// SendSetRaceModeToAllNodes.
		/// </summary>
		public void RaceModeOn()
		{
			this.SendSetRaceModeToAllNodes(2);
		}
		public void RaceModeOff()
		{
			this.SendSetRaceModeToAllNodes(0);
		}
		/// <summary>
		/// The interval is sent as four hex digits; for example, 100 ms becomes R*I0064.
		/// </summary>
		public void ChangeRSSIMonitoringInterval(int milliseconds)
		{
			this.SendSetRSSIMonitoringIntervalCommandToAllNodes(milliseconds);
		}
		/// <summary>
		/// Broadcasts the fixed line R*H1 to every node over the connected link.
		/// </summary>
		public void SetupThresholdsForNodes()
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = "R*H1\n";
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// Returns at once when there is no port name, and Start waits and retries. Otherwise it
		/// opens the port at 115200 baud, 8 data bits, no parity, one stop bit and no handshake. It
		/// then reads blocks until Read returns 0, an exception escapes or Shutdown clears
		/// _isActive.
		/// </summary>
		private void StartSerialUSB()
		{
			if (this._portName == null)
			{
				return;
			}
			this._serialPort = new System.IO.Ports.SerialPort();
			this._serialPort.PortName = this._portName;
			this._serialPort.BaudRate = 115200;
			this._serialPort.Parity = System.IO.Ports.Parity.None;
			this._serialPort.DataBits = 8;
			this._serialPort.StopBits = System.IO.Ports.StopBits.One;
			this._serialPort.Handshake = System.IO.Ports.Handshake.None;
			this._serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
			this._serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;
			// Each new serial connection forces the clock offset to be recomputed at the next race
			// start. The Ethernet path does not reset this flag.
			this._isUTCAdjustmentCompleted = false;
			this._message = new System.Collections.Generic.List<byte>();
			try
			{
				this._serialPort.Open();
				// After opening, reads and writes may wait up to 10 seconds before throwing.
				this._serialPort.ReadTimeout = READSYNC_TIMEOUT;
				this._serialPort.WriteTimeout = WRITESYNC_TIMEOUT;
				// Enumeration is the first command on every serial connection. Its reply builds
				// Nodes and triggers the follow-up queries.
				this.SendEnumerateNodesCommand();
				this._message = new System.Collections.Generic.List<byte>();
				// The same 8 KB buffer is reused for every read, which is why SerialDataReceived
				// copies the filled part before parsing.
				byte[] buffer = new byte[8192];
				int bytesRead;
				do
				{
					bytesRead = this._serialPort.BaseStream.Read(buffer, 0, buffer.Length);
					if (bytesRead > 0)
					{
						this.SerialDataReceived(buffer, bytesRead);
					}
				}
				while (bytesRead > 0 && this._isActive);
			}
			finally
			{
				// Runs on every exit path, including timeouts, so the port is closed and the
				// status set to Disconnected before Start retries.
				this.CloseUSBSerialConnection();
				base.ChangeStatus(TorteRex.Decoder.Objects.Enums.DecoderStatus.Disconnected);
			}
		}
		/// <summary>
		/// Copies only the bytesToRead valid bytes. A parse exception marks the decoder
		/// Disconnected but does not stop the read loop, so the next block is still processed.
		/// </summary>
		private void SerialDataReceived(byte[] data, int bytesToRead)
		{
			data = System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Take<byte>(data, bytesToRead));
			try
			{
				this.BuildChorusRFLaptimerMessage(data);
			}
			catch
			{
				base.ChangeStatus(TorteRex.Decoder.Objects.Enums.DecoderStatus.Disconnected);
			}
		}
		/// <summary>
		/// If the address does not parse, the method returns before any socket is made and Start
		/// retries after its wait. The connect on port 9000 waits up to 2 seconds; if it times out,
		/// the method returns, and the outer finally still closes the connection and reports
		/// Disconnected.
		/// </summary>
		private void StartEthernet()
		{
			System.Net.IPAddress address;
			if (!System.Net.IPAddress.TryParse(this._ipAddress, out address))
			{
				return;
			}
			try
			{
				this._tcpClient = new System.Net.Sockets.TcpClient();
				// If the connect faults instead of timing out, Wait throws an AggregateException.
				// It reaches Start's catch after both finally blocks have run.
				if (!this._tcpClient.ConnectAsync(this._ipAddress, PORT_NUMBER).Wait(CONNECT_READSYNC_TIMEOUT))
				{
					return;
				}
				System.Net.Sockets.NetworkStream tcpClientNetworkStream;
				// The inner finally disposes this local copy of the stream;
				// CloseEthernetConnection runs after it.
				this._tcpClientNetworkStream = tcpClientNetworkStream = this._tcpClient.GetStream();
				try
				{
					this._tcpClientNetworkStream.ReadTimeout = READSYNC_TIMEOUT;
					this._tcpClientNetworkStream.WriteTimeout = WRITESYNC_TIMEOUT;
					this.SendEnumerateNodesCommand();
					this._message = new System.Collections.Generic.List<byte>();
					byte[] buffer = new byte[8192];
					int bytesToRead;
					do
					{
						// Read blocks until data arrives. It returns 0 when the remote side
						// closes, which ends the loop, and throws once READSYNC_TIMEOUT passes.
						bytesToRead = this._tcpClientNetworkStream.Read(buffer, 0, buffer.Length);
						if (bytesToRead > 0)
						{
							this.EthernetDataReceived(buffer, bytesToRead);
						}
					}
					while (bytesToRead > 0 && this._isActive);
				}
				finally
				{
					if (tcpClientNetworkStream != null)
					{
						((System.IDisposable)tcpClientNetworkStream).Dispose();
					}
				}
			}
			finally
			{
				this.CloseEthernetConnection();
				base.ChangeStatus(TorteRex.Decoder.Objects.Enums.DecoderStatus.Disconnected);
			}
		}
		/// <summary>
		/// Does the same copy-and-parse step as SerialDataReceived, for blocks from the network
		/// stream.
		/// </summary>
		private void EthernetDataReceived(byte[] data, int bytesToRead)
		{
			data = System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Take<byte>(data, bytesToRead));
			try
			{
				this.BuildChorusRFLaptimerMessage(data);
			}
			catch
			{
				base.ChangeStatus(TorteRex.Decoder.Objects.Enums.DecoderStatus.Disconnected);
			}
		}
		/// <summary>
		/// Writes the node number in hex and maps the band letter to its numeric ID; for example,
		/// node 2 with band F gives R2B4.
		/// </summary>
		public void SendBandCommand(sbyte nodeNumber, string band)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			int bandID = this.ConvertBandToBandID(band);
			string command = string.Format("R{0}B{1}\n", nodeNumber.ToString("X"), bandID.ToString("X"));
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// Channels are 1-based here and 0-based on the wire, so channel 8 on node 1 is sent as
		/// R1C7. ParseChorusRFLaptimerChannel adds the 1 back.
		/// </summary>
		public void SendChannelCommand(sbyte nodeNumber, int channel)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			channel--;
			string command = string.Format("R{0}C{1}\n", nodeNumber.ToString("X"), channel.ToString("X"));
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// Sends the frequency as four hex digits; for example, 5800 on node 0 becomes R0F16A8.
		/// </summary>
		public void SendFrequencyCommand(sbyte nodeNumber, int frequency)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}F{1}\n", nodeNumber.ToString("X"), frequency.ToString("X4"));
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// Sends the threshold as four hex digits; for example, 190 on node 3 becomes R3T00BE.
		/// </summary>
		public void SendThresholdCommand(sbyte nodeNumber, int threshold)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}T{1}\n", nodeNumber.ToString("X"), threshold.ToString("X4"));
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// Splits the stream into lines at byte 10 ('\n'). The newline stays in the line passed on,
		/// because validation checks for it. Bytes after the last newline stay in _message for the
		/// next block, so a line split across two reads is joined back together.
		/// </summary>
		private void BuildChorusRFLaptimerMessage(byte[] data)
		{
			foreach (byte item in data)
			{
				this._message.Add(item);
				if (item != 10)
				{
					continue;
				}
				this.ParseChorusRFLaptimerProtocol(this._message);
				this._message = new System.Collections.Generic.List<byte>();
			}
		}
		private void ParseChorusRFLaptimerProtocol(System.Collections.Generic.List<byte> byteline)
		{
			// The raw text is decoded first so it is available both for the records and for the
			// error message.
			string stringFromBytes_ignoreErrors = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			try
			{
				// Lines with an unaccepted first byte are dropped without any report.
				if (!this.ValidateChorusRFLaptimerForPacketTypeEOR(byteline))
				{
					return;
				}
				TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerPacketType chorusRFLaptimerPacketType = this.ParseChorusRFLaptimerPacketType(byteline);
				// From here on, the list holds only the text between the packet-type byte and the
				// newline. Every handler below removes bytes from it as it reads them.
				this.RemoveChorusRFLaptimerPacketTypeEOR(byteline);
				switch (chorusRFLaptimerPacketType)
				{
					case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerPacketType.Enumeration:
						this.ParseChorusRFLaptimerEnumerationPacket(byteline);
						break;
					case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerPacketType.Response:
						{
							// The node ID is one decimal digit. A line for a node not in Nodes is
							// ignored, while a non-digit throws and the catch reports it.
							TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode chorusRFLaptimerNode = this.ParseChorusRFLaptimerNode(byteline);
							if (chorusRFLaptimerNode == null)
							{
								break;
							}
							this.RemoveChorusRFLaptimerNode(byteline);
							// The byte after the node digit selects the handler and is then
							// removed, leaving only the value text. Handlers read this text as hex
							// unless they compare it with "1".
							TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType chorusRFLaptimerResponseType = this.ParseChorusRFLaptimerResponseType(byteline);
							this.RemoveChorusRFLaptimerResponseType(byteline);
							// Response types without a case here are read and then ignored.
							switch (chorusRFLaptimerResponseType)
							{
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.CurrentRSSI:
									this.ParseChorusRFLaptimerCurrentRSSI(chorusRFLaptimerNode, byteline, stringFromBytes_ignoreErrors);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.CurrentTimeInMilliseconds:
									this.ParseChorusRFLaptimerCurrentTime(chorusRFLaptimerNode, byteline, stringFromBytes_ignoreErrors);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.LapTime:
									this.ParseChorusRFLaptimerLapTime(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.APIVersion:
									this.ParseChorusRFLaptimerAPIVersion(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.LiPoVoltage:
									this.ParseChorusRFLaptimerLiPoVoltage(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.ConfiguredState:
									this.ParseChorusRFLaptimerConfiguredState(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.RaceMode:
									this.ParseChorusRFLaptimerRaceMode(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.MinimalLapTime:
									this.ParseChorusRFLaptimerMinimalLapTime(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.Band:
									this.ParseChorusRFLaptimerBand(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.Channel:
									this.ParseChorusRFLaptimerChannel(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.Frequency:
									this.ParseChorusRFLaptimerFrequency(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.Threshold:
									this.ParseChorusRFLaptimerThreshold(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.EnableDisableSounds:
									this.ParseChorusRFLaptimerEnabledDisableSounds(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.SetTimeAdjustmentValue:
									this.ParseChorusRFLaptimerSetTimeAdjustmentValue(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.RSSIMonitoringInterval:
									this.ParseChorusRFLaptimerRSSIMonitoringInterval(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.WaitMinLapForFirstLap:
									this.ParseChorusRFLaptimerWaitMinLapForFirstLap(chorusRFLaptimerNode, byteline);
									break;
								case TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType.SetupThresholdMode:
									this.ParseChorusRFLaptimerSetupThresholdMode(chorusRFLaptimerNode, byteline);
									break;
							}
							break;
						}
				}
			}
			catch
			{
				// Any parse failure, such as bad hex, a short line or a failed cast, is reported
				// with the full raw line. Reading continues with the next line.
				this._decoderManager.OnErrorOccurred("ParseChorusRFLaptimerMessage Parse Error", "ParseChorusRFLaptimer parsing error for record: " + stringFromBytes_ignoreErrors);
			}
		}
		/// <summary>
		/// Byte 0 must be 78 or 83, the only two packet-type values accepted, and the last byte
		/// must be the newline. An empty list would throw at the first index, but
		/// BuildChorusRFLaptimerMessage only passes lines that end in a newline.
		/// </summary>
		private bool ValidateChorusRFLaptimerForPacketTypeEOR(System.Collections.Generic.List<byte> byteline)
		{
			if (byteline[0] != 78 && byteline[0] != 83)
			{
				return false;
			}
			if (byteline[byteline.Count - 1] != 10)
			{
				return false;
			}
			return true;
		}
		private TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerPacketType ParseChorusRFLaptimerPacketType(System.Collections.Generic.List<byte> byteline)
		{
			// Casts the raw byte straight to the enum, so only the two values let through by
			// validation reach the switch.
			return (TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerPacketType)System.Enum.ToObject(typeof(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerPacketType), byteline[0]);
		}
		private void RemoveChorusRFLaptimerPacketTypeEOR(System.Collections.Generic.List<byte> byteline)
		{
			// List.Remove deletes the first element equal to byteline[0], which is index 0 itself;
			// RemoveAt then drops the trailing newline.
			byteline.Remove(byteline[0]);
			byteline.RemoveAt(byteline.Count - 1);
		}
		/// <summary>
		/// The payload must be exactly one character, read as a decimal node count, so at most 9
		/// nodes can exist. For example, a payload of 4 creates four nodes, built with indexes 0 to
		/// 3. The old Nodes collection and any values read into it are replaced.
		/// </summary>
		private void ParseChorusRFLaptimerEnumerationPacket(System.Collections.Generic.List<byte> byteline)
		{
			string nodeBatchString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			if (nodeBatchString?.Length != 1)
			{
				return;
			}
			this.Nodes = new System.Collections.ObjectModel.ObservableCollection<TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerNode>();
			int nodeCount = System.Convert.ToInt32(nodeBatchString);
			for (int i = 0; i < nodeCount; i++)
			{
				TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode chorusRFLaptimerNode = new TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode(this, i);
				this.Nodes.Add(chorusRFLaptimerNode);
			}
			this.RequestTime();
			// Asks all nodes for RSSI, time, API version, voltage and configured state. The
			// configured-state replies drive per-node setup in
			// ParseChorusRFLaptimerConfiguredState.
			this.SendGetCurrentRSSIToAllNodes();
			this.SendGetCurrentTimeCommandToAllNodes();
			this.SendGetImplementedAPIToAllNodes();
			this.SendGetLiPoVoltageToAllNodes();
			this.SendGetConfiguredStateCommandToAllNodes();
		}
		private TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode ParseChorusRFLaptimerNode(System.Collections.Generic.List<byte> byteline)
		{
			// Only the first payload character is the node ID, so replies cannot address IDs above
			// 9.
			string nodeIDString = System.Text.Encoding.ASCII.GetString(new byte[1] { byteline[0] }, 0, 1);
			if (nodeIDString?.Length != 1)
			{
				return null;
			}
			int nodeID = System.Convert.ToInt32(nodeIDString);
			// FirstOrDefault returns null for an unknown ID, and the caller then drops the line.
			return (TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode)this._nodes.Where((TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerNode x) => x.ID == nodeID).FirstOrDefault<TorteRex.Decoder.Objects.Interfaces.IChorusRFLaptimerNode>();
		}
		private void RemoveChorusRFLaptimerNode(System.Collections.Generic.List<byte> byteline)
		{
			byteline.Remove(byteline[0]);
		}
		private TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType ParseChorusRFLaptimerResponseType(System.Collections.Generic.List<byte> byteline)
		{
			return (TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType)System.Enum.ToObject(typeof(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerResponseType), byteline[0]);
		}
		private void RemoveChorusRFLaptimerResponseType(System.Collections.Generic.List<byte> byteline)
		{
			byteline.Remove(byteline[0]);
		}
		/// <summary>
		/// The RSSI payload is hex; for example, 00C8 gives 200. Only node 0's reply produces a
		/// status record, so one broadcast poll yields one status record instead of one per node.
		/// </summary>
		private void ParseChorusRFLaptimerCurrentRSSI(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline, string rawRecordData)
		{
			string rssiString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			node.RSSI = short.Parse(rssiString, System.Globalization.NumberStyles.HexNumber);
			if (node.ID == 0)
			{
				base.SendStatusDecoderRecord(TorteRex.TimingEngine.Helpers.TimeHelper.MicrosecondsUTCNow, 0L, rawRecordData);
			}
		}
		/// <summary>
		/// The node's clock arrives in hex milliseconds and is converted to microseconds; for
		/// example, 3E8 is 1000 ms, or 1,000,000 µs. Only node 0 feeds the time record.
		/// </summary>
		private void ParseChorusRFLaptimerCurrentTime(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline, string rawRecordData)
		{
			string millisecondsString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			long milliseconds = long.Parse(millisecondsString, System.Globalization.NumberStyles.HexNumber);
			long microseconds = TorteRex.TimingEngine.Helpers.TimeHelper.ConvertMillisecondsToMicroseconds(milliseconds);
			if (node.ID == 0)
			{
				base.SendTimeDecoderRecord(microseconds, rawRecordData);
			}
		}
		/// <summary>
		/// Any node's reply overwrites FirmwareVersion with the hex value written in decimal; for
		/// example, 0104 becomes 260.
		/// </summary>
		private void ParseChorusRFLaptimerAPIVersion(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string versionString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			base.FirmwareVersion = short.Parse(versionString, System.Globalization.NumberStyles.HexNumber).ToString();
		}
		/// <summary>
		/// The raw hex reading is scaled by 55/1024; for example, 0100 is 256 and gives 13.75 V.
		/// The settings display is then refreshed so views can re-read LiPoVoltage.
		/// </summary>
		private void ParseChorusRFLaptimerLiPoVoltage(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string voltageString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			node.LiPoVoltage = (float)short.Parse(voltageString, System.Globalization.NumberStyles.HexNumber) * 55f / 1024f;
			this._decoderManager.OnDecoderSettingsDisplayChanged(this);
		}
		/// <summary>
		/// Decides for each node whether to read or write its radio settings. It then always resets
		/// race mode, minimal lap time, time adjustment and first-lap wait to 0 or off, and sets
		/// sounds from the loaded settings. A configured node ("1") is queried for band, channel,
		/// frequency and threshold. For an unconfigured node, a band already held in memory means
		/// those values are written back. Otherwise saved settings for its ID are copied into the
		/// node, and with no saved entry the node is queried instead.
		/// </summary>
		private void ParseChorusRFLaptimerConfiguredState(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string isConfiguredString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			// Any payload other than exactly "1" counts as not configured.
			bool isConfigured = isConfiguredString == "1" ? true : false;
			if (isConfigured)
			{
				this.SendGetBandCommand(node.ID);
				this.SendGetChannelCommand(node.ID);
				this.SendGetFrequencyCommand(node.ID);
				this.SendGetThresholdCommand(node.ID);
			}
			else if (!isConfigured)
			{
				// A non-empty band means this node object already holds values, so the device is
				// set up again from them.
				if (!string.IsNullOrEmpty(node.Band))
				{
					this.SendBandCommand((sbyte)node.ID, node.Band);
					this.SendChannelCommand((sbyte)node.ID, node.Channel);
					this.SendFrequencyCommand((sbyte)node.ID, node.Frequency);
					this.SendThresholdCommand((sbyte)node.ID, node.Threshold);
				}
				else
				{
					// Saved entries are matched by node ID. Null settings or a null Nodes list
					// fall through to the query branch.
					TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettingsNode chorusRFLaptimerDecoderSettingsNode = this._chorusRFLaptimerDecoderSettings?.Nodes?.Where((TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettingsNode x) => x.ID == node.ID).FirstOrDefault<TorteRex.Decoder.ChorusRFLaptimer.ChorusRFLaptimerDecoderSettingsNode>();
					if (chorusRFLaptimerDecoderSettingsNode != null)
					{
						node.Band = chorusRFLaptimerDecoderSettingsNode.Band;
						node.Channel = chorusRFLaptimerDecoderSettingsNode.Channel;
						node.Frequency = chorusRFLaptimerDecoderSettingsNode.Frequency;
						node.Threshold = chorusRFLaptimerDecoderSettingsNode.Threshold;
					}
					else
					{
						this.SendGetBandCommand(node.ID);
						this.SendGetChannelCommand(node.ID);
						this.SendGetFrequencyCommand(node.ID);
						this.SendGetThresholdCommand(node.ID);
					}
				}
			}
			this.SendSetRaceModeCommand(node.ID, 0);
			this.SendSetMinimalLapTimeCommand(node.ID, 0);
			this.SendSetTimeAdjustmentValueCommand(node.ID, 0L);
			this.SendSetWaitMinLapForFirstLapCommand(node.ID, false);
			// Uses the saved flag, not the IsSoundsEnabled property; when no settings are loaded,
			// sounds are switched off.
			this.SendSetEnableDisableSoundsCommand(node.ID, this._chorusRFLaptimerDecoderSettings != null && this._chorusRFLaptimerDecoderSettings.IsSoundsEnabled);
		}
		private void ParseChorusRFLaptimerRaceMode(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string raceModeString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			sbyte raceMode = sbyte.Parse(raceModeString, System.Globalization.NumberStyles.HexNumber);
		}
		private void ParseChorusRFLaptimerMinimalLapTime(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string minimalLapTimeString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			short minimalLapTime = short.Parse(minimalLapTimeString, System.Globalization.NumberStyles.HexNumber);
		}
		private void ParseChorusRFLaptimerBand(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string bandIDString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			// The band ID is hex and is mapped to a letter code; for example, 4 gives F, and
			// unknown IDs give an empty string.
			int bandID = sbyte.Parse(bandIDString, System.Globalization.NumberStyles.HexNumber);
			node.ReceiveBand(this.ConvertBandIDToBand(bandID));
		}
		private void ParseChorusRFLaptimerChannel(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string channelString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			// Adds 1 to turn the device's 0-based channel into the 1-based value that
			// SendChannelCommand expects; for example, 7 becomes 8.
			int channel = sbyte.Parse(channelString, System.Globalization.NumberStyles.HexNumber) + 1;
			node.ReceiveChannel(channel);
		}
		private void ParseChorusRFLaptimerFrequency(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string frequencyString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			// Reads four hex digits; for example, 16A8 gives 5800.
			short frequency = short.Parse(frequencyString, System.Globalization.NumberStyles.HexNumber);
			node.ReceiveFrequency(frequency);
		}
		private void ParseChorusRFLaptimerThreshold(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string thresholdString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			short threshold = short.Parse(thresholdString, System.Globalization.NumberStyles.HexNumber);
			node.ReceiveThreshold(threshold);
		}
		private void ParseChorusRFLaptimerEnabledDisableSounds(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string soundString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			// Only "1" means enabled; any other text means disabled.
			node.IsSoundEnabled = soundString == "1" ? true : false;
		}
		private void ParseChorusRFLaptimerSetTimeAdjustmentValue(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string secondsString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			long seconds = long.Parse(secondsString, System.Globalization.NumberStyles.HexNumber);
		}
		private void ParseChorusRFLaptimerRSSIMonitoringInterval(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string millisecondsString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			int milliseconds = int.Parse(millisecondsString, System.Globalization.NumberStyles.HexNumber);
		}
		private void ParseChorusRFLaptimerWaitMinLapForFirstLap(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string enableString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			bool enable = enableString == "1" ? true : false;
		}
		private void ParseChorusRFLaptimerSetupThresholdMode(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string enableString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			// Any non-zero hex value enables threshold auto-detection, and 0 disables it.
			sbyte enable = sbyte.Parse(enableString, System.Globalization.NumberStyles.HexNumber);
			if (enable == 0)
			{
				node.IsThresholdAutoDetectionEnabled = false;
				return;
			}
			node.IsThresholdAutoDetectionEnabled = true;
		}
		/// <summary>
		/// The lap payload must be exactly 10 characters. The first two are skipped, and the
		/// remaining eight hex digits are the lap time in milliseconds; for example, 0100001F40
		/// gives 8000 ms, or 8,000,000 µs. The passing record carries the node's current frequency,
		/// its last RSSI and the raw payload.
		/// </summary>
		private void ParseChorusRFLaptimerLapTime(TorteRex.Decoder.ChorusRFLaptimer.Protocol.ChorusRFLaptimerNode node, System.Collections.Generic.List<byte> byteline)
		{
			string lapTimeString = System.Text.Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			if (lapTimeString.Length != 10)
			{
				return;
			}
			long milliseconds = long.Parse(lapTimeString.Substring(2, 8), System.Globalization.NumberStyles.HexNumber);
			long microseconds = TorteRex.TimingEngine.Helpers.TimeHelper.ConvertMillisecondsToMicroseconds(milliseconds);
			base.SendPassingRecordViewModel(microseconds, null, null, null, null, null, node.Frequency, null, null, null, node.RSSI, null, null, lapTimeString);
		}
		/// <summary>
		/// Sent on every connection, and by the status timer whenever Nodes is empty.
		/// </summary>
		private void SendEnumerateNodesCommand()
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = "N0\n";
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// A * in place of the node number addresses every node with a single line.
		/// </summary>
		private void SendGetCurrentRSSIToAllNodes()
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = "R*r\n";
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendGetCurrentTimeCommand(int nodeID)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}t\n", nodeID);
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendGetCurrentTimeCommandToAllNodes()
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = "R*t\n";
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendGetBulkDeviceStateCommandToAllNodes()
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = "R*a\n";
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendGetImplementedAPIToAllNodes()
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = "R*#\n";
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendGetLiPoVoltageToAllNodes()
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = "R*v\n";
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendGetConfiguredStateCommandToAllNodes()
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = "R*y\n";
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// Per-node Set commands write the node ID in decimal, while the public Send*Command
		/// methods write it in hex. The two forms agree because enumeration limits IDs to the
		/// single digits 0 to 9.
		/// </summary>
		private void SendSetRaceModeCommand(int nodeID, int raceModeID)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}R{1}\n", nodeID, raceModeID);
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// Mode 2 is used by RaceModeOn and mode 0 by RaceModeOff. Turning race mode on computes
		/// the UTC offset once, from decoder time 0, and then sends a time record with decoder time
		/// 0. The offset stays until ResetUTCAdjustment or a new serial connection clears the flag.
		/// </summary>
		private void SendSetRaceModeToAllNodes(int raceModeID)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R*R{0}\n", raceModeID);
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
			if (raceModeID == 2)
			{
				if (!this._isUTCAdjustmentCompleted)
				{
					base.DecoderMicrosecondsUTCAdjustment = TorteRex.TimingEngine.Helpers.TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(0L);
					base.IsUTCAdjustmentCompleted = true;
				}
				base.SendTimeDecoderRecord(0L, string.Empty);
			}
		}
		private void SendGetBandCommand(int nodeID)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}B\n", nodeID);
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendGetChannelCommand(int nodeID)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}C\n", nodeID);
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendGetFrequencyCommand(int nodeID)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}F\n", nodeID);
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendGetThresholdCommand(int nodeID)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}T\n", nodeID);
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// The sounds flag is sent as a single 1 or 0 digit.
		/// </summary>
		private void SendSetEnableDisableSoundsCommand(int nodeID, bool isOn)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}S{1}\n", nodeID, isOn ? "1" : "0");
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendSetEnableDisableSoundsToAllNodes(bool isOn)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R*S{0}\n", isOn ? "1" : "0");
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// Sends the minimal lap time as two hex digits; for example, 0 on node 1 gives R1M00.
		/// </summary>
		private void SendSetMinimalLapTimeCommand(int nodeID, sbyte minimalLapTime)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}M{1}\n", nodeID, minimalLapTime.ToString("X2"));
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// Sends the adjustment as eight hex digits; for example, 0 on node 2 gives R2J00000000.
		/// </summary>
		private void SendSetTimeAdjustmentValueCommand(int nodeID, long timeAdjustmentValue)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}J{1}\n", nodeID, timeAdjustmentValue.ToString("X8"));
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// The command letter here is the digit 1, followed by a 1 or 0; for example, node 0 with
		/// wait off gives R010.
		/// </summary>
		private void SendSetWaitMinLapForFirstLapCommand(int nodeID, bool wait)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R{0}1{1}\n", nodeID, wait ? "1" : "0");
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		private void SendSetRSSIMonitoringIntervalCommandToAllNodes(int milliseconds)
		{
			System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
			string command = string.Format("R*I{0}\n", milliseconds.ToString("X4"));
			list.AddRange(System.Text.Encoding.ASCII.GetBytes(command));
			base.SendBytesToDecoder(list, MILLISECONDS_TIMEOUT);
		}
		/// <summary>
		/// Maps device band IDs to letter codes. IDs 6 and 7 both become Co, and any other ID gives
		/// an empty string.
		/// </summary>
		private string ConvertBandIDToBand(int bandID)
		{
			switch (bandID)
			{
				case 0:
					return "R";
				case 1:
					return "A";
				case 2:
					return "B";
				case 3:
					return "E";
				case 4:
					return "F";
				case 5:
					return "D";
				case 6:
				case 7:
					return "Co";
				default:
					return string.Empty;
			}
		}
		/// <summary>
		/// Reverses ConvertBandIDToBand, except that Co always maps back to 6. An unknown or empty
		/// band falls back to 0, the R band, instead of failing.
		/// </summary>
		private int ConvertBandToBandID(string band)
		{
			switch (band)
			{
				case "R":
					return 0;
				case "A":
					return 1;
				case "B":
					return 2;
				case "E":
					return 3;
				case "F":
					return 4;
				case "D":
					return 5;
				case "Co":
					return 6;
				default:
					return 0;
			}
		}
		/// <summary>
		/// Fires every 5 seconds on a timer thread. While no nodes exist, it keeps re-sending N0 so
		/// enumeration is retried until a reply arrives. Otherwise it polls voltage and RSSI, which
		/// refreshes LiPoVoltage and, through node 0, the status records.
		/// </summary>
		private void _statusTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (this._nodes == null || this._nodes.Count == 0)
			{
				this.SendEnumerateNodesCommand();
				return;
			}
			this.SendGetLiPoVoltageToAllNodes();
			this.SendGetCurrentRSSIToAllNodes();
		}
	}
}
