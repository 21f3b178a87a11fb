/*
 * Holds one row of a live race view. A LiveRaceEntry carries the entry's identity, position,
 * colours, driver details, status flags, drag timings, lap and sector timings, transponder
 * telemetry and class placement, and can hold a list of LiveRaceEntryLap records. Both classes are
 * plain property bags with no behaviour or validation, so whoever fills them must keep related
 * fields consistent. LiveRaceEntryResponse carries a list of these entries.
 */
using System;
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods;

/// <summary>
/// Every reference-type property is nullable and starts null, and every long, bool and decimal
/// starts at zero or false. A freshly built entry therefore reads as position 0, zero laps and no
/// status flags set, and consumers must treat null strings as absent values rather than as empty
/// text.
/// </summary>
public class LiveRaceEntry
{
    /// <summary>
    /// ManualPassingRequest takes a long with the same name, RaceEntryLID.
    /// </summary>
    public long RaceEntryLID { get; set; }
    public long Position { get; set; }
    public bool IsTopQualifyingRunIconVisible { get; set; }
    /// <summary>
    /// The frequency colours and the entry's own PrimaryColor and SecondaryColor are free strings,
    /// and no format is enforced here.
    /// </summary>
    public string? FrequencyName { get; set; }
    public string? FrequencyPrimaryColor { get; set; }
    public string? FrequencySecondaryColor { get; set; }
    /// <summary>
    /// ManualNumber is a long and Number is a string, and neither is derived from the other in this
    /// class, so the two can differ.
    /// </summary>
    public long ManualNumber { get; set; }
    public string? Number { get; set; }
    public string? PrimaryColor { get; set; }
    public string? SecondaryColor { get; set; }
    public bool IsDriverTransponderCheckedIn { get; set; }
    /// <summary>
    /// The status flags are independent bools, and nothing here stops several from being true at
    /// once, for example IsBroken and IsDidNotFinish together. Display code must choose its own
    /// precedence.
    /// </summary>
    public bool IsDriverStaggeredStartBegin { get; set; }
    public bool IsRacingStarted { get; set; }
    public bool IsBroken { get; set; }
    public bool IsDisqualified { get; set; }
    public bool IsDidNotStart { get; set; }
    public bool IsFalseStart { get; set; }
    public bool IsDidNotFinish { get; set; }
    public bool IsComplete { get; set; }
    public long DriverLID { get; set; }
    public string? DriverName { get; set; }
    public string? Hometown { get; set; }
    public string? CityName { get; set; }
    public string? StateName { get; set; }
    public string? CountryName { get; set; }
    public string? CountryAbbreviationThreeLetter { get; set; }
    /// <summary>
    /// The drag timings are nullable decimals, so a timing not yet taken stays null instead of
    /// reading as a real time of zero.
    /// </summary>
    public decimal? LastDragRaceFinalElapsedTime { get; set; }
    public string? GlobalManufacturerName { get; set; }
    public string? GlobalChassisManufacturerName { get; set; }
    public decimal? DialInTime { get; set; }
    public decimal? ReactionTime { get; set; }
    public decimal? SixtyFootTime { get; set; }
    public decimal? MidElapsedTime { get; set; }
    public decimal? FinalElapsedTime { get; set; }
    public decimal? HoleShotTime { get; set; }
    /// <summary>
    /// Laps is a count that defaults to 0, while LapTime is a string for display.
    /// </summary>
    public long Laps { get; set; }
    public string? LapTime { get; set; }
    public decimal? SpeedTrapKPH { get; set; }
    public decimal? RaceLineKPH { get; set; }
    /// <summary>
    /// Twenty numbered S pairs and then twenty SG pairs follow one shape: a string last value and
    /// an IsActive flag. LiveSettingResponse has twenty SectorName and twenty SegmentName
    /// properties, the same counts.
    /// </summary>
    public string? S1LastLap { get; set; }
    public bool S1IsActive { get; set; }
    public string? S2LastLap { get; set; }
    public bool S2IsActive { get; set; }
    public string? S3LastLap { get; set; }
    public bool S3IsActive { get; set; }
    public string? S4LastLap { get; set; }
    public bool S4IsActive { get; set; }
    public string? S5LastLap { get; set; }
    public bool S5IsActive { get; set; }
    public string? S6LastLap { get; set; }
    public bool S6IsActive { get; set; }
    public string? S7LastLap { get; set; }
    public bool S7IsActive { get; set; }
    public string? S8LastLap { get; set; }
    public bool S8IsActive { get; set; }
    public string? S9LastLap { get; set; }
    public bool S9IsActive { get; set; }
    public string? S10LastLap { get; set; }
    public bool S10IsActive { get; set; }
    public string? S11LastLap { get; set; }
    public bool S11IsActive { get; set; }
    public string? S12LastLap { get; set; }
    public bool S12IsActive { get; set; }
    public string? S13LastLap { get; set; }
    public bool S13IsActive { get; set; }
    public string? S14LastLap { get; set; }
    public bool S14IsActive { get; set; }
    public string? S15LastLap { get; set; }
    public bool S15IsActive { get; set; }
    public string? S16LastLap { get; set; }
    public bool S16IsActive { get; set; }
    public string? S17LastLap { get; set; }
    public bool S17IsActive { get; set; }
    public string? S18LastLap { get; set; }
    public bool S18IsActive { get; set; }
    public string? S19LastLap { get; set; }
    public bool S19IsActive { get; set; }
    public string? S20LastLap { get; set; }
    public bool S20IsActive { get; set; }
    public string? SG1LastLap { get; set; }
    public bool SG1IsActive { get; set; }
    public string? SG2LastLap { get; set; }
    public bool SG2IsActive { get; set; }
    public string? SG3LastLap { get; set; }
    public bool SG3IsActive { get; set; }
    public string? SG4LastLap { get; set; }
    public bool SG4IsActive { get; set; }
    public string? SG5LastLap { get; set; }
    public bool SG5IsActive { get; set; }
    public string? SG6LastLap { get; set; }
    public bool SG6IsActive { get; set; }
    public string? SG7LastLap { get; set; }
    public bool SG7IsActive { get; set; }
    public string? SG8LastLap { get; set; }
    public bool SG8IsActive { get; set; }
    public string? SG9LastLap { get; set; }
    public bool SG9IsActive { get; set; }
    public string? SG10LastLap { get; set; }
    public bool SG10IsActive { get; set; }
    public string? SG11LastLap { get; set; }
    public bool SG11IsActive { get; set; }
    public string? SG12LastLap { get; set; }
    public bool SG12IsActive { get; set; }
    public string? SG13LastLap { get; set; }
    public bool SG13IsActive { get; set; }
    public string? SG14LastLap { get; set; }
    public bool SG14IsActive { get; set; }
    public string? SG15LastLap { get; set; }
    public bool SG15IsActive { get; set; }
    public string? SG16LastLap { get; set; }
    public bool SG16IsActive { get; set; }
    public string? SG17LastLap { get; set; }
    public bool SG17IsActive { get; set; }
    public string? SG18LastLap { get; set; }
    public bool SG18IsActive { get; set; }
    public string? SG19LastLap { get; set; }
    public bool SG19IsActive { get; set; }
    public string? SG20LastLap { get; set; }
    public bool SG20IsActive { get; set; }
    /// <summary>
    /// The joker lane follows the same time-and-flag shape, and the pit lane adds a separate last
    /// value.
    /// </summary>
    public string? JokerLaneTime { get; set; }
    public bool JokerLaneIsActive { get; set; }
    public string? PitLaneTime { get; set; }
    public string? PitLaneLast { get; set; }
    public bool PitLaneIsActive { get; set; }
    public string? Pace { get; set; }
    /// <summary>
    /// The Sort-prefixed values are nullable decimals that sit beside display strings such as Time
    /// and Pace, which cannot be ordered numerically.
    /// </summary>
    public decimal? SortTimeBehindLeader { get; set; }
    public decimal? SortTimeBehindPositionAbove { get; set; }
    public string? Time { get; set; }
    /// <summary>
    /// This is a non-nullable TimeSpan, so it reads as TimeSpan.Zero until set.
    /// </summary>
    public TimeSpan StaggeredRaceTimeElapsed { get; set; }
    public decimal? SortAverageLap { get; set; }
    public string? FastestLap { get; set; }
    public bool IsFastestLapInRace { get; set; }
    public bool IsFastestHoleShotInRace { get; set; }
    public string? Top2Consecutive { get; set; }
    public string? Top3Consecutive { get; set; }
    public string? LiveEstimatedQualifyingPosition { get; set; }
    public string? StartEstimatedQualifyingPosition { get; set; }
    /// <summary>
    /// The telemetry readings are nullable, so a missing reading stays null rather than showing as
    /// 0.
    /// </summary>
    public long? SignalStrength { get; set; }
    public long? NumberOfHits { get; set; }
    public decimal? Voltage { get; set; }
    public long? TemperatureCelcius { get; set; }
    public string? Top5Average { get; set; }
    public string? Top10Average { get; set; }
    public string? Top15Average { get; set; }
    /// <summary>
    /// Both numbers are non-nullable longs and default to 0.
    /// </summary>
    public long CurrentSectorNumber { get; set; }
    public long CurrentSplitNumber { get; set; }
    public string? PersonalBest { get; set; }
    public long RaceClassLID { get; set; }
    public string? RaceClassColor { get; set; }
    public string? RaceClassName { get; set; }
    public long EventRaceClassSettingsOrderNumber { get; set; }
    /// <summary>
    /// This list defaults to null rather than to an empty list, so readers must check for null
    /// before iterating.
    /// </summary>
    public List<LiveRaceEntryLap>? LiveRaceEntryLaps { get; set; }
}
/// <summary>
/// A LiveRaceEntryLap holds one lap time plus bad-lap and fastest-lap flags. The time is a decimal,
/// which keeps a value like 12.345 exact instead of rounding it as binary floating point would.
/// </summary>
public class LiveRaceEntryLap
{
    public decimal LapTimeSeconds { get; set; }
    public bool IsBadLap { get; set; }
    public bool IsFastestLap { get; set; }
}
