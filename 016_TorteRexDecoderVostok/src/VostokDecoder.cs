/*
 * Connects to a Vostok timing decoder over a serial port or TCP, rebuilds whole records from the
 * incoming byte stream, checks each record's CRC and forwards status, passing, time, error, resend
 * and version records to the base class. Start keeps reconnecting while _isActive holds. Each
 * attempt runs StartSerialUSB or StartEthernet, which sends startup requests and then blocks
 * reading. Read chunks pass through the DataReceived handlers into BuildVostokMessage, which keeps
 * its framing state in fields between reads and hands each complete frame to ParseVostokProtocol.
 * Shutdown clears _isActive and wakes the retry wait.
 */
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;
using TorteRex.Decoder.Vostok.Protocol;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Timers;

namespace TorteRex.Decoder.Vostok
{
	/// <summary>
	/// Implements IDecoder by forwarding its members explicitly to DecoderBase, and adds its own
	/// connection, framing and parsing logic.
	/// </summary>
	public class VostokDecoder : DecoderBase, IDecoder
	{
		/// <summary>
		/// Timeouts in milliseconds. The short pair applies while a serial port opens or a TCP
		/// connect is awaited. The long pair applies to reads and writes once connected, and a read
		/// that waits longer than READSYNC_TIMEOUT throws and ends that connection attempt.
		/// </summary>
		private const int CONNECT_READSYNC_TIMEOUT = 2000;
		private const int CONNECT_WRITESYNC_TIMEOUT = 2000;
		private const int READSYNC_TIMEOUT = 10000;
		private const int WRITESYNC_TIMEOUT = 10000;

		/// <summary>
		/// A frame starts with SOR and ends with CR LF, and its fields are separated by VostokSep.
		/// The first character after SOR selects the record kind in ParseVostokProtocol.
		/// </summary>
		private const int VostokSOR = 0x01;
		private const int VostokEOR1 = 0x0D;
		private const int VostokEOR2 = 0x0A;
		private const char VostokSep = '\t';
		private const string VostokStatus = "#";
		private const string VostokPassing = "@";
		private const string VostokRequest = "?";
		private const string VostokResponse = "$";

		/// <summary>
		/// Reset at the start of every connection attempt. Until one record on the connection
		/// passes its CRC check, a CRC failure closes the connection as incompatible hardware;
		/// after that, failures are only reported.
		/// </summary>
		private bool _firstCRCCheckPassed = false;

		/// <summary>
		/// Framing state kept across reads, so a record split over two chunks is still joined:
		/// whether a SOR has been seen, whether the previous byte was CR, and the bytes collected
		/// so far.
		/// </summary>
		private bool _isBuildingMessage = false;
		private bool _isAlmostEndingMessage = false;
		private List<byte> _message = new List<byte>();

		/// <summary>
		/// Sets the decoder type and the capability flags reported through IDecoder. The UTC
		/// adjustment stays zero and not completed until the first valid time reply is parsed.
		/// </summary>
		public VostokDecoder(IBluetoothLEAbility iBluetoothLEAbility) : base(iBluetoothLEAbility)
		{
			_type = Objects.Enums.DecoderType.Vostok;
			_decoderReaderType = Objects.Enums.DecoderReaderType.Transponder;

			_isUTCAdjustmentCompleted = false;
			_decoderMicrosecondsUTCAdjustment = 0;

			//Decoder Settings
			_isConnectionSettingsAvailable = true;
			_isUSBSerialAvailable = true;
			_isUSBSerialAdvancedOptionsAvailable = false;
			_isEthernetAvailable = true;
			_isBluetoothSmartAvailable = false;
			_isUSBDirectAvailable = false;

			//Decoder Commands
			_isRetrievalByPassingNumberRangeAvailable = false;
			_isRetrievalByDateTimeRangeAvailable = false;

			//Decoder Capabilities
			_isTimelineNumberingConfigurable = true;
		}

