/*
 * Maps one lap of a practice session: its type, its forced, valid, breakout, joker and pit flags,
 * and its UTC microsecond time. It also holds an optional signal strength, the lap number, lap and
 * elapsed seconds, pace figures and an optional race-line speed.
 */
using TorteRex.TimingEngine.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("PracticeLap")]
	public class PracticeLap
	{
		[Key]
		public long LID { get; set; }

		public long PracticeSessionLID { get; set; }

		public bool IsEdited { get; set; }

		public PassingRecordType LapType { get; set; }

		public bool IsForced { get; set; }

		public bool IsValid { get; set; }

		public bool IsBreakout { get; set; }

		public bool IsJokerLaneLap { get; set; }

		public bool IsPitLaneLap { get; set; }

		public long MicrosecondsUTC { get; set; }

		public long? SignalStrength { get; set; }

		public long LapNumber { get; set; }

		/// <summary>
		/// Lap and elapsed times are decimal seconds, so 65.123 keeps its milliseconds exactly.
		/// MicrosecondsUTC is a whole count.
		/// </summary>
		public decimal LapTimeSeconds { get; set; }

		public decimal ElapsedTimeSeconds { get; set; }

		public long PaceLaps { get; set; }

		public decimal PaceTotalTimeSeconds { get; set; }

		public decimal? RaceLineKPH { get; set; }

		// Relationships
		public virtual PracticeSession PracticeSession { get; set; }
	}
}
