/*
 * Holds every per-race-class option for one event: countdown and start delays, lap-time limits,
 * and flag and statistics rules. It then has one block of start, length, lap-limit and sorting
 * options for each kind of round: practice, seeding, qualifying, super pole, last chance qualifier
 * and main. Main, bracket, staggered-start and timing settings follow. Each round block repeats
 * the same field pattern under its own prefix, so a field added to one block usually has partners
 * in the others. Mains and sectors are broken out into EventRaceClassMainSetting and
 * EventRaceClassSplitSetting rows, both keyed back to this LID.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model;

/// <summary>
/// Mapped to the EventRaceClassSetting table and tied to an event and a race class through EventLID
/// and RaceClassLID.
/// </summary>
[Table("EventRaceClassSetting")]
public class EventRaceClassSetting
{
    /// <summary>
    /// Only the main-settings collection starts as an empty set.
    /// </summary>
    public EventRaceClassSetting()
    {
        EventRaceClassMainSettings = new HashSet<EventRaceClassMainSetting>();
    }

    [Key]
    public long LID { get; set; }

    public long EventLID { get; set; }

    public long RaceClassLID { get; set; }

    public long OrderNumber { get; set; }

    public CountdownAudioType CountdownAudioType { get; set; }

    /// <summary>
    /// Seconds are stored as decimal so fractions such as 0.5 stay exact, while counts such as
    /// CountdownTicks are whole longs.
    /// </summary>
    public long CountdownTicks { get; set; }

    public decimal CountdownTickDelaySeconds { get; set; }

    public bool IsStartDelayRandom { get; set; }

    /// <summary>
    /// From and To bound a random start delay in seconds; they are stored next to the fixed
    /// StartDelaySeconds and the IsStartDelayRandom flag.
    /// </summary>
    public decimal StartDelayRandomFromSeconds { get; set; }

    public decimal StartDelayRandomToSeconds { get; set; }

    public decimal StartDelaySeconds { get; set; }

    public LapMode LapMode { get; set; }

    public decimal MinimumLapTimeSeconds { get; set; }

    public decimal MaximumLapTimeSeconds { get; set; }

    public HeadsUpFirstLapType HeadsUpFirstLapType { get; set; }

    /// <summary>
    /// A second minimum lap time in seconds, kept for the heads-up first lap and separate from
    /// MinimumLapTimeSeconds; HeadsUpFirstLapType is the enum stored with it.
    /// </summary>
    public decimal HeadsUpFirstLapAlternativeMinimumLapTimeSeconds { get; set; }

    public bool IsHeadsUpHoleShotTimeCalculated { get; set; }

    public bool IsClockPausedUnderCaution { get; set; }

    public bool IsPassingAllowedDuringYellowFlag { get; set; }

    public bool IsPassingAllowedDuringRedFlag { get; set; }

    /// <summary>
    /// Three independent flags decide whether staggered-start first laps, heads-up first laps and
    /// caution laps may be counted in statistics.
    /// </summary>
    public bool IsStaggeredStartFirstLapAllowedInStatistics { get; set; }

    public bool IsHeadsUpFirstLapAllowedInStatistics { get; set; }

    public bool IsCautionLapsAllowedInStatistics { get; set; }

    public bool IsBrokenDetectionEnabled { get; set; }

    public decimal BrokenAfterMultiplier { get; set; }

    public bool IsAutoCompleteEnabled { get; set; }

    public bool IsAutoIsDidNotStart { get; set; }

    public bool IsAutoIsDidNotFinish { get; set; }

    // Practice one-off settings

    public StartType PracticeStartType { get; set; }

    /// <summary>
    /// The practice block covers start type, forced start, multiple transponders, and length type
    /// with seconds or laps. It also covers drivers per race, a lap limit, extra laps after time
    /// expires, the final-lap rule and two pairs of sorting choices. Every later round block
    /// repeats this layout under its own prefix.
    /// </summary>
    public bool IsPracticeForcedStart { get; set; }

    public bool IsPracticeMultipleTranspondersAllowed { get; set; }

    /// <summary>
    /// Length is stored as a type plus both a seconds and a laps value, so both columns exist
    /// whichever type is chosen.
    /// </summary>
    public LengthType PracticeLengthType { get; set; }

    public long PracticeNumberOfDriversPerRace { get; set; }

    public long PracticeLengthSeconds { get; set; }

    public long PracticeLengthLaps { get; set; }

    /// <summary>
    /// IsPracticeLapLimit pairs with PracticeLapLimitCount, and IsPracticeAllowLapsAfterTimeExpires
    /// with its Count below; each count keeps its value even when its flag is false.
    /// </summary>
    public bool IsPracticeLapLimit { get; set; }

    public long PracticeLapLimitCount { get; set; }

    public bool IsPracticeAllowLapsAfterTimeExpires { get; set; }

    public long PracticeAllowLapsAfterTimeExpiresCount { get; set; }

    public bool IsPracticeFinalLapAfterLeaderFinishes { get; set; }

    /// <summary>
    /// Sorting comes in two layers, race-class sorting and plain sorting, each with a finish
    /// variant next to an IsPracticeUsingFinish flag.
    /// </summary>
    public RaceClassSortingType PracticeRaceClassSortingType { get; set; }

    public bool IsPracticeUsingFinishRaceClassSorting { get; set; }

    public RaceClassSortingType PracticeFinishRaceClassSortingType { get; set; }

    public SortingType PracticeSortingType { get; set; }

    public bool IsPracticeUsingFinishSorting { get; set; }

    public SortingType PracticeFinishSortingType { get; set; }

    // Seeding one-off settings

    public StartType SeedingStartType { get; set; }

    /// <summary>
    /// Same layout as the practice block, under the Seeding prefix.
    /// </summary>
    public bool IsSeedingForcedStart { get; set; }

    public bool IsSeedingMultipleTranspondersAllowed { get; set; }

    public LengthType SeedingLengthType { get; set; }

    public long SeedingNumberOfDriversPerRace { get; set; }

    public long SeedingLengthSeconds { get; set; }

    public long SeedingLengthLaps { get; set; }

    public bool IsSeedingLapLimit { get; set; }

    public long SeedingLapLimitCount { get; set; }

    public bool IsSeedingAllowLapsAfterTimeExpires { get; set; }

    public long SeedingAllowLapsAfterTimeExpiresCount { get; set; }

    public bool IsSeedingFinalLapAfterLeaderFinishes { get; set; }

    public RaceClassSortingType SeedingRaceClassSortingType { get; set; }

    public bool IsSeedingUsingFinishRaceClassSorting { get; set; }

    public RaceClassSortingType SeedingFinishRaceClassSortingType { get; set; }

    public SortingType SeedingSortingType { get; set; }

    public bool IsSeedingUsingFinishSorting { get; set; }

    public SortingType SeedingFinishSortingType { get; set; }

    // Qualifying one-off settings

    public StartType QualifyingStartType { get; set; }

    /// <summary>
    /// Same layout again, under the Qualifying prefix.
    /// </summary>
    public bool IsQualifyingForcedStart { get; set; }

    public bool IsQualifyingMultipleTranspondersAllowed { get; set; }

    public LengthType QualifyingLengthType { get; set; }

    public long QualifyingNumberOfDriversPerRace { get; set; }

    public long QualifyingLengthSeconds { get; set; }

    public long QualifyingLengthLaps { get; set; }

    public bool IsQualifyingLapLimit { get; set; }

    public long QualifyingLapLimitCount { get; set; }

    public bool IsQualifyingAllowLapsAfterTimeExpires { get; set; }

    public long QualifyingAllowLapsAfterTimeExpiresCount { get; set; }

    public bool IsQualifyingFinalLapAfterLeaderFinishes { get; set; }

    public RaceClassSortingType QualifyingRaceClassSortingType { get; set; }

    public bool IsQualifyingUsingFinishRaceClassSorting { get; set; }

    public RaceClassSortingType QualifyingFinishRaceClassSortingType { get; set; }

    public SortingType QualifyingSortingType { get; set; }

    public bool IsQualifyingUsingFinishSorting { get; set; }

    public SortingType QualifyingFinishSortingType { get; set; }

    // Super pole one-off settings

    public StartType SuperPoleStartType { get; set; }

    /// <summary>
    /// Same layout for super pole rounds; Event.IsUsingSuperPole is the event-level flag with the
    /// same name stem.
    /// </summary>
    public bool IsSuperPoleForcedStart { get; set; }

    public bool IsSuperPoleMultipleTranspondersAllowed { get; set; }

    public LengthType SuperPoleLengthType { get; set; }

    public long SuperPoleNumberOfDriversPerRace { get; set; }

    public long SuperPoleLengthSeconds { get; set; }

    public long SuperPoleLengthLaps { get; set; }

    public bool IsSuperPoleLapLimit { get; set; }

    public long SuperPoleLapLimitCount { get; set; }

    public bool IsSuperPoleAllowLapsAfterTimeExpires { get; set; }

    public long SuperPoleAllowLapsAfterTimeExpiresCount { get; set; }

    public bool IsSuperPoleFinalLapAfterLeaderFinishes { get; set; }

    public RaceClassSortingType SuperPoleRaceClassSortingType { get; set; }

    public bool IsSuperPoleUsingFinishRaceClassSorting { get; set; }

    public RaceClassSortingType SuperPoleFinishRaceClassSortingType { get; set; }

    public SortingType SuperPoleSortingType { get; set; }

    public bool IsSuperPoleUsingFinishSorting { get; set; }

    public SortingType SuperPoleFinishSortingType { get; set; }

    // Last Chance Qualifier one-off settings

    public StartType LastChanceQualifierStartType { get; set; }

    /// <summary>
    /// Same layout for the last chance qualifier; Event.IsUsingLastChanceQualifier is the matching
    /// event-level flag.
    /// </summary>
    public bool IsLastChanceQualifierForcedStart { get; set; }

    public bool IsLastChanceQualifierMultipleTranspondersAllowed { get; set; }

    public LengthType LastChanceQualifierLengthType { get; set; }

    public long LastChanceQualifierNumberOfDriversPerRace { get; set; }

    public long LastChanceQualifierLengthSeconds { get; set; }

    public long LastChanceQualifierLengthLaps { get; set; }

    public bool IsLastChanceQualifierLapLimit { get; set; }

    public long LastChanceQualifierLapLimitCount { get; set; }

    public bool IsLastChanceQualifierAllowLapsAfterTimeExpires { get; set; }

    public long LastChanceQualifierAllowLapsAfterTimeExpiresCount { get; set; }

    public bool IsLastChanceQualifierFinalLapAfterLeaderFinishes { get; set; }

    public RaceClassSortingType LastChanceQualifierRaceClassSortingType { get; set; }

    public bool IsLastChanceQualifierUsingFinishRaceClassSorting { get; set; }

    public RaceClassSortingType LastChanceQualifierFinishRaceClassSortingType { get; set; }

    public SortingType LastChanceQualifierSortingType { get; set; }

    public bool IsLastChanceQualifierUsingFinishSorting { get; set; }

    public SortingType LastChanceQualifierFinishSortingType { get; set; }

    // Main one-off settings

    public StartType MainStartType { get; set; }

    /// <summary>
    /// The main block drops the drivers-per-race, length-seconds and length-laps fields of the
    /// other blocks; those appear instead as the MainDefault values below and per main in
    /// EventRaceClassMainSetting.
    /// </summary>
    public bool IsMainForcedStart { get; set; }

    public bool IsMainMultipleTranspondersAllowed { get; set; }

    public LengthType MainLengthType { get; set; }

    public bool IsMainLapLimit { get; set; }

    public long MainLapLimitCount { get; set; }

    public bool IsMainAllowLapsAfterTimeExpires { get; set; }

    public long MainAllowLapsAfterTimeExpiresCount { get; set; }

    public bool IsMainFinalLapAfterLeaderFinishes { get; set; }

    public RaceClassSortingType MainRaceClassSortingType { get; set; }

    public bool IsMainUsingFinishRaceClassSorting { get; set; }

    public RaceClassSortingType MainFinishRaceClassSortingType { get; set; }

    public SortingType MainSortingType { get; set; }

    public bool IsMainUsingFinishSorting { get; set; }

    public SortingType MainFinishSortingType { get; set; }

    // Main settings

    public MainType MainType { get; set; }

    public MainLadderFinalSeedingOrder MainLadderFinalSeedingOrder { get; set; }

    /// <summary>
    /// Defaults for a main: the number of mains, drivers, length in seconds and laps, and bump-ups
    /// with their type. They match, field by field, the columns of EventRaceClassMainSetting.
    /// </summary>
    public long MainDefaultNumberOfMains { get; set; }

    public long MainDefaultNumberOfDrivers { get; set; }

    public long MainDefaultMainLengthSeconds { get; set; }

    public long MainDefaultMainLengthLaps { get; set; }

    public long MainDefaultNumberOfBumpUps { get; set; }

    public BumpUpsType MainDefaultBumpUpsType { get; set; }

    // Bracket settings

    public BracketType BracketType { get; set; }

    /// <summary>
    /// Bracket layout is a BracketType plus the number of initial races and the drivers in each;
    /// Event.BracketLastMainResultTieBreakerRule holds the related tie-break choice.
    /// </summary>
    public long BracketNumberOfInitialRaces { get; set; }

    public long BracketNumberOfDriversPerRace { get; set; }

    // Staggered start settings

    public bool IsStaggeredStartCalloutAnnounced { get; set; }

    /// <summary>
    /// Staggered-start callouts use two decimal delays in seconds, one before the start and one
    /// between successive drivers.
    /// </summary>
    public decimal StaggeredStartCalloutDelayBeforeStartSeconds { get; set; }

    public StaggeredStartCalloutAudioType StaggeredStartCalloutAudioType { get; set; }

    public decimal StaggeredStartCalloutDelayBetweenDriversSeconds { get; set; }

    public StaggeredFirstPassingAudioType StaggeredFirstPassingAudioType { get; set; }

    // Timing settings

    public SplitEnforcementType SplitEnforcementType { get; set; }

    /// <summary>
    /// Stored beside SplitEnforcementType; the per-sector minimum times live in
    /// EventRaceClassSplitSetting rows.
    /// </summary>
    public bool IsOnlyCountSectorsAfterHoleshot { get; set; }

    public bool IsJokerLaneCountedImmediately { get; set; }

    /// <summary>
    /// Joker lane rules: a per-lap cap on counts, a minimum lap time in seconds, an optional
    /// invalid-after count, and whether a joker lap can be the fastest lap.
    /// </summary>
    public long JokerLaneMaximumCountsPerLap { get; set; }

    public decimal JokerLaneMinimumLapTimeSeconds { get; set; }

    public bool IsInvalidAfterJokerLane { get; set; }

    public long InvalidAfterJokerLaneCount { get; set; }

    public bool AllowJokerLaneLapAsFastestLap { get; set; }

    /// <summary>
    /// The pit lane minimum is in decimal seconds, while the finish-line timeout is whole seconds
    /// stored as a long.
    /// </summary>
    public decimal PitLaneMinimumTimeSeconds { get; set; }

    public long PitLaneFinishLineTimeoutSeconds { get; set; }

    public bool IsSpeedTrapMaximumEnabled { get; set; }

    /// <summary>
    /// Speed limits are in kilometres per hour, as the KPH suffix shows, and each has its own
    /// enable flag.
    /// </summary>
    public decimal SpeedTrapMaximumSpeedKPH { get; set; }

    public bool IsGPSSpeedDisqualifyEnabled { get; set; }

    public decimal GPSSpeedDisqualifyKPH { get; set; }

    public virtual Event Event { get; set; } = null!;

    /// <summary>
    /// Child rows that point back here through EventRaceClassSettingLID.
    /// </summary>
    public virtual ICollection<EventRaceClassMainSetting> EventRaceClassMainSettings { get; set; } = null!;

    public virtual ICollection<EventRaceClassSplitSetting> EventRaceClassSplitSettings { get; set; } = null!;

    public virtual RaceClass RaceClass { get; set; } = null!;
}
