/*
 * Maps one joker lane pass in a practice session, with edited and valid flags, a UTC microsecond
 * time, the joker lane number and the lap number.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("PracticeJokerLane")]
	public class PracticeJokerLane
	{
		[Key]
		public long LID { get; set; }

		public long PracticeSessionLID { get; set; }

		public bool IsEdited { get; set; }

		public bool IsValid { get; set; }

		public long MicrosecondsUTC { get; set; }

		public long JokerLaneNumber { get; set; }

		public long LapNumber { get; set; }

		// Relationships
		public virtual PracticeSession PracticeSession { get; set; }
	}
}
