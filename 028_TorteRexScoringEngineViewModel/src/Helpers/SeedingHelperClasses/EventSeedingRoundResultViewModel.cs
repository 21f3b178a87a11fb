/*
 * A plain mutable holder that pairs a Round, Race and RaceEntry with that entry's positions,
 * points, lap statistics and status flags, plus a second set of RaceLeader-prefixed status, lap
 * and time values; it has no logic or validation.
 */
#region using

using TorteRex.ScoringEngine.Model;

#endregion using

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
	/// <summary>
	/// EventSeedingRoundResult
	/// </summary>
	public class EventSeedingRoundResultViewModel
	{
		/// <summary>
		/// References start as null, numbers as zero and flags as false until a caller assigns
		/// them.
		/// </summary>
		public Round Round { get; set; }
		public Race Race { get; set; }
		public RaceEntry RaceEntry { get; set; }
		public long StartingPosition { get; set; }
		public long FinishingPosition { get; set; }
		public decimal Points { get; set; }
		public bool IsBestRound { get; set; }
		public bool IsDisqualified { get; set; }
		public long CompletedLaps { get; set; }
		public decimal CompletedTime { get; set; }
		public decimal FastestLap { get; set; }
		public decimal SecondFastestLap { get; set; }
		public decimal Top2Consecutive { get; set; }
		public decimal Top3Consecutive { get; set; }
		public decimal Top5Average { get; set; }
		public bool IsDidNotStart { get; set; }
		public bool IsFalseStart { get; set; }
		public bool IsDidNotFinish { get; set; }
		/// <summary>
		/// These RaceLeader members repeat the entry's disqualification, lap, time and start or
		/// finish flags under separate names, and nothing here keeps the two sets in step.
		/// </summary>
		public bool RaceLeaderIsDisqualified { get; set; }
		public long RaceLeaderCompletedLaps { get; set; }
		public decimal RaceLeaderCompletedTime { get; set; }
		public bool RaceLeaderIsDidNotStart { get; set; }
		public bool RaceLeaderIsFalseStart { get; set; }
		public bool RaceLeaderIsDidNotFinish { get; set; }
	}
}
