/*
 * Maps an event's timetable, its automation switches and timings, and its detailed schedule items.
 * The constructor fills the item collection with an empty HashSet, so a new timetable takes items
 * without a null check. A HashSet keeps no order, so sequence comes from each item's OrderNumber.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("EventTimeTable")]
	public class EventTimeTable
	{
		public EventTimeTable()
		{
			EventTimeTableDetailedItems = new HashSet<EventTimeTableDetailedItem>();
		}

		[Key]
		public long LID { get; set; }

		public long EventLID { get; set; }

		public long TypeID { get; set; }

		public bool IsAutomaticNextRace { get; set; }

		/// <summary>
		/// Each seconds value is a separate column from its Is… flag and keeps its value when the
		/// flag is off.
		/// </summary>
		public long AutomaticNextRaceDelaySeconds { get; set; }

		public bool IsAutomaticStartRaceCountdown { get; set; }

		public long AutomaticStartRaceCountdownSeconds { get; set; }

		public bool IsAutomaticStartRace { get; set; }

		public bool IsAutomaticFinishRaceWhenAllDriversFinished { get; set; }

		public bool IsAutomaticFinishRaceWhenTimerLapsExpire { get; set; }

		public long AutomaticFinishRaceWhenTimerLapsExpireSeconds { get; set; }

		[StringLength(50)]
		public string? PrintCaption { get; set; }

		// Relationships
		public virtual Event Event { get; set; }

		public virtual ICollection<EventTimeTableDetailedItem> EventTimeTableDetailedItems { get; set; }
	}
}