		/// <summary>
		/// Blocks the calling thread and runs one connection attempt per pass while _isActive
		/// holds. Each pass clears the CRC flag and creates a fresh retry event before running the
		/// blocking serial or Ethernet routine. Exceptions from that routine, such as read
		/// timeouts, are reported and swallowed. The loop then waits two seconds, or until Shutdown
		/// signals, before the next attempt; an unknown connection type simply waits and retries.
		/// </summary>
		public void Start()
		{


			_isStarted = true;
			while (_isActive)
			{
				_firstCRCCheckPassed = false;
				_retryConnectionEvent = new AutoResetEvent(false);
				try
				{
					switch (_connectionType)
					{
						case Objects.Enums.DecoderConnectionType.SerialUSB: StartSerialUSB(); break;
						case Objects.Enums.DecoderConnectionType.Ethernet: StartEthernet(); break;
						default: break;
					}
				}
				catch (Exception ex)
				{
					_decoderManager.OnErrorOccurred("Decoder Connection Start Loop Error", ex.ToString());
				}
				_retryConnectionEvent.WaitOne(1000 * 2);
			}
		}

		/// <summary>
		/// The next valid time reply recomputes the adjustment in ParseVostokTimeRecord, because
		/// the completed flag is cleared here.
		/// </summary>
		public void ResetUTCAdjustment()
		{
			_decoderMicrosecondsUTCAdjustment = 0;
			_isUTCAdjustmentCompleted = false;
			RequestTime();
		}

		public void RequestTime()
		{
			SendVostokTimeGetCommand();
		}

		public void ResetCalibration(long? frequency)
		{
			return; //The Vostok has no such concept
		}

		/// <summary>
		/// Clearing _isActive stops either read loop once its current read returns and ends Start's
		/// loop, and setting the event cuts short any pending retry wait.
		/// </summary>
		public void Shutdown()
		{
			_isActive = false;
			_retryConnectionEvent.Set();
		}

		public void LoadSettingsXML(string settingsXML)
		{
			//Do Nothing
		}

		public string GetSettingsXML()
		{
			return null; //Do Nothing
		}

		public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
		{
			throw new NotImplementedException();
		}

		public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
		{
			throw new NotImplementedException();
		}

		private void StartSerialUSB()
		{
			// With no port configured this returns at once, and Start tries again after its wait.
			if (_portName == null) return;

			_serialPort = new SerialPort();
			_serialPort.PortName = _portName;
			_serialPort.BaudRate = 9600;
			_serialPort.Parity = Parity.None;
			_serialPort.DataBits = 8;
			_serialPort.StopBits = StopBits.One;
			_serialPort.Handshake = Handshake.None;
			// The short timeouts cover only the open call and are raised right after it succeeds.
			_serialPort.ReadTimeout = CONNECT_READSYNC_TIMEOUT;
			_serialPort.WriteTimeout = CONNECT_WRITESYNC_TIMEOUT;

			_isBuildingMessage = false;
			_isAlmostEndingMessage = false;
			_message = new List<byte>();

			try
			{
				_serialPort.Open();

				//Once the port is open, increase the comfort period for big data transfers
				_serialPort.ReadTimeout = READSYNC_TIMEOUT;
				_serialPort.WriteTimeout = WRITESYNC_TIMEOUT;

				//Decoder startup process for compatible with FirstWare2010-all-system-settings.pdf -> 3 COM-port mode configuration 
				SendVostokSwitchCOMPortProtocolModeCommand();
				// The startup requests are written before reading begins, so their replies are
				// picked up by the read loop below.
				SendVostokAskVersionCommand();
				_isUTCAdjustmentCompleted = false; //Reset DecoderUTCAjustment in Checker
				RequestTime();

				// Framing state is cleared again just before reading, so no partial record is
				// carried into this connection.
				_isBuildingMessage = false;
				_isAlmostEndingMessage = false;
				_message = new List<byte>();

				//Receive the data from the port and continue until told to stop
				byte[] buffer = new byte[1024 * 8];
				int bufferDataCount = 0;
				do
				{
					// Read blocks until bytes arrive and returns 0 when the stream ends. A timeout
					// throws, skips the loop and passes through the finally block to Start's
					// catch.
					bufferDataCount = _serialPort.BaseStream.Read(buffer, 0, buffer.Length);
					if (bufferDataCount > 0)
					{
						SerialDataReceived(buffer, bufferDataCount);
					}
				} while ((bufferDataCount > 0) && _isActive);
			}
			finally
			{
				// Runs on every exit, normal or by exception, so the port is closed and the status
				// is Bad before Start retries.
				CloseUSBSerialConnection();
				ChangeStatus(Objects.Enums.DecoderStatus.Bad);
			}
		}

