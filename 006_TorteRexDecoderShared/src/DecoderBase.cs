/*
 * Holds the settings and plumbing that timing decoders share. These cover connection settings for
 * serial, TCP, socket.io, Bluetooth LE and a USB direct mode, the decoder's role on the track, and
 * helpers that turn raw readings into PassingRecordViewModel objects. Derived decoders read from
 * their transport and call the protected Send methods. Those methods stamp a record with the
 * current role flags and order numbers, add it to a newest-first display list capped at 100
 * entries, and notify the attached IDecoderManager. Most setters report changes through
 * SendSettingChange, and connection setters also call ForceReconnection to close the active
 * transport while started. AttachDecoderManager must run before any record, status or error
 * method, because those call the manager without a null check.
 */
using System.Text;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using Quobject.SocketIoClientDotNet.Client;
using Newtonsoft.Json;
using TorteRex.Decoder.Shared.Helpers;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.TimingEngine.Enums;
using System.Threading;
using System.Linq;

namespace TorteRex.Decoder.Shared
{
    /// <summary>
    /// Abstract base for the concrete decoder classes, with change notification inherited from
    /// ViewModelBase. When the concrete class also implements IDecoder, that interface is what gets
    /// passed to the manager in SendSettingChange and the Type setter, and it is the object whose
    /// ResetUTCAdjustment is called. Instances that don't implement IDecoder still raise property
    /// notifications but never report setting changes, never reset their adjustment and ignore
    /// assignments to Type.
    /// </summary>
    public abstract class DecoderBase : ViewModelBase
    {
        #region Constant/Read-only
        /// <summary>
        /// Byte buffer size of 8192, exposed as a protected constant so derived decoders share one
        /// value.
        /// </summary>
        protected const int DATA_BYTE_BUFFER_SIZE = 8192;
        /// <summary>
        /// Retry delay value of 2000 shared by derived decoders; its unit depends on the wait call
        /// that consumes it.
        /// </summary>
        protected const int RETRY_CONNECTION_TIMEOUT = 2000;
        #endregion

        #region Variables
        protected long _trackDecoderLID;
        /// <summary>
        /// Written only by derived code; the public Type setter below never assigns it.
        /// </summary>
        protected DecoderType _type;
        /// <summary>
        /// Exposed read-only through ReaderType, so derived decoders assign it directly.
        /// </summary>
        protected DecoderReaderType _decoderReaderType;
        /// <summary>
        /// Gate for passing, photocell and resend records: while false, those Send and Resend
        /// methods return without building or logging anything. Status records read it too, to
        /// decide when to move the status to Connected.
        /// </summary>
        protected bool _isUTCAdjustmentCompleted;
        /// <summary>
        /// Offset added to a raw decoder reading to form MicrosecondsUTC. The single-argument
        /// record overloads read it at call time and pass it on to their two-argument forms. For
        /// example, a reading of 5,000,000 with an offset of 1,000,000,000 gives 1,005,000,000.
        /// </summary>
        protected long _decoderMicrosecondsUTCAdjustment;

        #region Decoder Information - Serialized
        /// <summary>
        /// GPS and noise values change only through their setters, which raise notification but,
        /// unlike Name or ShortName, do not report a setting change.
        /// </summary>
        private bool _gpsInUse;
        private int _gpsSatelliteCount;
        private int _noise;
        /// <summary>
        /// Name fields are internal rather than private, so other types in this assembly can write
        /// them directly, bypassing SendSettingChange and change notification.
        /// </summary>
        internal string _name;
        internal string _shortName;
        #endregion

        #region Decoder Connection Settings - Serialized
        /// <summary>
        /// Capability flags that the constructor sets to false. Their public properties have
        /// getters only, so only derived classes can turn an option on.
        /// </summary>
        protected bool _isConnectionSettingsAvailable;
        protected bool _isUSBSerialAvailable;
        protected bool _isUSBSerialAdvancedOptionsAvailable;
        protected bool _isEthernetAvailable;
        protected bool _isBluetoothSmartAvailable;
        protected bool _isUSBDirectAvailable;
        /// <summary>
        /// Current transport. SendBytesToDecoder, SendStringToDecoder and ForceReconnection switch
        /// on it. The ConnectionType setter keeps the previous value long enough to close the old
        /// transport.
        /// </summary>
        protected DecoderConnectionType _connectionType;
        protected string _ipAddress;
        /// <summary>
        /// TCP client and its stream for the Ethernet connection type. CloseEthernetConnection
        /// closes and nulls both, and the write helpers skip Ethernet writes while the stream is
        /// null.
        /// </summary>
        protected TcpClient _tcpClient;
        protected NetworkStream _tcpClientNetworkStream;
        /// <summary>
        /// Socket.IO client that CloseEthernetConnection also closes and nulls, so it is torn down
        /// whenever the Ethernet transport is.
        /// </summary>
        protected Quobject.SocketIoClientDotNet.Client.Socket _socketIO;
        protected string _portName;
        /// <summary>
        /// Serial settings are nullable, but the constructor fills them with 9600 baud, no parity,
        /// 8 data bits, one stop bit and no handshake.
        /// </summary>
        protected int? _baudRate;
        protected Parity? _parity;
        protected int? _dataBits;
        protected StopBits? _stopBits;
        protected Handshake? _handshake;
        /// <summary>
        /// Created once in the constructor. CloseUSBSerialConnection closes and disposes it but
        /// leaves the reference in place, so the null check in the write helpers still passes
        /// afterwards.
        /// </summary>
        protected SerialPort _serialPort;
        protected string _bluetoothName;
        protected string _bluetoothAddress;
        /// <summary>
        /// Bluetooth LE object supplied through the constructor. When it is null, Bluetooth writes
        /// and CloseBluetoothSmartConnection return without doing anything.
        /// </summary>
        protected IBluetoothLEAbility _iBluetoothLEAbility;
        /// <summary>
        /// Cleared by CloseUSBDirectConnection; neither write helper sends anything for the
        /// USBDirect connection type.
        /// </summary>
        protected bool _USBDirectActive = false;
        #endregion

        #region Decoder Display Settings
        /// <summary>
        /// Changed only through ChangeStatus, which also raises notification and tells the manager;
        /// the public DecoderStatus property has no setter.
        /// </summary>
        protected DecoderStatus _decoderStatus = DecoderStatus.Disconnected;
        /// <summary>
        /// Selection is view state only. Activity changes report a setting and force a
        /// reconnection. The order number is stamped onto each record as DecoderOrderNumber.
        /// </summary>
        protected bool _isSelected;
        protected bool _isActive;
        protected long _orderNumber;
        #endregion

        #region Decoder Timing Role - Serialized
        /// <summary>
        /// Role flags kept as protected auto-properties. The primary flag travels to the manager
        /// with every time record through OnTimeReceived.
        /// </summary>
        protected bool _isPrimary { get; set; } = false;
        protected bool _isSecondary { get; set; } = false;
        #endregion

        #region Decoder Timeline Numbering Settings - Serialized
        /// <summary>
        /// Retrieval capability flags; the public properties are read-only, so derived decoders set
        /// these fields.
        /// </summary>
        protected bool _isRetrievalByPassingNumberRangeAvailable;
        protected bool _isRetrievalByDateTimeRangeAvailable;
        #endregion

        #region Decoder Data - Serialized
        /// <summary>
        /// Setting either value through its property reports a setting change.
        /// </summary>
        protected string _firmwareVersion;
        protected string _serialNumber;
        #endregion

        #region Passing Records Display
        /// <summary>
        /// Newest-first log of recent records of every kind, including status, time, light, error
        /// and version records. It is capped at 100 by AddPassingRecordViewModelForDisplay, which
        /// locks on this list while inserting.
        /// </summary>
        protected List<PassingRecordViewModel> _passingRecordViewModels;
        #endregion

        #region Interfaces
        /// <summary>
        /// Receiver for settings, status, records and errors, assigned after construction by
        /// AttachDecoderManager. SendSettingChange tolerates null, but ChangeStatus, the record
        /// methods, the Type setter and the error paths call it directly.
        /// </summary>
        protected IDecoderManager _decoderManager;
        #endregion

