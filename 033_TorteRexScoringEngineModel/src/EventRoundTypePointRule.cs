/*
 * Stores, for one event and round type, how points are worked out. It holds a sort type, a
 * qualifying-points sorting type and the points given when there is no position. It has
 * replacement values for no-lap, disqualified, did-not-start and did-not-finish results, plus
 * adjustments per valid lap, joker lane lap, and position gained or lost.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("EventRoundTypePointRule")]
	public class EventRoundTypePointRule
	{
		[Key]
		public long LID { get; set; }
		
		public long EventLID { get; set; }

		public RoundType RoundType { get; set; }

		public SortType SortType { get; set; }

		public SortingType QualPointsSortingType { get; set; }
		
		public decimal NoPositionPoints { get; set; }

		/// <summary>
		/// Each replacement value below follows its own Is…Enabled flag. The decimal keeps its
		/// stored value whether or not that flag is on.
		/// </summary>
		public bool IsNoLapsInRaceReplacementEnabled { get; set; }

		public decimal NoLapsInRaceReplacement { get; set; }

		public bool IsDisqualificationReplacementEnabled { get; set; }

		public decimal DisqualificationReplacement { get; set; }

		public bool IsDidNotStartReplacementEnabled { get; set; }

		public decimal DidNotStartReplacement { get; set; }

		public bool IsDidNotFinishReplacementEnabled { get; set; }

		public decimal DidNotFinishReplacement { get; set; }

		public decimal EachValidLapAdjustment { get; set; }

		public decimal EachJokerLaneLapAdjustment { get; set; }

		public decimal EachPositionGainedAdjustment { get; set; }

		public decimal EachPositionLostAdjustment { get; set; }

		// Relationships
		public virtual Event Event { get; set; }
	}
}
