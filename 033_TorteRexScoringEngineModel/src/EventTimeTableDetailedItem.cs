/*
 * Maps one scheduled entry of an event timetable: its order, start time, item type and duration,
 * plus an optional round type, round order and race order.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("EventTimeTableDetailedItem")]
	public class EventTimeTableDetailedItem
	{
		[Key]
		public long LID { get; set; }

		public long EventTimeTableLID { get; set; }

		public long OrderNumber { get; set; }

		public DateTime StartDateTime { get; set; }

		public EventTimeTableItemType EventTimeTableItemType { get; set; }

		public long DurationSeconds { get; set; }

		/// <summary>
		/// These three are nullable, and null means no round type, round order or race order is
		/// recorded for the entry.
		/// </summary>
		public RoundType? RoundType { get; set; }

		public long? RoundTypeOrderNumber { get; set; }

		public long? RaceOrderNumber { get; set; }

		[StringLength(50)]
		public string? Notes { get; set; }

		// Relationships
		public virtual EventTimeTable EventTimeTable { get; set; }
	}
}