        #region Control Flow
        /// <summary>
        /// While false, ForceReconnection returns immediately, so settings changed before the
        /// decoder starts close no transport and reset nothing.
        /// </summary>
        protected bool _isStarted;
        /// <summary>
        /// Both events start unsignaled. ForceReconnection sets each one so a thread blocked on it
        /// can resume. As auto-reset events, each Set releases a single waiter, or stays signaled
        /// until one arrives.
        /// </summary>
        protected AutoResetEvent _retryConnectionEvent;
        protected AutoResetEvent _disconnectEvent;
        #endregion
        #endregion

        #region Laps
        /// <summary>
        /// Timeline role flags. The standard passing, photocell and resend methods copy them onto
        /// each record, and ImageSource picks an icon from several of them.
        /// </summary>
        protected bool _isTimelineNumberingConfigurable { get; set; } = false;
        protected bool _isCheckIn { get; set; } = false;
        protected bool _isStagingLine { get; set; } = false;
        protected bool _isStartTrigger { get; set; } = false;
        protected bool _isSixtyFootLine { get; set; } = false;
        protected bool _isMidLine { get; set; } = false;
        protected bool _isHoleShot { get; set; } = false;
        protected bool _isLapCounter { get; set; } = false;
        protected bool _isFinishLine { get; set; } = false;
        #endregion

        #region Sectors
        /// <summary>
        /// Sector and split order numbers are non-nullable and default to 0. ImageSource treats a
        /// before/after pair that differs as a sector or split boundary.
        /// </summary>
        protected long _sectorOrderNumberBefore { get; set; } = 0;
        protected long _sectorOrderNumberAfter { get; set; } = 0;
        #endregion

        #region Splits
        protected long _splitOrderNumberBefore { get; set; } = 0;
        protected long _splitOrderNumberAfter { get; set; } = 0;
        #endregion

        #region Segments
        /// <summary>
        /// Nullable order numbers that start at 0 rather than null. For the pit lane pair,
        /// ImageSource treats null on one side as the lane entry or exit.
        /// </summary>
        protected long? _segmentOrderNumberBefore { get; set; } = 0;
        protected long? _segmentOrderNumberAfter { get; set; } = 0;
        #endregion

        #region Joker Lanes
        protected bool _isJokerLaneTrigger { get; set; } = false;
        protected long? _jokerLaneOrderNumber { get; set; } = 0;
        #endregion

        #region Pit Lanes
        protected long? _pitLaneOrderNumberBefore { get; set; } = 0;
        protected long? _pitLaneOrderNumberAfter { get; set; } = 0;
        #endregion

        #region Speed Traps
        /// <summary>
        /// Speed trap values are copied onto passing records but play no part in ImageSource.
        /// </summary>
        protected long? _speedTrapOrderNumberBefore { get; set; } = 0;
        protected long? _speedTrapOrderNumberAfter { get; set; } = 0;
        protected decimal? _speedTrapBeforeLengthMeters { get; set; } = 0;
        #endregion

        #region Properties
        /// <summary>
        /// Changing the identifier reports a setting change and forces a reconnection on the
        /// current transport, but raises no property-changed notification.
        /// </summary>
        public long TrackDecoderLID
        {
            get
            {
                return _trackDecoderLID;
            }
            set
            {
                if (_trackDecoderLID != value)
                {
                    _trackDecoderLID = value;
                    SendSettingChange();
                    ForceReconnection(this._connectionType);
                }
            }
        }

