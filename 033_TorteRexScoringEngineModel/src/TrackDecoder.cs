using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.Model
{
	[Table("TrackDecoder")]
	public class TrackDecoder
	{
		[Key]
		public long LID { get; set; }

		/// <summary>
		/// Holds the owning Track's LID and backs the Track navigation below.
		/// </summary>
		public long TrackLID { get; set; }

		public long OrderNumber { get; set; }

		[Required]
		[StringLength(30)]
		public string Name { get; set; }

		[StringLength(4)]
		public string ShortName { get; set; }

		public DecoderType Type { get; set; }

		/// <summary>
		/// Role flags are independent booleans, so one decoder can hold several roles at once.
		/// </summary>
		public bool IsPrimary { get; set; }

		public bool IsSecondary { get; set; }

		public bool IsCheckIn { get; set; }

		public bool IsStagingLine { get; set; }

		public bool IsStartTrigger { get; set; }

		public bool IsSixtyFootLine { get; set; }

		public bool IsMidLine { get; set; }

		public bool IsHoleShot { get; set; }

		public bool IsLapCounter { get; set; }

		public bool IsFinishLine { get; set; }

		/// <summary>
		/// Sector and split boundaries are non-nullable and default to zero, while the segment, pit
		/// lane and speed trap boundaries below are nullable.
		/// </summary>
		public long SectorOrderNumberBefore { get; set; }

		public long SectorOrderNumberAfter { get; set; }

		public long SplitOrderNumberBefore { get; set; }

		public long SplitOrderNumberAfter { get; set; }

		public long? SegmentOrderNumberBefore { get; set; }

		public long? SegmentOrderNumberAfter { get; set; }

		public bool IsJokerLaneTrigger { get; set; }

		public long? JokerLaneOrderNumber { get; set; }

		public long? PitLaneOrderNumberBefore { get; set; }

		public long? PitLaneOrderNumberAfter { get; set; }

		public long? SpeedTrapOrderNumberBefore { get; set; }

		public long? SpeedTrapOrderNumberAfter { get; set; }

		/// <summary>
		/// Nullable, so a decoder without a speed trap can leave it unset.
		/// </summary>
		public decimal? SpeedTrapBeforeLengthMeters { get; set; }

		/// <summary>
		/// Connection transport for this decoder.
		/// </summary>
		public DecoderConnectionType ConnectionType { get; set; }

		/// <summary>
		/// Serial port name.
		/// </summary>
		[StringLength(6)]
		public string PortName { get; set; }

		/// <summary>Serial baud rate (nullable).</summary>
		public int? BaudRate { get; set; }

		/// <summary>Serial parity (nullable).</summary>
		public Parity? Parity { get; set; }

		/// <summary>Serial data bits (nullable).</summary>
		public int? DataBits { get; set; }

		/// <summary>Serial stop bits (nullable).</summary>
		public StopBits? StopBits { get; set; }

		/// <summary>Serial handshake mode (nullable).</summary>
		public Handshake? Handshake { get; set; }

		/// <summary>
		/// IP address for network decoder connections.
		/// </summary>
		[StringLength(15)]
		public string IPAddress { get; set; }

		/// <summary>
		/// The serial and network fields share one row; which of them apply depends on
		/// ConnectionType.
		/// </summary>
		[StringLength(25)]
		public string SerialNumber { get; set; }

		[StringLength(25)]
		public string FirmwareVersion { get; set; }

		// ---- Bluetooth fields ----

		/// <summary>Friendly Bluetooth device name.</summary>
		[StringLength(255)]
		public string BluetoothName { get; set; }

		/// <summary>Bluetooth radio address.</summary>
		[StringLength(20)]
		public string BluetoothAddress { get; set; }

		/// <summary>Hardware MAC address.</summary>
		[StringLength(25)]
		public string MACAddress { get; set; }

		// ---- GPS fields ----

		/// <summary>
		/// Reference to the GPS timeline LID used by this decoder. Nullable.
		/// </summary>
		public long? GPSTimelineLID { get; set; }

		// ---- Decoder-specific protocol settings ----

		/// <summary>
		/// Serialized decoder-specific settings that do not fit the standard column set.
		/// </summary>
		public string SettingsXML { get; set; }

		// ---- Navigation ----

		public virtual Track Track { get; set; }
	}
}
