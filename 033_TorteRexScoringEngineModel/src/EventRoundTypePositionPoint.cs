/*
 * Maps the points given for one position within one round type of one event, stored in the
 * EventRoundTypePositionPoint table.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("EventRoundTypePositionPoint")]
	public class EventRoundTypePositionPoint
	{
		[Key]
		public long LID { get; set; }

		public long EventLID { get; set; }

		public RoundType RoundType { get; set; }

		public long Position { get; set; }

		/// <summary>
		/// Points is a decimal, so fractional awards such as 0.5 are stored exactly.
		/// </summary>
		public decimal Points { get; set; }

		// Relationships
		public virtual Event Event { get; set; }
	}
}
