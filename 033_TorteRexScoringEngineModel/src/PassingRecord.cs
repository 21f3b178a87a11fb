/*
 * Maps one passing record and the line roles it marks. It holds sector, split, segment, pit lane
 * and speed trap positions on either side, its timing, and its transponder or manual number. It
 * also holds signal details and the raw received text. Many decoder values are nullable, so
 * readers must handle null. RawRecordData accepts an empty string but not null, up to 400
 * characters.
 */
using TorteRex.TimingEngine.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("PassingRecord")]
	public class PassingRecord
	{
		[Key]
		public long LID { get; set; }

		public PassingRecordType Type { get; set; }

		public long DecoderOrderNumber { get; set; }

		public bool IsStagingLine { get; set; }

		public bool IsStartTrigger { get; set; }

		public bool IsSixtyFootLine { get; set; }

		public bool IsMidLine { get; set; }

		public bool IsHoleShot { get; set; }

		public bool IsLapCounter { get; set; }

		public bool IsFinishLine { get; set; }

		/// <summary>
		/// Sector and split positions are non-nullable, while segment, pit lane and speed trap
		/// positions are nullable. So a zero here is a stored value, not an absent one.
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

		public decimal? SpeedTrapBeforeLengthMeters { get; set; }

		/// <summary>
		/// The decoder time and its adjustment may be null, but MicrosecondsUTC and
		/// ReceivedDateTimeUTC are non-nullable and always hold a value.
		/// </summary>
		public long? DecoderMicroseconds { get; set; }

		public long? DecoderMicrosecondsUTCAdjustment { get; set; }

		public long MicrosecondsUTC { get; set; }

		public DateTime ReceivedDateTimeUTC { get; set; }

		public long? ManualNumber { get; set; }

		public bool IsForced { get; set; }

		public TransponderType? TransponderType { get; set; }

		public long? TransponderNumber { get; set; }

		public long? CarID { get; set; }

		public long? VideoFrequency { get; set; }

		public long? LaneNumber { get; set; }

		public long? PassingNumber { get; set; }

		public long? NumberOfHits { get; set; }

		public long? SignalStrength { get; set; }

		public decimal? Voltage { get; set; }

		public long? TemperatureCelcius { get; set; }

		/// <summary>
		/// This should contain any data received from a decoder - example "&lt;L,1234,12345.0890,T,05,32,0,0425990&gt;", "Ok[ 2-X0000013]"
		/// </summary>
		[Required(AllowEmptyStrings = true)]
		[StringLength(400)]
		public string RawRecordData { get; set; }
	}
}