		private void SerialDataReceived(byte[] data, int bytesToRead)
		{
			//Keep only the bytes read (remove the extra blank data)
			data = data.Take(bytesToRead).ToArray();

			// An exception from framing only marks the status Bad, and the read loop carries on
			// with the next chunk.
			try
			{
				BuildVostokMessage(data);
			}
			catch
			{
				ChangeStatus(Objects.Enums.DecoderStatus.Bad);
			}
		}

		#region Start - Ethernet

		private void StartEthernet()
		{
			// The decoder is always reached on TCP port 5100. An address that does not parse skips
			// the attempt without touching the status.
			int port = 5100;
			IPAddress ipAddress;
			if (System.Net.IPAddress.TryParse(_ipAddress, out ipAddress))
			{
				try
				{
					_tcpClient = new TcpClient();
					// Waits up to CONNECT_READSYNC_TIMEOUT for the connection. On a timeout the
					// early return still runs the finally block, which closes the client and marks
					// the status Bad; a refused connection throws there and reaches Start's catch.
					bool hadConnection = _tcpClient.ConnectAsync(_ipAddress, port).Wait(CONNECT_READSYNC_TIMEOUT);
					if (!hadConnection) return;

					// The stream is stored in the field as well as the using variable, and the
					// using block disposes it when reading ends.
					using (NetworkStream networkStream = _tcpClientNetworkStream = _tcpClient.GetStream())
					{
						_tcpClientNetworkStream.ReadTimeout = READSYNC_TIMEOUT;
						_tcpClientNetworkStream.WriteTimeout = WRITESYNC_TIMEOUT;

						//Decoder startup process
						SendVostokAskVersionCommand();
						_isUTCAdjustmentCompleted = false; //Reset DecoderUTCAjustment in Checker
						RequestTime();

						_isBuildingMessage = false;
						_isAlmostEndingMessage = false;
						_message = new List<byte>();

						//Receive the data from the port and continue until told to stop
						byte[] buffer = new byte[1024 * 8];
						int bufferDataCount = 0;
						do
						{
							// Ends the same way as the serial loop: 0 bytes or a cleared _isActive
							// stops it, and a timeout throws.
							bufferDataCount = _tcpClientNetworkStream.Read(buffer, 0, buffer.Length);
							if (bufferDataCount > 0)
							{
								EthernetDataReceived(buffer, bufferDataCount);
							}
						} while ((bufferDataCount > 0) && _isActive);
					}
				}
				finally
				{
					CloseEthernetConnection();
					ChangeStatus(Objects.Enums.DecoderStatus.Bad);
				}
			}
		}

		/// <summary>
		/// Behaves like SerialDataReceived: only the filled part of the buffer is framed, and a
		/// failure marks the status Bad without stopping the read loop.
		/// </summary>
		private void EthernetDataReceived(byte[] data, int bytesToRead)
		{
			//Keep only the bytes read (remove the extra blank data)
			data = data.Take(bytesToRead).ToArray();

			try
			{
				BuildVostokMessage(data);
			}
			catch
			{
				ChangeStatus(Objects.Enums.DecoderStatus.Bad);
			}
		}

		#endregion

		#region Build/Parse - VostokMessage

		/// <summary>
		/// Bytes before a SOR are dropped. While building, every byte is appended: a CR sets the
		/// almost-ending flag, and any other byte except an LF clears it. An LF right after a CR
		/// completes the frame, which is parsed and then replaced with a new list. For example, 00
		/// 01 24 41 0D 0A yields the frame 01 24 41 0D 0A, even if a read boundary falls between 0D
		/// and 0A. A SOR byte inside a frame is kept as data.
		/// </summary>
		private void BuildVostokMessage(byte[] data)
		{
			foreach (byte dataByte in data)
			{
				if (!_isBuildingMessage && dataByte == VostokSOR)
				{
					_isBuildingMessage = true;
					_message = new List<byte>();
				}

				if (_isBuildingMessage)
				{
					_message.Add(dataByte);
					if (dataByte == VostokEOR1)
					{
						_isAlmostEndingMessage = true;
					}
					else
					{
						if (_isAlmostEndingMessage && dataByte == VostokEOR2)
						{
							_isBuildingMessage = false;

							ParseVostokProtocol(_message);

							_message = new List<byte>();
						}
						else
						{
							_isAlmostEndingMessage = false;
						}
					}
				}
			}
		}