        /// <summary>
        /// The setter never stores the value. It hands the requested type to the manager through
        /// OnDecoderTypeChanged, and only when this instance implements IDecoder; otherwise the
        /// assignment has no effect, and _type keeps whatever derived code set.
        /// </summary>
        public DecoderType Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (this is IDecoder iDecoder)
                {
                    _decoderManager.OnDecoderTypeChanged(iDecoder, value);
                }
            }
        }

        public DecoderReaderType ReaderType
        {
            get
            {
                return _decoderReaderType;
            }
        }

        /// <summary>
        /// Setters in this class compare before assigning, so writing the same value again raises
        /// no notification and reports no change.
        /// </summary>
        public bool IsUTCAdjustmentCompleted
        {
            get
            {
                return _isUTCAdjustmentCompleted;
            }
            set
            {
                if (_isUTCAdjustmentCompleted != value)
                {
                    _isUTCAdjustmentCompleted = value;
                    NotifyPropertyChanged(nameof(IsUTCAdjustmentCompleted));
                }
            }
        }

        /// <summary>
        /// Derived decoders update this offset. Records already built keep the offset they were
        /// stamped with, because each record stores its own copy of the number.
        /// </summary>
        public long DecoderMicrosecondsUTCAdjustment
        {
            get
            {
                return _decoderMicrosecondsUTCAdjustment;
            }
            set
            {
                if (_decoderMicrosecondsUTCAdjustment != value)
                {
                    _decoderMicrosecondsUTCAdjustment = value;
                    NotifyPropertyChanged(nameof(DecoderMicrosecondsUTCAdjustment));
                }
            }
        }

        #region Decoder Information - Serialized
        public bool GPSInUse
        {
            get
            {
                return this._gpsInUse;
            }
            set
            {
                if (_gpsInUse != value)
                {
                    _gpsInUse = value;
                    NotifyPropertyChanged(nameof(GPSInUse));
                }
            }
        }
        public int GPSSatelliteCount
        {
            get
            {
                return this._gpsSatelliteCount;
            }
            set
            {
                if (_gpsSatelliteCount != value)
                {
                    _gpsSatelliteCount = value;
                    NotifyPropertyChanged(nameof(GPSSatelliteCount));
                }
            }
        }
        public int Noise
        {
            get
            {
                return this._noise;
            }
            set
            {
                if (_noise != value)
                {
                    _noise = value;
                    NotifyPropertyChanged(nameof(Noise));
                }
            }
        }
        /// <summary>
        /// Reports the setting change before raising notification. For an IDecoder, that report
        /// also calls ResetUTCAdjustment.
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(Name));
                }
            }
        }
        public string ShortName
        {
            get
            {
                return this._shortName;
            }
            set
            {
                if (_shortName != value)
                {
                    _shortName = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(ShortName));
                }
            }
        }
        /// <summary>
        /// The icon comes from the first matching rule, so the order sets precedence. A decoder
        /// that is both finish line and lap counter shows DecoderFinish, and start trigger plus lap
        /// counter shows DecoderStartLap rather than DecoderLap. Check-in, segment and speed trap
        /// settings play no part, and anything unmatched falls back to the repeat background.
        /// </summary>
        public string ImageSource
        {
            get
            {
                if (_isFinishLine)
                {
                    return "/Images/DecoderFinish.png";
                }
                else if (_isStartTrigger && _isLapCounter)
                {
                    return "/Images/DecoderStartLap.png";
                }
                else if (_isLapCounter)
                {
                    return "/Images/DecoderLap.png";
                }
                else if (_isStartTrigger)
                {
                    return "/Images/DecoderStart.png";
                }
                else if (_isStagingLine)
                {
                    return "/Images/DecoderStagingLine.png";
                }
                else if (_isSixtyFootLine)
                {
                    return "/Images/DecoderSixtyFoot.png";
                }
                else if (_isMidLine)
                {
                    return "/Images/DecoderMidLine.png";
                }
                else if (_pitLaneOrderNumberBefore == null && _pitLaneOrderNumberBefore != _pitLaneOrderNumberAfter)
                {
                    return "/Images/DecoderPitIn.png";
                }
                else if (_pitLaneOrderNumberAfter == null && _pitLaneOrderNumberBefore != _pitLaneOrderNumberAfter)
                {
                    return "/Images/DecoderPitOut.png";
                }
                else if (_sectorOrderNumberBefore != _sectorOrderNumberAfter)
                {
                    return "/Images/DecoderSector.png";
                }
                else if (_splitOrderNumberBefore != _splitOrderNumberAfter)
                {
                    return "/Images/DecoderSplit.png";
                }
                else if (_isJokerLaneTrigger)
                {
                    return "/Images/DecoderJokerLane.png";
                }
                else if (_isHoleShot)
                {
                    return "/Images/DecoderHoleShot.png";
                }
                else
                {
                    return "/Images/DecoderBackgroundRepeat.png";
                }
            }
        }
        /// <summary>
        /// Always Center; the role and order-number setters still raise notification for it
        /// alongside ImageSource.
        /// </summary>
        public string HorizontalAlignment
        {
            get
            {
                return "Center";
            }
        }
        /// <summary>
        /// The capability getters below return flags set by derived classes; there are no public
        /// setters.
        /// </summary>
        public bool IsConnectionSettingsAvailable
        {
            get
            {
                return _isConnectionSettingsAvailable;
            }
        }
        public bool IsUSBSerialAvailable
        {
            get
            {
                return _isUSBSerialAvailable;
            }
        }
        public bool IsUSBSerialAdvancedOptionsAvailable
        {
            get
            {
                return _isUSBSerialAdvancedOptionsAvailable;
            }
        }
        public bool IsEthernetAvailable
        {
            get
            {
                return _isEthernetAvailable;
            }
        }
        public bool IsBluetoothSmartAvailable
        {
            get
            {
                return _isBluetoothSmartAvailable;
            }
        }
        public bool IsUSBDirectAvailable
        {
            get
            {
                return _isUSBDirectAvailable;
            }
        }
        /// <summary>
        /// The previous type is captured before assignment so that ForceReconnection closes the old
        /// transport. For example, switching from Ethernet to USBSerial closes the TCP stream and
        /// socket.io client, not the serial port.
        /// </summary>
        public DecoderConnectionType ConnectionType
        {
            get
            {
                return _connectionType;
            }
            set
            {
                if (_connectionType != value)
                {
                    DecoderConnectionType original_decoderConnectionType = _connectionType;
                    _connectionType = value;
                    SendSettingChange();
                    ForceReconnection(original_decoderConnectionType);
                    NotifyPropertyChanged(nameof(ConnectionType));
                }
            }
        }
        /// <summary>
        /// Changing the address, port name or Bluetooth identity reports a setting change, closes
        /// the current transport while started, and then raises notification.
        /// </summary>
        public string IPAddress
        {
            get
            {
                return _ipAddress;
            }
            set
            {
                if (_ipAddress != value)
                {
                    _ipAddress = value;
                    SendSettingChange();
                    ForceReconnection(this._connectionType);
                    NotifyPropertyChanged(nameof(IPAddress));
                }
            }
        }
        public string PortName
        {
            get
            {
                return _portName;
            }
            set
            {
                if (_portName != value)
                {
                    _portName = value;
                    SendSettingChange();
                    ForceReconnection(this._connectionType);
                    NotifyPropertyChanged(nameof(PortName));
                }
            }
        }
        public string BluetoothName
        {
            get
            {
                return _bluetoothName;
            }
            set
            {
                if (_bluetoothName != value)
                {
                    _bluetoothName = value;
                    SendSettingChange();
                    ForceReconnection(this._connectionType);
                    NotifyPropertyChanged(nameof(BluetoothName));
                }
            }
        }
        public string BluetoothAddress
        {
            get
            {
                return _bluetoothAddress;
            }
            set
            {
                if (_bluetoothAddress != value)
                {
                    _bluetoothAddress = value;
                    SendSettingChange();
                    ForceReconnection(this._connectionType);
                    NotifyPropertyChanged(nameof(BluetoothAddress));
                }
            }
        }
        public DecoderStatus DecoderStatus
        {
            get
            {
                return _decoderStatus;
            }
        }
        /// <summary>
        /// Selection is not reported as a setting change and forces no reconnection.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged(nameof(IsSelected));
                }
            }
        }
        /// <summary>
        /// Toggling activity reports the setting and closes the current transport if started; it
        /// raises no property-changed notification.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    SendSettingChange();
                    ForceReconnection(this._connectionType);
                }
            }
        }
        /// <summary>
        /// The primary flag is sent with every time record to OnTimeReceived, so changing it
        /// affects how later time checks are reported.
        /// </summary>
        public bool IsPrimary
        {
            get
            {
                return _isPrimary;
            }
            set
            {
                if (_isPrimary != value)
                {
                    _isPrimary = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsPrimary));
                }
            }
        }
        public bool IsSecondary
        {
            get
            {
                return _isSecondary;
            }
            set
            {
                if (_isSecondary != value)
                {
                    _isSecondary = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsSecondary));
                }
            }
        }
        public long OrderNumber
        {
            get
            {
                return _orderNumber;
            }
            set
            {
                if (_orderNumber != value)
                {
                    _orderNumber = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(OrderNumber));
                }
            }
        }
        /// <summary>
        /// Read-only; derived classes set the backing property.
        /// </summary>
        public bool IsTimelineNumberingConfigurable
        { 
            get
            {
                return this._isTimelineNumberingConfigurable;
            }
        }
        /// <summary>
        /// Role setters report the change and refresh ImageSource and HorizontalAlignment so any
        /// bound icon is re-read.
        /// </summary>
        public bool IsCheckIn
        {
            get
            {
                return _isCheckIn;
            }
            set
            {
                if (_isCheckIn != value)
                {
                    _isCheckIn = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsCheckIn));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public bool IsStagingLine
        {
            get
            {
                return _isStagingLine;
            }
            set
            {
                if (_isStagingLine != value)
                {
                    _isStagingLine = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsStagingLine));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public bool IsStartTrigger
        {
            get
            {
                return _isStartTrigger;
            }
            set
            {
                if (_isStartTrigger != value)
                {
                    _isStartTrigger = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsStartTrigger));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public bool IsSixtyFootLine
        {
            get
            {
                return _isSixtyFootLine;
            }
            set
            {
                if (_isSixtyFootLine != value)
                {
                    _isSixtyFootLine = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsSixtyFootLine));
                }
            }
        }
        public bool IsMidLine
        {
            get
            {
                return _isMidLine;
            }
            set
            {
                if (_isMidLine != value)
                {
                    _isMidLine = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsMidLine));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public bool IsHoleShot
        {
            get
            {
                return _isHoleShot;
            }
            set
            {
                if (_isHoleShot != value)
                {
                    _isHoleShot = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsHoleShot));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public bool IsLapCounter
        {
            get
            {
                return _isLapCounter;
            }
            set
            {
                if (_isLapCounter != value)
                {
                    _isLapCounter = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsLapCounter));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public bool IsFinishLine
        {
            get
            {
                return _isFinishLine;
            }
            set
            {
                if (_isFinishLine != value)
                {
                    _isFinishLine = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsFinishLine));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        /// <summary>
        /// Order-number setters refresh the icon because ImageSource compares the sector, split and
        /// pit before/after pairs.
        /// </summary>
        public long SectorOrderNumberBefore
        {
            get
            {
                return _sectorOrderNumberBefore;
            }
            set
            {
                if (_sectorOrderNumberBefore != value)
                {
                    _sectorOrderNumberBefore = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(SectorOrderNumberBefore));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public long SectorOrderNumberAfter
        {
            get
            {
                return _sectorOrderNumberAfter;
            }
            set
            {
                if (_sectorOrderNumberAfter != value)
                {
                    _sectorOrderNumberAfter = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(SectorOrderNumberAfter));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public long SplitOrderNumberBefore
        {
            get
            {
                return _splitOrderNumberBefore;
            }
            set
            {
                if (_splitOrderNumberBefore != value)
                {
                    _splitOrderNumberBefore = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(SplitOrderNumberBefore));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public long SplitOrderNumberAfter
        {
            get
            {
                return _splitOrderNumberAfter;
            }
            set
            {
                if (_splitOrderNumberAfter != value)
                {
                    _splitOrderNumberAfter = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(SplitOrderNumberAfter));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public long? SegmentOrderNumberBefore
        {
            get
            {
                return _segmentOrderNumberBefore;
            }
            set
            {
                if (_segmentOrderNumberBefore != value)
                {
                    _segmentOrderNumberBefore = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(SegmentOrderNumberBefore));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public long? SegmentOrderNumberAfter
        {
            get
            {
                return _segmentOrderNumberAfter;
            }
            set
            {
                if (_segmentOrderNumberAfter != value)
                {
                    _segmentOrderNumberAfter = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(SegmentOrderNumberAfter));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public bool IsJokerLaneTrigger
        {
            get
            {
                return _isJokerLaneTrigger;
            }
            set
            {
                if (_isJokerLaneTrigger != value)
                {
                    _isJokerLaneTrigger = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(IsJokerLaneTrigger));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        /// <summary>
        /// The joker lane number is only carried on records, so its setter raises no icon
        /// notification.
        /// </summary>
        public long? JokerLaneOrderNumber
        {
            get
            {
                return _jokerLaneOrderNumber;
            }
            set
            {
                if (_jokerLaneOrderNumber != value)
                {
                    _jokerLaneOrderNumber = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(JokerLaneOrderNumber));
                }
            }
        }
        public long? PitLaneOrderNumberBefore
        {
            get
            {
                return _pitLaneOrderNumberBefore;
            }
            set
            {
                if (_pitLaneOrderNumberBefore != value)
                {
                    _pitLaneOrderNumberBefore = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(PitLaneOrderNumberBefore));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public long? PitLaneOrderNumberAfter
        {
            get
            {
                return _pitLaneOrderNumberAfter;
            }
            set
            {
                if (_pitLaneOrderNumberAfter != value)
                {
                    _pitLaneOrderNumberAfter = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(PitLaneOrderNumberAfter));
                    NotifyPropertyChanged(nameof(ImageSource));
                    NotifyPropertyChanged(nameof(HorizontalAlignment));
                }
            }
        }
        public long? SpeedTrapOrderNumberBefore
        {
            get
            {
                return _speedTrapOrderNumberBefore;
            }
            set
            {
                if (_speedTrapOrderNumberBefore != value)
                {
                    _speedTrapOrderNumberBefore = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(SpeedTrapOrderNumberBefore));
                }
            }
        }
        public long? SpeedTrapOrderNumberAfter
        {
            get
            {
                return _speedTrapOrderNumberAfter;
            }
            set
            {
                if (_speedTrapOrderNumberAfter != value)
                {
                    _speedTrapOrderNumberAfter = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(SpeedTrapOrderNumberAfter));
                }
            }
        }
        /// <summary>
        /// Copied onto standard passing records unchanged; nothing here converts or range-checks
        /// the length.
        /// </summary>
        public decimal? SpeedTrapBeforeLengthMeters
        {
            get
            {
                return _speedTrapBeforeLengthMeters;
            }
            set
            {
                if (_speedTrapBeforeLengthMeters != value)
                {
                    _speedTrapBeforeLengthMeters = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(SpeedTrapBeforeLengthMeters));
                }
            }
        }
        /// <summary>
        /// Retrieval capabilities are read-only; derived classes set the fields.
        /// </summary>
        public bool IsRetrievalByPassingNumberRangeAvailable
        {
            get
            {
                return _isRetrievalByPassingNumberRangeAvailable;
            }
        }
        public bool IsRetrievalByDateTimeRangeAvailable
        {
            get
            {
                return _isRetrievalByDateTimeRangeAvailable;
            }
        }
        #endregion

        #region Decoder Data - Serialized
        /// <summary>
        /// Setting the firmware version or serial number also reports a setting change, which calls
        /// ResetUTCAdjustment when this is an IDecoder.
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                return this._firmwareVersion;
            }
            set
            {
                if (_firmwareVersion != value)
                {
                    _firmwareVersion = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(FirmwareVersion));
                }
            }
        }
        public string SerialNumber
        {
            get
            {
                return this._serialNumber;
            }
            set
            {
                if (_serialNumber != value)
                {
                    _serialNumber = value;
                    SendSettingChange();
                    NotifyPropertyChanged(nameof(SerialNumber));
                }
            }
        }
        #endregion

        #region Passing Records Display
        /// <summary>
        /// Returns the field itself, not a copy, so callers see inserts as they happen. The writer
        /// locks on this same list object.
        /// </summary>
        public List<PassingRecordViewModel> PassingRecordViewModels
        {
            get
            {
                return _passingRecordViewModels;
            }
        }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Sets every capability to off, applies default serial settings and creates an unopened
        /// SerialPort. Both events start unsignaled and the record list starts empty. No manager is
        /// attached yet, so setters that run before AttachDecoderManager skip reporting.
        /// </summary>
        public DecoderBase(IBluetoothLEAbility iBluetoothLEAbility)
        {
            this._isConnectionSettingsAvailable = false;
            this._isUSBSerialAvailable = false;
            this._isUSBSerialAdvancedOptionsAvailable = false;
            this._isEthernetAvailable = false;
            this._isBluetoothSmartAvailable = false;
            this._isUSBDirectAvailable = false;
            this._baudRate = 9600;
            this._parity = Parity.None;
            this._dataBits = 8;
            this._stopBits = StopBits.One;
            this._handshake = Handshake.None;
            this._serialPort = new SerialPort();
            this._decoderStatus = DecoderStatus.Disconnected;
            this._passingRecordViewModels = new List<PassingRecordViewModel>();
            this._retryConnectionEvent = new AutoResetEvent(false);
            this._disconnectEvent = new AutoResetEvent(false);
            this._iBluetoothLEAbility = iBluetoothLEAbility;
        }
        #endregion

        #region Public 
        /// <summary>
        /// Must run before any record, status or error path. Calling it again replaces the
        /// previously attached manager.
        /// </summary>
        public void AttachDecoderManager(IDecoderManager decoderManager)
        {
            this._decoderManager = decoderManager;
        }
        #endregion

        #region Protected
        /// <summary>
        /// Returns default(T) both for blank input and for any deserialization failure, so a caller
        /// cannot tell malformed XML from missing settings. For a reference type T, that default is
        /// null.
        /// </summary>
        protected T DeserializeSettingsXML<T>(string settingsXML)
        {
            if (string.IsNullOrWhiteSpace(settingsXML))
            {
                return default(T);
            }

            try
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                using (var settingsStream = new StringReader(settingsXML))
                {
                    // A document whose root doesn't match T makes Deserialize throw
                    // InvalidOperationException, which the catch below turns into default(T).
                    return (T)xmlSerializer.Deserialize(settingsStream);
                }
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Returns null if serialization throws. Because StringWriter reports UTF-16 as its
        /// encoding, the XML declaration produced here names utf-16.
        /// </summary>
        protected string SerializeSettingsXML<T>(T settingsObject)
        {
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                var stringBuilder = new StringBuilder();
                using (var settingsStream = new StringWriter(stringBuilder))
                {
                    xmlSerializer.Serialize(settingsStream, settingsObject);
                }

                // Read after the using block, once the writer has been disposed.
                return stringBuilder.ToString();
            }
            catch
            {
                return default(string);
            }
        }

        /// <summary>
        /// Stores the status, notifies bindings and then tells the manager. A repeated value is not
        /// filtered out, so the same status can be signaled twice. Requires an attached manager.
        /// </summary>
        protected void ChangeStatus(DecoderStatus decoderStatus)
        {
            _decoderStatus = decoderStatus;
            NotifyPropertyChanged(nameof(this.DecoderStatus));
            this._decoderManager.OnStatusChanged();
        }

        /// <summary>
        /// Does nothing before a manager is attached, so initial property loads are not reported.
        /// For an IDecoder, it reports the change first and then calls ResetUTCAdjustment, in that
        /// order.
        /// </summary>
        protected void SendSettingChange()
        {
            if (_decoderManager == null)
            {
                return;
            }

            if (this is IDecoder iDecoder)
            {
                _decoderManager.OnDecoderSettingChanged(iDecoder);
                iDecoder.ResetUTCAdjustment();
            }
        }

        /// <summary>
        /// Same flow as SendSettingChange but reports through
        /// OnDecoderIImmersionRCLapRFSettingChanged.
        /// </summary>
        protected void SendIImmersionRCLapRFSettingChange()
        {
            if (_decoderManager == null)
            {
                return;
            }

            if (this is IDecoder iDecoder)
            {
                _decoderManager.OnDecoderIImmersionRCLapRFSettingChanged(iDecoder);
                iDecoder.ResetUTCAdjustment();
            }
        }

        /// <summary>
        /// Skipped until started. Setting both events first releases any thread waiting on them.
        /// Next, the transport named by the argument is closed, which may differ from the current
        /// one. Finally, ResetUTCAdjustment is called for an IDecoder. Unlisted connection types
        /// close nothing but still reach the reset.
        /// </summary>
        protected void ForceReconnection(DecoderConnectionType decoderConnectionType)
        {
            if (this._isStarted == false)
            {
                return;
            }

            this._retryConnectionEvent?.Set();
            this._disconnectEvent?.Set();

            switch (decoderConnectionType)
            {
                case DecoderConnectionType.Ethernet:
                    this.CloseEthernetConnection();
                    break;
                case DecoderConnectionType.USBSerial:
                    this.CloseUSBSerialConnection();
                    break;
                case DecoderConnectionType.BluetoothSmart:
                    this.CloseBluetoothSmartConnection();
                    break;
                case DecoderConnectionType.USBDirect:
                    this.CloseUSBDirectConnection();
                    break;
                default:
                    break;
            }

            IDecoder iDecoder = this as IDecoder;

            if (iDecoder != null)
            {
                iDecoder.ResetUTCAdjustment();
            }
        }

        /// <summary>
        /// Drops the reading while the adjustment is incomplete, then forwards it with the current
        /// offset.
        /// </summary>
        protected void SendPhotocellRecord(long decoderMicroseconds)
        {
            if (_isUTCAdjustmentCompleted == false)
            {
                return;
            }

            SendPhotocellRecord(decoderMicroseconds, _decoderMicrosecondsUTCAdjustment);
        }

        /// <summary>
        /// Builds a photocell record with no transponder data and an empty raw string, stamped with
        /// the current role flags and order numbers. The record is added to the display list and
        /// then passed to OnPhotocellReceived. The gate is repeated because this overload can be
        /// called directly with an explicit offset.
        /// </summary>
        protected void SendPhotocellRecord(long decoderMicroseconds, long decoderMicrosecondsUTCAdjustment)
        {
            if (_isUTCAdjustmentCompleted == false)
            {
                return;
            }

            var passingRecordViewModel = new PassingRecordViewModel()
            {
                IsResend = false,
                RecordType = "Photocell Record",
                DecoderType = _type.TypeDisplay(),
                ConnectionType = _connectionType.ConnectionTypeDisplay(),
                IsEdited = false,
                Type = PassingRecordType.Photocell,
                IsFlagsPreset = false,
                IsValidLap = null,
                IsValidSector = null,
                IsValidSegment = null,
                IsBreakout = null,
                IsForced = false,
                DecoderMicroseconds = decoderMicroseconds,
                DecoderMicrosecondsUTCAdjustment = decoderMicrosecondsUTCAdjustment,
                MicrosecondsUTC = decoderMicroseconds + decoderMicrosecondsUTCAdjustment,
                DecoderOrderNumber = _orderNumber,
                ReceivedDateTimeUTC = DateTime.UtcNow,
                ManualNumber = null,
                TransponderType = null,
                TransponderNumber = null,
                CarID = null,
                Band = null,
                Channel = null,
                VideoFrequency = null,
                LaneNumber = null,
                PassingNumber = null,
                NumberOfHits = null,
                SignalStrength = null,
                Voltage = null,
                TemperatureCelcius = null,
                RawRecordData = string.Empty,
                IsCheckIn = _isCheckIn,
                IsStagingLine = _isStagingLine,
                IsStartTrigger = _isStartTrigger,
                IsSixtyFootLine = _isSixtyFootLine,
                IsMidLine = _isMidLine,
                IsHoleShot = _isHoleShot,
                IsLapCounter = _isLapCounter,
                IsFinishLine = _isFinishLine,
                SectorOrderNumberBefore = _sectorOrderNumberBefore,
                SectorOrderNumberAfter = _sectorOrderNumberAfter,
                SplitOrderNumberBefore = _splitOrderNumberBefore,
                SplitOrderNumberAfter = _splitOrderNumberAfter,
                SegmentOrderNumberBefore = _segmentOrderNumberBefore,
                SegmentOrderNumberAfter = _segmentOrderNumberAfter,
                IsJokerLaneTrigger = _isJokerLaneTrigger,
                JokerLaneOrderNumber = _jokerLaneOrderNumber,
                PitLaneOrderNumberBefore = _pitLaneOrderNumberBefore,
                PitLaneOrderNumberAfter = _pitLaneOrderNumberAfter,
                SpeedTrapOrderNumberBefore = _speedTrapOrderNumberBefore,
                SpeedTrapOrderNumberAfter = _speedTrapOrderNumberAfter,
                SpeedTrapBeforeLengthMeters = _speedTrapBeforeLengthMeters
            };

            // Logged before the manager is told, so the display list holds the record even if the
            // manager call throws.
            AddPassingRecordViewModelForDisplay(passingRecordViewModel);

            this._decoderManager.OnPhotocellReceived(passingRecordViewModel);
        }

        /// <summary>
        /// Wrapper that supplies the current offset; see the overload below.
        /// </summary>
        protected void SendPassingRecordViewModel(
            long decoderMicroseconds,
            TransponderType? transponderType,
            long? transponderNumber,
            long? carID,
            string band,
            long? channel,
            long? videoFrequency,
            long? laneNumber,
            long? passingNumber,
            long? numberOfHits,
            long? signalStrength,
            decimal? voltage,
            long? temperatureCelcius,
            string rawRecordData)
        {
            if (_isUTCAdjustmentCompleted == false)
            {
                return;
            }

            SendPassingRecordViewModel(
                decoderMicroseconds,
                _decoderMicrosecondsUTCAdjustment,
                transponderType,
                transponderNumber,
                carID,
                band,
                channel,
                videoFrequency,
                laneNumber,
                passingNumber,
                numberOfHits,
                signalStrength,
                voltage,
                temperatureCelcius,
                rawRecordData);
        }

        /// <summary>
        /// Builds a passing record whose MicrosecondsUTC is the sum of the two time arguments, with
        /// raw data trimmed of trailing line breaks. Role flags and order numbers are copied from
        /// this decoder at this moment, so later setting changes leave records already sent
        /// untouched. Validity fields start null and IsForced false.
        /// </summary>
        protected void SendPassingRecordViewModel(
            long decoderMicroseconds,
            long decoderMicrosecondsUTCAdjustment,
            TransponderType? transponderType,
            long? transponderNumber,
            long? carID,
            string band,
            long? channel,
            long? videoFrequency,
            long? laneNumber,
            long? passingNumber,
            long? numberOfHits,
            long? signalStrength,
            decimal? voltage,
            long? temperatureCelcius,
            string rawRecordData)
        {
            if (_isUTCAdjustmentCompleted == false)
            {
                return;
            }

            var passingRecordViewModel = new PassingRecordViewModel()
            {
                IsResend = false,
                RecordType = "Passing Record",
                DecoderType = _type.TypeDisplay(),
                ConnectionType = _connectionType.ConnectionTypeDisplay(),
                IsEdited = false,
                Type = PassingRecordType.Passing,
                IsFlagsPreset = false,
                IsValidLap = null,
                IsValidSector = null,
                IsValidSegment = null,
                IsBreakout = null,
                IsForced = false,
                DecoderMicroseconds = decoderMicroseconds,
                DecoderMicrosecondsUTCAdjustment = decoderMicrosecondsUTCAdjustment,
                MicrosecondsUTC = decoderMicroseconds + decoderMicrosecondsUTCAdjustment,
                DecoderOrderNumber = _orderNumber,
                ReceivedDateTimeUTC = DateTime.UtcNow,
                ManualNumber = null,
                TransponderType = transponderType,
                TransponderNumber = transponderNumber,
                CarID = carID,
                Band = band,
                Channel = channel,
                VideoFrequency = videoFrequency,
                LaneNumber = laneNumber,
                PassingNumber = passingNumber,
                NumberOfHits = numberOfHits,
                SignalStrength = signalStrength,
                Voltage = voltage,
                TemperatureCelcius = temperatureCelcius,
                RawRecordData = RemoveTrailingLineBreak(rawRecordData),
                IsCheckIn = _isCheckIn,
                IsStagingLine = _isStagingLine,
                IsStartTrigger = _isStartTrigger,
                IsSixtyFootLine = _isSixtyFootLine,
                IsMidLine = _isMidLine,
                IsHoleShot = _isHoleShot,
                IsLapCounter = _isLapCounter,
                IsFinishLine = _isFinishLine,
                SectorOrderNumberBefore = _sectorOrderNumberBefore,
                SectorOrderNumberAfter = _sectorOrderNumberAfter,
                SplitOrderNumberBefore = _splitOrderNumberBefore,
                SplitOrderNumberAfter = _splitOrderNumberAfter,
                SegmentOrderNumberBefore = _segmentOrderNumberBefore,
                SegmentOrderNumberAfter = _segmentOrderNumberAfter,
                IsJokerLaneTrigger = _isJokerLaneTrigger,
                JokerLaneOrderNumber = _jokerLaneOrderNumber,
                PitLaneOrderNumberBefore = _pitLaneOrderNumberBefore,
                PitLaneOrderNumberAfter = _pitLaneOrderNumberAfter,
                SpeedTrapOrderNumberBefore = _speedTrapOrderNumberBefore,
                SpeedTrapOrderNumberAfter = _speedTrapOrderNumberAfter,
                SpeedTrapBeforeLengthMeters = _speedTrapBeforeLengthMeters
            };

            AddPassingRecordViewModelForDisplay(passingRecordViewModel);

            this._decoderManager.OnPassingReceived(passingRecordViewModel);
        }

        /// <summary>
        /// Variant whose role flags and order numbers come from the caller instead of this
        /// decoder's settings. It always uses the current offset. Its segment, joker, pit and speed
        /// trap order numbers are non-nullable, so a null side, which ImageSource reads as a pit
        /// entry or exit, cannot be passed here.
        /// </summary>
        protected void SendPassingRecordViewModelWithCustomSplitOptions(
            bool isStagingLine,
            bool isStartTrigger,
            bool isSixtyFootLine,
            bool isMidLine,
            bool isHoleShot,
            bool isLapCounter,
            bool isFinishLine,
            long sectorOrderNumberBefore,
            long sectorOrderNumberAfter,
            long splitOrderNumberBefore,
            long splitOrderNumberAfter,
            long segmentOrderNumberBefore,
            long segmentOrderNumberAfter,
            bool isJokerLaneTrigger,
            long jokerLaneOrderNumber,
            long pitLaneOrderNumberBefore,
            long pitLaneOrderNumberAfter,
            long speedTrapOrderNumberBefore,
            long speedTrapOrderNumberAfter,
            decimal? speedTrapBeforeLengthMeters,
            long decoderMicroseconds,
            TransponderType? transponderType,
            long? transponderNumber,
            long? carID,
            string band,
            long? channel,
            long? videoFrequency,
            long? laneNumber,
            long? passingNumber,
            long? numberOfHits,
            long? signalStrength,
            decimal? voltage,
            long? temperatureCelcius,
            string rawRecordData)
        {
            if (_isUTCAdjustmentCompleted == false)
            {
                return;
            }

            PassingRecordViewModel passingRecordViewModel = new PassingRecordViewModel()
            {
                IsResend = false,
                RecordType = "Passing Record",
                DecoderType = _type.TypeDisplay(),
                ConnectionType = _connectionType.ConnectionTypeDisplay(),
                IsEdited = false,
                Type = PassingRecordType.Passing,
                IsFlagsPreset = false,
                IsValidLap = null,
                IsValidSector = null,
                IsValidSegment = null,
                IsBreakout = null,
                IsForced = false,
                DecoderMicroseconds = decoderMicroseconds,
                DecoderMicrosecondsUTCAdjustment = _decoderMicrosecondsUTCAdjustment,
                MicrosecondsUTC = decoderMicroseconds + _decoderMicrosecondsUTCAdjustment,
                DecoderOrderNumber = _orderNumber,
                ReceivedDateTimeUTC = DateTime.UtcNow,
                ManualNumber = null,
                TransponderType = transponderType,
                TransponderNumber = transponderNumber,
                CarID = carID,
                Band = band,
                Channel = channel,
                VideoFrequency = videoFrequency,
                LaneNumber = laneNumber,
                PassingNumber = passingNumber,
                NumberOfHits = numberOfHits,
                SignalStrength = signalStrength,
                Voltage = voltage,
                TemperatureCelcius = temperatureCelcius,
                RawRecordData = RemoveTrailingLineBreak(rawRecordData),
                IsStagingLine = isStagingLine,
                IsStartTrigger = isStartTrigger,
                IsSixtyFootLine = isSixtyFootLine,
                IsMidLine = isMidLine,
                IsHoleShot = isHoleShot,
                IsLapCounter = isLapCounter,
                IsFinishLine = isFinishLine,
                SectorOrderNumberBefore = sectorOrderNumberBefore,
                SectorOrderNumberAfter = sectorOrderNumberAfter,
                SplitOrderNumberBefore = splitOrderNumberBefore,
                SplitOrderNumberAfter = splitOrderNumberAfter,
                SegmentOrderNumberBefore = segmentOrderNumberBefore,
                SegmentOrderNumberAfter = segmentOrderNumberAfter,
                IsJokerLaneTrigger = isJokerLaneTrigger,
                JokerLaneOrderNumber = jokerLaneOrderNumber,
                PitLaneOrderNumberBefore = pitLaneOrderNumberBefore,
                PitLaneOrderNumberAfter = pitLaneOrderNumberAfter,
                SpeedTrapOrderNumberBefore = speedTrapOrderNumberBefore,
                SpeedTrapOrderNumberAfter = speedTrapOrderNumberAfter,
                SpeedTrapBeforeLengthMeters = speedTrapBeforeLengthMeters
            };

            AddPassingRecordViewModelForDisplay(passingRecordViewModel);

            this._decoderManager.OnPassingReceived(passingRecordViewModel);
        }

        /// <summary>
        /// Resend wrapper: drops the record until the adjustment is complete, then forwards it with
        /// the current offset.
        /// </summary>
        protected void ResendPassingRecordViewModel(
            long decoderMicroseconds,
            TransponderType? transponderType,
            long? transponderNumber,
            long? carID,
            string band,
            long? channel,
            long? videoFrequency,
            long? laneNumber,
            long? passingNumber,
            long? numberOfHits,
            long? signalStrength,
            decimal? voltage,
            long? temperatureCelcius,
            string rawRecordData)
        {
            if (_isUTCAdjustmentCompleted == false)
            {
                return;
            }

            ResendPassingRecordViewModel(
                decoderMicroseconds,
                _decoderMicrosecondsUTCAdjustment,
                transponderType,
                transponderNumber,
                carID,
                band,
                channel,
                videoFrequency,
                laneNumber,
                passingNumber,
                numberOfHits,
                signalStrength,
                voltage,
                temperatureCelcius,
                rawRecordData);
        }

        /// <summary>
        /// Built like a standard passing record, but flagged IsResend, labeled as a resend, and
        /// delivered to OnResendPassingReceived instead of OnPassingReceived.
        /// </summary>
        protected void ResendPassingRecordViewModel(
            long decoderMicroseconds,
            long decoderMicrosecondsUTCAdjustment,
            TransponderType? transponderType,
            long? transponderNumber,
            long? carID,
            string band,
            long? channel,
            long? videoFrequency,
            long? laneNumber,
            long? passingNumber,
            long? numberOfHits,
            long? signalStrength,
            decimal? voltage,
            long? temperatureCelcius,
            string rawRecordData)
        {
            if (_isUTCAdjustmentCompleted == false)
            {
                return;
            }

            PassingRecordViewModel passingRecordViewModel = new PassingRecordViewModel()
            {
                IsResend = true,
                RecordType = "Resend Passing Record",
                DecoderType = _type.TypeDisplay(),
                ConnectionType = _connectionType.ConnectionTypeDisplay(),
                IsEdited = false,
                Type = PassingRecordType.Passing,
                IsFlagsPreset = false,
                IsValidLap = null,
                IsValidSector = null,
                IsValidSegment = null,
                IsBreakout = null,
                IsForced = false,
                DecoderMicroseconds = decoderMicroseconds,
                DecoderMicrosecondsUTCAdjustment = decoderMicrosecondsUTCAdjustment,
                MicrosecondsUTC = decoderMicroseconds + decoderMicrosecondsUTCAdjustment,
                DecoderOrderNumber = _orderNumber,
                ReceivedDateTimeUTC = DateTime.UtcNow,
                ManualNumber = null,
                TransponderType = transponderType,
                TransponderNumber = transponderNumber,
                CarID = carID,
                Band = band,
                Channel = channel,
                VideoFrequency = videoFrequency,
                LaneNumber = laneNumber,
                PassingNumber = passingNumber,
                NumberOfHits = numberOfHits,
                SignalStrength = signalStrength,
                Voltage = voltage,
                TemperatureCelcius = temperatureCelcius,
                RawRecordData = RemoveTrailingLineBreak(rawRecordData),
                IsCheckIn = _isCheckIn,
                IsStagingLine = _isStagingLine,
                IsStartTrigger = _isStartTrigger,
                IsSixtyFootLine = _isSixtyFootLine,
                IsMidLine = _isMidLine,
                IsHoleShot = _isHoleShot,
                IsLapCounter = _isLapCounter,
                IsFinishLine = _isFinishLine,
                SectorOrderNumberBefore = _sectorOrderNumberBefore,
                SectorOrderNumberAfter = _sectorOrderNumberAfter,
                SplitOrderNumberBefore = _splitOrderNumberBefore,
                SplitOrderNumberAfter = _splitOrderNumberAfter,
                SegmentOrderNumberBefore = _segmentOrderNumberBefore,
                SegmentOrderNumberAfter = _segmentOrderNumberAfter,
                IsJokerLaneTrigger = _isJokerLaneTrigger,
                JokerLaneOrderNumber = _jokerLaneOrderNumber,
                PitLaneOrderNumberBefore = _pitLaneOrderNumberBefore,
                PitLaneOrderNumberAfter = _pitLaneOrderNumberAfter,
                SpeedTrapOrderNumberBefore = _speedTrapOrderNumberBefore,
                SpeedTrapOrderNumberAfter = _speedTrapOrderNumberAfter,
                SpeedTrapBeforeLengthMeters = _speedTrapBeforeLengthMeters
            };

            AddPassingRecordViewModelForDisplay(passingRecordViewModel);

            this._decoderManager.OnResendPassingReceived(passingRecordViewModel);
        }

        /// <summary>
        /// Status records are not gated on the adjustment.
        /// </summary>
        protected void SendStatusDecoderRecord(long decoderMicroseconds, string rawRecordData)
        {
            SendStatusDecoderRecord(decoderMicroseconds, _decoderMicrosecondsUTCAdjustment, rawRecordData);
        }

        /// <summary>
        /// Moves the status to Connected on the first status record after the adjustment completes.
        /// For example, Disconnected with the adjustment complete becomes Connected, while an
        /// incomplete adjustment leaves the status as it is. The record is logged and
        /// OnStatusReceived is called either way.
        /// </summary>
        protected void SendStatusDecoderRecord(long decoderMicroseconds, long decoderMicrosecondsUTCAdjustment, string rawRecordData)
        {
            if (_decoderStatus != DecoderStatus.Connected && _isUTCAdjustmentCompleted == true)
            {
                ChangeStatus(DecoderStatus.Connected);
            }

            // Status records carry only timing, identity and raw data; role flags and transponder
            // fields keep their defaults.
            var passingRecordViewModel = new PassingRecordViewModel()
            {
                RecordType = "Status Record",
                DecoderMicroseconds = decoderMicroseconds,
                DecoderMicrosecondsUTCAdjustment = decoderMicrosecondsUTCAdjustment,
                MicrosecondsUTC = decoderMicroseconds + decoderMicrosecondsUTCAdjustment,
                DecoderOrderNumber = _orderNumber,
                ReceivedDateTimeUTC = DateTime.UtcNow,
                DecoderType = _type.TypeDisplay(),
                ConnectionType = _connectionType.ConnectionTypeDisplay(),
                RawRecordData = RemoveTrailingLineBreak(rawRecordData)
            };

            AddPassingRecordViewModelForDisplay(passingRecordViewModel);

            this._decoderManager.OnStatusReceived();
        }

        /// <summary>
        /// Time checks are not gated on the adjustment, so they are logged and forwarded even
        /// before it completes.
        /// </summary>
        protected void SendTimeDecoderRecord(long decoderMicroseconds, string rawRecordData)
        {
            SendTimeDecoderRecord(decoderMicroseconds, _decoderMicrosecondsUTCAdjustment, rawRecordData);
        }

        /// <summary>
        /// Logs the check and passes the manager this decoder's primary flag and the adjusted time.
        /// For example, a reading of 5,000,000 plus an offset of 1,000,000,000 sends 1,005,000,000.
        /// </summary>
        protected void SendTimeDecoderRecord(long decoderMicroseconds, long decoderMicrosecondsUTCAdjustment, string rawRecordData)
        {
            var passingRecordViewModel = new PassingRecordViewModel()
            {
                RecordType = "Time Check",
                DecoderMicroseconds = decoderMicroseconds,
                DecoderMicrosecondsUTCAdjustment = decoderMicrosecondsUTCAdjustment,
                MicrosecondsUTC = decoderMicroseconds + decoderMicrosecondsUTCAdjustment,
                DecoderOrderNumber = _orderNumber,
                ReceivedDateTimeUTC = DateTime.UtcNow,
                DecoderType = _type.TypeDisplay(),
                ConnectionType = _connectionType.ConnectionTypeDisplay(),
                RawRecordData = RemoveTrailingLineBreak(rawRecordData)
            };

            AddPassingRecordViewModelForDisplay(passingRecordViewModel);

            this._decoderManager.OnTimeReceived(this.IsPrimary, decoderMicroseconds + decoderMicrosecondsUTCAdjustment);
        }

        /// <summary>
        /// Logs a light record and passes the light type, lane and adjusted time to
        /// OnLightInfoReceived. The lane number is not stored on the logged record, and there is no
        /// adjustment gate.
        /// </summary>
        protected void SendLightInfoDecoderRecord(LightType lightType, long laneNumber, long decoderMicroseconds, string rawRecordData)
        {
            var passingRecordViewModel = new PassingRecordViewModel()
            {
                RecordType = "Light",
                DecoderMicroseconds = decoderMicroseconds,
                DecoderMicrosecondsUTCAdjustment = _decoderMicrosecondsUTCAdjustment,
                MicrosecondsUTC = decoderMicroseconds + _decoderMicrosecondsUTCAdjustment,
                DecoderOrderNumber = _orderNumber,
                ReceivedDateTimeUTC = DateTime.UtcNow,
                DecoderType = _type.TypeDisplay(),
                ConnectionType = _connectionType.ConnectionTypeDisplay(),
                RawRecordData = RemoveTrailingLineBreak(rawRecordData)
            };

            AddPassingRecordViewModelForDisplay(passingRecordViewModel);

            this._decoderManager.OnLightInfoReceived(lightType, laneNumber, decoderMicroseconds + _decoderMicrosecondsUTCAdjustment);
        }

        /// <summary>
        /// The argument is treated as already UTC, so the stored offset is 0 and MicrosecondsUTC
        /// equals the argument. The manager only learns that an error happened; the raw text stays
        /// in the display list.
        /// </summary>
        protected void SendErrorDecoderRecord(long microsecondsUTC, string rawRecordData)
        {
            var passingRecordViewModel = new PassingRecordViewModel()
            {
                RecordType = "Error Record",
                DecoderMicroseconds = microsecondsUTC,
                DecoderMicrosecondsUTCAdjustment = 0,
                MicrosecondsUTC = microsecondsUTC,
                DecoderOrderNumber = _orderNumber,
                ReceivedDateTimeUTC = DateTime.UtcNow,
                DecoderType = _type.TypeDisplay(),
                ConnectionType = _connectionType.ConnectionTypeDisplay(),
                RawRecordData = RemoveTrailingLineBreak(rawRecordData),
            };

            AddPassingRecordViewModelForDisplay(passingRecordViewModel);

            this._decoderManager.OnDecoderError();
        }

        /// <summary>
        /// Same UTC handling as error records, but the record is only logged, with no manager
        /// callback.
        /// </summary>
        protected void SendVersionDecoderRecord(long microsecondsUTC, string rawRecordData)
        {
            var passingRecordViewModel = new PassingRecordViewModel()
            {
                RecordType = "Version Record",
                DecoderMicroseconds = microsecondsUTC,
                DecoderMicrosecondsUTCAdjustment = 0,
                MicrosecondsUTC = microsecondsUTC,
                DecoderOrderNumber = _orderNumber,
                ReceivedDateTimeUTC = DateTime.UtcNow,
                DecoderType = _type.TypeDisplay(),
                ConnectionType = _connectionType.ConnectionTypeDisplay(),
                RawRecordData = RemoveTrailingLineBreak(rawRecordData),
            };

            AddPassingRecordViewModelForDisplay(passingRecordViewModel);
        }

        /// <summary>
        /// Strips every trailing carriage return and line feed, so text ending in CR LF, or in
        /// several of them, loses all of them. Null stays null, and line breaks inside the text are
        /// kept.
        /// </summary>
        private string RemoveTrailingLineBreak(string stringInput)
        {
            if (stringInput == null)
            {
                return null;
            }

            return stringInput.TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Inserts at the front so index 0 is newest. When the 101st entry arrives, index 100, the
        /// oldest, is removed, so the list never exceeds 100. The lock serializes threads that add
        /// records at the same time.
        /// </summary>
        private void AddPassingRecordViewModelForDisplay(PassingRecordViewModel passingRecordViewModel)
        {
            lock (_passingRecordViewModels)
            {
                _passingRecordViewModels.Insert(0, passingRecordViewModel);

                if (_passingRecordViewModels.Count > 100)
                {
                    _passingRecordViewModels.RemoveAt(100);
                }
            }
        }

        /// <summary>
        /// Null or empty commands return before the try, so no delay happens. Otherwise the finally
        /// sleeps for the given milliseconds whether the write succeeded, was skipped or failed,
        /// which paces consecutive commands; the default of 0 only yields the thread. Exceptions go
        /// to OnErrorOccurred rather than to the caller.
        /// </summary>
        protected void SendBytesToDecoder(List<byte> command, int millisecondsTimeout = 0)
        {
            if (command == null)
            {
                return;
            }

            if (command.Count == 0)
            {
                return;
            }

            try
            {
                switch (this._connectionType)
                {
                    case DecoderConnectionType.USBSerial:
                        {
                            if (this._serialPort == null)
                            {
                                return;
                            }

                            // If the port is not open, Write throws InvalidOperationException,
                            // which is reported through the catch below.
                            this._serialPort.Write(command.ToArray(), 0, command.ToArray().Length);
                            break;
                        }
                    case DecoderConnectionType.Ethernet:
                        {
                            // The stream is null after CloseEthernetConnection, so writes between
                            // a close and a reconnect are skipped without error, while the pacing
                            // delay still applies.
                            if (_tcpClientNetworkStream == null)
                            {
                                return;
                            }

                            _tcpClientNetworkStream.Write(command.ToArray(), 0, command.ToArray().Length);
                            break;
                        }
                    case DecoderConnectionType.BluetoothSmart:
                        {
                            if (_iBluetoothLEAbility == null)
                            {
                                return;
                            }

                            _iBluetoothLEAbility.SendBytes(command);
                            break;
                        }
                    // USBDirect has no write path here, so the command is dropped.
                    case DecoderConnectionType.USBDirect:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                this._decoderManager.OnErrorOccurred("Call Decoder Immediately Error", exception.ToString());
            }
            finally
            {
                Thread.Sleep(millisecondsTimeout);
            }
        }

        /// <summary>
        /// Serializes with default settings and no indentation, then sends the text through
        /// SendStringToDecoder, so the same per-transport rules apply.
        /// </summary>
        protected void SendJSONToDecoder<T>(T requestObject)
        {
            JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
            string requestJSON = JsonConvert.SerializeObject(requestObject, Newtonsoft.Json.Formatting.None, serializerSettings);
            SendStringToDecoder(requestJSON);
        }

        /// <summary>
        /// Serial writes use WriteLine, which appends the port's NewLine, while Ethernet and
        /// Bluetooth send the ASCII bytes with no terminator. Characters outside ASCII become
        /// question marks under Encoding.ASCII. There is no pacing delay, and errors are reported
        /// to the manager instead of thrown.
        /// </summary>
        protected void SendStringToDecoder(string requestString)
        {
            try
            {
                switch (this._connectionType)
                {
                    case DecoderConnectionType.USBSerial:
                        {
                            if (this._serialPort == null)
                            {
                                return;
                            }

                            this._serialPort.WriteLine(requestString);
                            break;
                        }
                    case DecoderConnectionType.Ethernet:
                        {
                            if (_tcpClientNetworkStream == null)
                            {
                                return;
                            }

                            _tcpClientNetworkStream.Write(Encoding.ASCII.GetBytes(requestString), 0, Encoding.ASCII.GetBytes(requestString).Length);
                            break;
                        }
                    case DecoderConnectionType.BluetoothSmart:
                        {
                            if (_iBluetoothLEAbility == null)
                            {
                                return;
                            }

                            _iBluetoothLEAbility.SendBytes(Encoding.ASCII.GetBytes(requestString).ToList());
                            break;
                        }
                    case DecoderConnectionType.USBDirect:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                this._decoderManager.OnErrorOccurred("Call Decoder Immediately Error", exception.ToString());
            }
        }

        /// <summary>
        /// Has no error handling, so a serialization exception reaches the caller.
        /// </summary>
        protected string ParseObjectToJSON(object jsonObject)
        {
            var serializerSettings = new JsonSerializerSettings();
            return JsonConvert.SerializeObject(jsonObject, Newtonsoft.Json.Formatting.None, serializerSettings);
        }

        /// <summary>
        /// On failure, the input text and the exception are reported to the manager and default(T)
        /// is returned. Null or malformed JSON therefore yields null for reference types.
        /// </summary>
        protected T ParseJSONToObject<T>(string jsonString)
        {
            try
            {
                var serializerSettings = new JsonSerializerSettings();
                return JsonConvert.DeserializeObject<T>(jsonString, serializerSettings);
            }
            catch (Exception exception)
            {
                this._decoderManager.OnErrorOccurred("ParseJSONToObject Error", string.Format("ParseJSONToObject error with: {0}.  Error: {1}", jsonString, exception.ToString()));
                return default(T);
            }
        }

        /// <summary>
        /// Close and Dispose sit in separate try blocks so a failure in one doesn't skip the other;
        /// both errors are swallowed.
        /// </summary>
        protected virtual void CloseUSBSerialConnection()
        {
            try
            {
                this._serialPort?.Close();
            }
            catch
            {
            }

            try
            {
                this._serialPort?.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each resource is released in its own try block so one failure doesn't stop the rest. The
        /// fields are nulled afterwards so later writes see no stream and skip.
        /// </summary>
        protected virtual void CloseEthernetConnection()
        {
            try
            {
                if (this._tcpClientNetworkStream != null)
                {
                    this._tcpClientNetworkStream.Close();
                }
            }
            catch
            {
            }
            try
            {
                if (this._tcpClientNetworkStream != null)
                {
                    this._tcpClientNetworkStream.Dispose();
                }
            }
            catch
            {
            }

            // Nulling the stream is what makes SendBytesToDecoder and SendStringToDecoder skip
            // Ethernet writes until a new stream is assigned.
            _tcpClientNetworkStream = null;

            try
            {
                if (this._tcpClient != null)
                {
                    this._tcpClient.Close();
                }
            }
            catch
            {
            }

            this._tcpClient = null;

            // Connection type is WebSocket
            try
            {
                if (this._socketIO != null)
                {
                    this._socketIO.Close();
                }
            }
            catch
            {
            }

            this._socketIO = null;
        }

        /// <summary>
        /// Does nothing without a Bluetooth LE object. Exceptions from Close are not caught here,
        /// so they reach ForceReconnection's caller.
        /// </summary>
        protected virtual void CloseBluetoothSmartConnection()
        {
            if (this._iBluetoothLEAbility == null)
            {
                return;
            }

            _iBluetoothLEAbility.Close();
        }

        /// <summary>
        /// Only clears the flag; no handle is released here.
        /// </summary>
        protected virtual void CloseUSBDirectConnection()
        {
            _USBDirectActive = false;
        }
        #endregion
    }
}
