/*
 * Holds one entry's result from a main seeding round as plain settable properties: nullable links
 * to the round, race and race entry, lap counts and times as long and decimal values, and status
 * flags. It has no logic of its own, so any ranking or best-round choice is made by whichever code
 * fills and reads it.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

public class EventMainSeedingRoundResultViewModel
{
    public Round? Round { get; set; }
    public Race? Race { get; set; }
    public RaceEntry? RaceEntry { get; set; }
    public long StartingPosition { get; set; }
    public long FinishingPosition { get; set; }
    public decimal Points { get; set; }
    public bool IsBestRound { get; set; }
    public bool IsDisqualified { get; set; }
    public long CompletedLaps { get; set; }
    public decimal CompletedTime { get; set; }
    public long CurrentSectorNumber { get; set; }
    public decimal SectorTimeSinceLastLap { get; set; }
    public long CurrentSplitNumber { get; set; }
    public decimal SplitTimeSinceLastLap { get; set; }
    public decimal FastestLap { get; set; }
    public decimal SecondFastestLap { get; set; }
    public decimal Top2Consecutive { get; set; }
    public decimal Top3Consecutive { get; set; }
    public decimal Top5Average { get; set; }
    public bool IsDidNotStart { get; set; }
    public bool IsFalseStart { get; set; }
    public bool IsDidNotFinish { get; set; }
    /// <summary>
    /// A new instance starts with every flag false and every number zero, so a leader that was
    /// never filled in reads as not disqualified, with zero laps and zero time.
    /// </summary>
    public bool RaceLeaderIsDisqualified { get; set; }
    public long RaceLeaderCompletedLaps { get; set; }
    public decimal RaceLeaderCompletedTime { get; set; }
    public bool RaceLeaderIsDidNotStart { get; set; }
    public bool RaceLeaderIsFalseStart { get; set; }
    public bool RaceLeaderIsDidNotFinish { get; set; }
}