		private void ParseVostokProtocol(List<byte> byteline)
		{
			// Decoded before SOR and EOR are stripped, so this text, used later for error messages
			// and field splitting, still begins with the SOR byte and ends with CR LF.
			var result = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);

			try
			{
				//Validate that the SOR, EOR are in right order
				if (!ValidateVostokForSOREOR(byteline))
				{
					return;
				}


				RemoveVostokSOREOR(byteline);

				// Field splitting happens only after this check, so a frame with a bad CRC never
				// reaches the record parsers.
				if (!ValidateVostokCRC(byteline))
				{
					if (_firstCRCCheckPassed)
					{
						_decoderManager.OnErrorOccurred("Vostok CRC Check Failure", "CRC error for vostok protocol record: " + result);
						return;
					}
					else
					{
						//Auto disconnect
						if (_connectionType == Objects.Enums.DecoderConnectionType.Ethernet)
						{
							CloseEthernetConnection();
						}
						else
						{
							_serialPort.Close();
						}
						_decoderManager.OnErrorOccurred("Vostok Protocol Error", "The hardware you are connected to does not seem compatible with the protocol selected.  Please check your settings and try again.");
						return;
					}
				}
				else
				{
					// Once set, the flag stays true for the rest of this connection attempt.
					if (!_firstCRCCheckPassed)
						_firstCRCCheckPassed = true;
				}

				// The first character after SOR picks the kind. A '#' status record is forwarded
				// as-is with the local clock time, an '@' passing is parsed, and a '$' response is
				// split further by field 3. Any other character, including '?', is ignored.
				switch (Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count).Substring(0, 1))
				{
					case VostokStatus: SendStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow, 0, result); break;
					case VostokPassing: ParseVostokPassingRecord(result); break;
					case VostokResponse:

