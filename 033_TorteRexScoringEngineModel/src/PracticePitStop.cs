/*
 * Maps one pit stop in a practice session: edited and valid flags, its UTC microsecond time, the
 * stop number, its duration in seconds, and the start and finish lap numbers.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("PracticePitStop")]
	public class PracticePitStop
	{
		[Key]
		public long LID { get; set; }

		public long PracticeSessionLID { get; set; }

		public bool IsEdited { get; set; }

		public bool IsValid { get; set; }

		public long MicrosecondsUTC { get; set; }

		public long PitStopNumber { get; set; }

		public decimal PitStopTimeSeconds { get; set; }

		public long LapNumberStart { get; set; }

		public long LapNumberFinish { get; set; }

		// Relationships
		public virtual PracticeSession PracticeSession { get; set; }
	}
}