						VostokResponseType vostokResponseType = DetermineVostokResponseType(result);
						switch (vostokResponseType)
						{
							case VostokResponseType.Time:
								long? decoderMicrosecondsUTC = ParseVostokTimeRecord(result);
								// A null from the parser, for a zero or unreadable time, sends
								// nothing.
								if (decoderMicrosecondsUTC.HasValue) SendTimeDecoderRecord(decoderMicrosecondsUTC.Value, result);
								break;

							case VostokResponseType.Error: SendErrorDecoderRecord(TimeHelper.MicrosecondsUTCNow, result); break;
							case VostokResponseType.ResendPassing: ParseVostokResendPassingRecord(result); break;
							case VostokResponseType.AskVersion: ParseVostokAskVersionRecord(result); SendVersionDecoderRecord(TimeHelper.MicrosecondsUTCNow, result); break;

							default: break;
						}
						break;
				}
			}
			catch
			{
				// Any exception while splitting or converting fields lands here, so one malformed
				// record is reported and the connection continues.
				_decoderManager.OnErrorOccurred("Vostok Parse Error", "Vostok parsing error for record: " + result);
			}
		}

		#endregion

		#region Validate - VostokMessage

		private bool ValidateVostokForSOREOR(List<byte> byteline)
		{
			// A valid frame needs at least SOR, one payload byte and CR LF, which is four bytes,
			// with SOR first and CR LF last.
			if (byteline.Count < 4)
				return false;

			if (byteline[0] != VostokSOR || byteline[byteline.Count - 2] != VostokEOR1 || byteline[byteline.Count - 1] != VostokEOR2)
				return false;

			return true;
		}

		private void RemoveVostokSOREOR(List<byte> byteline)
		{
			// Removes SOR bytes from the front of the list, leaving the record-kind character
			// first for the switch in ParseVostokProtocol.
			for (int i = 0; i < byteline.Count; i++)
			{
				if (byteline[0] != VostokSOR) break;
				byteline.RemoveAt(0);
			}

			byteline.Remove(byteline[byteline.Count - 1]);
			byteline.Remove(byteline[byteline.Count - 1]);
		}

		private bool ValidateVostokCRC(List<byte> byteline)
		{
			// The checksum is the text two characters past the last tab, read as hexadecimal, and
			// the CRC16 is computed over all text up to and including that tab. For example, if
			// the last tab is at index 10 of a 16-character string, characters 12 to 15 are parsed
			// as hex and indices 0 to 10 are checksummed. Non-hex text makes Convert.ToUInt16
			// throw, which ParseVostokProtocol reports as a parse error.
			var result = Encoding.ASCII.GetString(byteline.ToArray(), 0, byteline.Count);
			var crcIndex = result.LastIndexOf(VostokSep);
			var readCRC16Bytes = result.Substring(crcIndex + 2, result.Length - (crcIndex + 2));
			var crcParseString = result.Substring(0, crcIndex + 1);

			var crcByteArray = Encoding.ASCII.GetBytes(crcParseString);
			var readCRC16 = Convert.ToUInt16(readCRC16Bytes, 16);

			UInt16 calculatedCRC16 = new VostokCRC16().CalcCRC16(crcByteArray);

			if (readCRC16 == calculatedCRC16)
				return true;

			return false;
		}

		#endregion

		#region ParseVostokMessage

		/// <summary>
		/// Tab-split fields of the text that still begins with SOR: 1 record type, 2 decoder LID, 3
		/// track decoder code, 4 decoder time in decimal seconds, 5 edge type and 6 edge number.
		/// The transponder code is fixed at 0 and the transponder type at Holder.
		/// </summary>
		private void ParseVostokPassingRecord(string message)
		{
			var parts = message.Split(VostokSep);

			int messageType = Convert.ToInt32(parts[1]);
			long? decoderLID = Convert.ToInt32(parts[2]);
			long? trackDecoderCode = Convert.ToInt32(parts[3]);
			long? transponderCode = 0;
			// Seconds are parsed with the invariant culture, so '.' is the decimal point, then
			// scaled to microseconds. For example, 12.3456785 becomes 12345678.5, which
			// Convert.ToInt64 rounds to the even value 12345678.
			long decoderMicrosecondsUTC = Convert.ToInt64(Convert.ToDecimal(parts[4], System.Globalization.CultureInfo.InvariantCulture) * 1000000);
			long? edgeType = Convert.ToInt32(parts[5]);
			long? edgeNumber = Convert.ToInt32(parts[6]);

			SendPassingRecordViewModel(decoderMicrosecondsUTC, TransponderType.Holder, trackDecoderCode, transponderCode, null, null, null, null, decoderLID, edgeType, edgeNumber, null, null, message);
		}

		/// <summary>
		/// Produces the same kind of record as a passing but hands it to
		/// ResendPassingRecordViewModel.
		/// </summary>
		private void ParseVostokResendPassingRecord(string message)
		{
			//[SOH]RSP\tP\t1\t0\t35728080\t2022-10-19 09:53:18.365739848\t-1\t0\t0\tA7[EOH][CR][LF]$5829\tRSP\tP\t<Decoder_LID=1>\t<TrackDecoder_Code=0>\t<Transponder_Code=35728080>\t<Decoder_DateTime=2022-10-19 09:53:18.365739848>\t<Channel_Index=-1>\t<EdgeType=0>\t<EdgeNumber=0>\t<CRC=A7>

			var parts = message.Split(VostokSep);

			int messageType = Convert.ToInt32(parts[1]);
			long? decoderLID = Convert.ToInt32(parts[2]);
			long? trackDecoderCode = Convert.ToInt32(parts[6]);
			long? transponderCode = 0;
			// Fields 2, 6, 7, 8 and 9 supply the LID, track decoder code, time, edge type and edge
			// number; the time is scaled to microseconds as for live passings.
			long decoderMicrosecondsUTC = Convert.ToInt64(Convert.ToDecimal(parts[7], System.Globalization.CultureInfo.InvariantCulture) * 1000000);
			long? edgeType = Convert.ToInt32(parts[8]);
			long? edgeNumber = Convert.ToInt32(parts[9]);

			ResendPassingRecordViewModel(decoderMicrosecondsUTC, TransponderType.Holder, trackDecoderCode, transponderCode, null, null, null, null, decoderLID, edgeType, edgeNumber, null, null, message);
		}

		private VostokResponseType DetermineVostokResponseType(string message)
		{
			try
			{
				string[] parts = message.Split(VostokSep);
				// Field 3 is read as a decimal integer and cast to VostokResponseType.
				// Enum.ToObject does not check that the value is defined, so an unlisted number
				// falls to the default branch in ParseVostokProtocol, while a missing or
				// non-numeric field yields Unknown.
				return (VostokResponseType)Enum.ToObject(typeof(VostokResponseType), Convert.ToInt32(parts[3]));
			}
			catch { return VostokResponseType.Unknown; }
		}

		private long? ParseVostokTimeRecord(string message)
		{
			try
			{
				// Field 1 must be numeric and field 4 holds decimal seconds; either failing to
				// convert is reported and gives null.
				var parts = message.Split(VostokSep);

				int time_msg_id = Convert.ToInt32(parts[1]);
				long decoderMicrosecondsUTC = Convert.ToInt64(Convert.ToDecimal(parts[4], System.Globalization.CultureInfo.InvariantCulture) * 1000000);
				// Zero means the reply carries no usable time, so no record is sent and the
				// adjustment is left alone.
				if (decoderMicrosecondsUTC == 0) return null;

				// Only the first valid time since the last reset computes the decoder-to-UTC
				// adjustment; later replies just return their time.
				if (!_isUTCAdjustmentCompleted)
				{
					DecoderMicrosecondsUTCAdjustment = TimeHelper.CalculateDecoderMicrosecondsUTCAdjustment(decoderMicrosecondsUTC);
					IsUTCAdjustmentCompleted = true;
				}

				return decoderMicrosecondsUTC;
			}
			catch (Exception ex)
			{
				_decoderManager.OnErrorOccurred("Parse Vostok Time Record", "An exception occurred while parsing the vostok time record (" + message + ").  " + ex.ToString());
				return null;
			}
		}

		private void ParseVostokAskVersionRecord(string message)
		{
			//<SOH><* VERSION DATA *><CR><LF>
			//SOH = 01h
			//< * VERSION DATA *> ::= $ 7 VERSION TYPE MODULE NAME VERSION INFORMATION PC COMMENT
			//VERSION TYPE::= ' < 1 letter: D = stands for driver, M = for library, K = for control program, F = for firmware, P = for protocol, C = for configuration template, L = for configuration description, O = for other files, E = FirstEmu ->
			//MODULE NAME::= < 4-10 letter: AMBER / DIAMOND / RUBY / EMERALD / IDPRO / FIRSTWARD / TRACKER / EXTASIS / LINGER / KEA / PPU / MCU / SERVER / GM / FIRSTEMU / INFORMER / TREVOGA / КНИГА+ / TOPAZ ->
			//VERSION INFORMATION ::= < FTP-server ASCII file name >
			//PC COMMENT ::= < ASCII signs except SEP and EOR commands >
			//Example: <SOH>$F\tIDPRO\tIDPRO_V4_6_94_00068_DS.hex\tComment<CR><LF>

			try
			{
				var parts = message.Split(VostokSep);

				// Field 5 of the split reply, with single quotes removed, becomes the firmware
				// version. This reply supplies no serial number, so that is set to empty.
				FirmwareVersion = parts[5].Replace("'", "");
				SerialNumber = string.Empty;
			}
			catch (Exception ex)
			{
				_decoderManager.OnErrorOccurred("Parse Vostok Ask Version Record", "An exception occurred while parsing the vostok ask version record (" + message + ").  " + ex.ToString());
				return;
			}
		}

		#endregion

		#region Send - VostokCommands

		/// <summary>
		/// Builds a request frame: SOR, '?', three ';' separators, the command code as ASCII
		/// digits, ';', an argument '0', ';' and then CR LF.
		/// </summary>
		private void SendVostokAskVersionCommand()
		{
			List<byte> data = new List<byte>();

			data = new List<byte>();
			data.Add(VostokSOR);
			data.AddRange(Encoding.ASCII.GetBytes(VostokRequest)); //Command Character
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes("33"));
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes("0"));
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.Add(VostokEOR1);
			data.Add(VostokEOR2);

			SendBytesToDecoder(data, 0);
		}

		/// <summary>
		/// Uses the same frame layout as SendVostokAskVersionCommand with a different command code.
		/// It is sent only on the serial path, before the version request.
		/// </summary>
		private void SendVostokSwitchCOMPortProtocolModeCommand()
		{
			List<byte> data = new List<byte>();

			data = new List<byte>();
			data.Add(VostokSOR);
			data.AddRange(Encoding.ASCII.GetBytes(VostokRequest)); //Command Character
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes("37"));
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes("0"));
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.Add(VostokEOR1);
			data.Add(VostokEOR2);

			SendBytesToDecoder(data, 0);
		}

		/// <summary>
		/// Uses the same layout but without the argument field. The reply arrives as a '$' record,
		/// which ParseVostokProtocol classifies by its field 3.
		/// </summary>
		private void SendVostokTimeGetCommand()
		{
			List<byte> data = new List<byte>();

			data.Add(0x01);
			data.AddRange(Encoding.ASCII.GetBytes(VostokRequest)); //Command Character
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.AddRange(Encoding.ASCII.GetBytes("10")); //GET_TIME=0x10$msg_id[3]
			data.AddRange(Encoding.ASCII.GetBytes(";"));
			data.Add(VostokEOR1);
			data.Add(VostokEOR2);

			SendBytesToDecoder(data, 0);
		}

		#endregion

		#region Interface

		#region Pass-Through Properties

		/// <summary>
		/// Every member in this region forwards to DecoderBase, so callers that hold an IDecoder
		/// read and write the same state that the logic above updates.
		/// </summary>
		long IDecoder.TrackDecoderLID { get => base.TrackDecoderLID; set => base.TrackDecoderLID = value; }
		Objects.Enums.DecoderType IDecoder.Type { get => base.Type; set => base.Type = value; }
		Objects.Enums.DecoderReaderType IDecoder.ReaderType => base.ReaderType;
		bool IDecoder.IsUTCAdjustmentCompleted => base.IsUTCAdjustmentCompleted;
		long IDecoder.DecoderMicrosecondsUTCAdjustment => base.DecoderMicrosecondsUTCAdjustment;

		bool IDecoder.GPSInUse { get => base.GPSInUse; set => base.GPSInUse = value; }
		int IDecoder.GPSSatelliteCount { get => base.GPSSatelliteCount; set => base.GPSSatelliteCount = value; }
		int IDecoder.Noise { get => base.Noise; set => base.Noise = value; }

		string IDecoder.Name { get => base.Name; set => base.Name = value; }
		string IDecoder.ShortName { get => base.ShortName; set => base.ShortName = value; }
		string IDecoder.ImageSource => base.ImageSource;
		string IDecoder.HorizontalAlignment => base.HorizontalAlignment;

		bool IDecoder.IsConnectionSettingsAvailable => base.IsConnectionSettingsAvailable;
		bool IDecoder.IsUSBSerialAvailable => base.IsUSBSerialAvailable;
		bool IDecoder.IsUSBSerialAdvancedOptionsAvailable => base.IsUSBSerialAdvancedOptionsAvailable;
		bool IDecoder.IsEthernetAvailable => base.IsEthernetAvailable;
		bool IDecoder.IsBluetoothSmartAvailable => base.IsBluetoothSmartAvailable;
		bool IDecoder.IsUSBDirectAvailable => base.IsUSBDirectAvailable;
		Objects.Enums.DecoderConnectionType IDecoder.ConnectionType { get => base.ConnectionType; set => base.ConnectionType = value; }
		string IDecoder.IPAddress { get => base.IPAddress; set => base.IPAddress = value; }
		string IDecoder.PortName { get => base.PortName; set => base.PortName = value; }
		string IDecoder.BluetoothName { get => base.BluetoothName; set => base.BluetoothName = value; }
		string IDecoder.BluetoothAddress { get => base.BluetoothAddress; set => base.BluetoothAddress = value; }

		Objects.Enums.DecoderStatus IDecoder.DecoderStatus => base.DecoderStatus;

		bool IDecoder.IsSelected { get => base.IsSelected; set => base.IsSelected = value; }
		bool IDecoder.IsActive { get => base.IsActive; set => base.IsActive = value; }
		bool IDecoder.IsPrimary { get => base.IsPrimary; set => base.IsPrimary = value; }
		bool IDecoder.IsSecondary { get => base.IsSecondary; set => base.IsSecondary = value; }
		long IDecoder.OrderNumber { get => base.OrderNumber; set => base.OrderNumber = value; }
		bool IDecoder.IsTimelineNumberingConfigurable => base.IsTimelineNumberingConfigurable;
		bool IDecoder.IsCheckIn { get => base.IsCheckIn; set => base.IsCheckIn = value; }
		bool IDecoder.IsStagingLine { get => base.IsStagingLine; set => base.IsStagingLine = value; }
		bool IDecoder.IsStartTrigger { get => base.IsStartTrigger; set => base.IsStartTrigger = value; }
		bool IDecoder.IsSixtyFootLine { get => base.IsSixtyFootLine; set => base.IsSixtyFootLine = value; }
		bool IDecoder.IsMidLine { get => base.IsMidLine; set => base.IsMidLine = value; }
		bool IDecoder.IsHoleShot { get => base.IsHoleShot; set => base.IsHoleShot = value; }
		bool IDecoder.IsLapCounter { get => base.IsLapCounter; set => base.IsLapCounter = value; }
		bool IDecoder.IsFinishLine { get => base.IsFinishLine; set => base.IsFinishLine = value; }
		long IDecoder.SectorOrderNumberBefore { get => base.SectorOrderNumberBefore; set => base.SectorOrderNumberBefore = value; }
		long IDecoder.SectorOrderNumberAfter { get => base.SectorOrderNumberAfter; set => base.SectorOrderNumberAfter = value; }
		long IDecoder.SplitOrderNumberBefore { get => base.SplitOrderNumberBefore; set => base.SplitOrderNumberBefore = value; }
		long IDecoder.SplitOrderNumberAfter { get => base.SplitOrderNumberAfter; set => base.SplitOrderNumberAfter = value; }
		long? IDecoder.SegmentOrderNumberBefore { get => base.SegmentOrderNumberBefore; set => base.SegmentOrderNumberBefore = value; }
		long? IDecoder.SegmentOrderNumberAfter { get => base.SegmentOrderNumberAfter; set => base.SegmentOrderNumberAfter = value; }
		bool IDecoder.IsJokerLaneTrigger { get => base.IsJokerLaneTrigger; set => base.IsJokerLaneTrigger = value; }
		long? IDecoder.JokerLaneOrderNumber { get => base.JokerLaneOrderNumber; set => base.JokerLaneOrderNumber = value; }
		long? IDecoder.PitLaneOrderNumberBefore { get => base.PitLaneOrderNumberBefore; set => base.PitLaneOrderNumberBefore = value; }
		long? IDecoder.PitLaneOrderNumberAfter { get => base.PitLaneOrderNumberAfter; set => base.PitLaneOrderNumberAfter = value; }
		long? IDecoder.SpeedTrapOrderNumberBefore { get => base.SpeedTrapOrderNumberBefore; set => base.SpeedTrapOrderNumberBefore = value; }
		long? IDecoder.SpeedTrapOrderNumberAfter { get => base.SpeedTrapOrderNumberAfter; set => base.SpeedTrapOrderNumberAfter = value; }
		decimal? IDecoder.SpeedTrapBeforeLengthMeters { get => base.SpeedTrapBeforeLengthMeters; set => base.SpeedTrapBeforeLengthMeters = value; }

		bool IDecoder.IsRetrievalByPassingNumberRangeAvailable => base.IsRetrievalByPassingNumberRangeAvailable;
		bool IDecoder.IsRetrievalByDateTimeRangeAvailable => base.IsRetrievalByDateTimeRangeAvailable;

		string IDecoder.FirmwareVersion { get => base.FirmwareVersion; set => base.FirmwareVersion = value; }
		string IDecoder.SerialNumber { get => base.SerialNumber; set => base.SerialNumber = value; }

		List<PassingRecordViewModel> IDecoder.PassingRecordViewModels => base.PassingRecordViewModels;
		#endregion

		#region Pass-Through Methods

		/// <summary>
		/// Forwards to DecoderBase; error reports throughout this class go through _decoderManager.
		/// </summary>
		void IDecoder.AttachDecoderManager(Objects.Interfaces.IDecoderManager decoderManager) { base.AttachDecoderManager(decoderManager); }

		#endregion

		#endregion
	}
}
