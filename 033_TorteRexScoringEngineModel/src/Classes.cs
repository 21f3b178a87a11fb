/*
 * Defines the stored entities of a race scoring model: per-entry race results with their timing
 * records, per-race and per-class sector settings, report options, rounds, and series standings
 * broken down by event and round. Each class maps to the table named in its Table attribute and is
 * keyed by a long LID marked with Key. A child row points to its parent twice: a long …LID column
 * holding the parent's LID, and a virtual navigation property of the parent's type. Parents that
 * own children expose virtual ICollection properties that their constructors fill with empty
 * HashSets. The classes hold no behaviour beyond these constructors and the DataAnnotations
 * metadata.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;


namespace TorteRex.ScoringEngine.Model;

/// <summary>
/// Minimum sector thresholds for one sector under a RaceClassDefaultSetting. RaceSplitSetting
/// carries the same three value columns but hangs from a Race instead.
/// </summary>
[Table("RaceClassDefaultSplitSetting")]
public class RaceClassDefaultSplitSetting
{
    [Key]
    public long LID { get; set; }
    /// <summary>
    /// Holds the LID of the owning RaceClassDefaultSetting and matches the navigation property at
    /// the end of the class.
    /// </summary>
    public long RaceClassDefaultSettingLID { get; set; }
    public long SectorNumber { get; set; }
    /// <summary>
    /// Both thresholds are decimal seconds, so a value such as 0.1 is stored exactly rather than as
    /// a binary approximation. The first lap has its own value, separate from later laps.
    /// </summary>
    public decimal FirstLapMinimumLapToSectorTimeSeconds { get; set; }
    public decimal MinimumLapToSectorTimeSeconds { get; set; }

    public virtual RaceClassDefaultSetting RaceClassDefaultSetting { get; set; }
}

/// <summary>
/// One entry in a Race, tied to an EventRegistration. It carries live running counters, final
/// results and drag-race times, and it owns eight collections of timing and adjustment records.
/// </summary>
[Table("RaceEntry")]
public class RaceEntry {

	/// <summary>
	/// A new entry starts with all eight collections empty instead of null, so records can be added
	/// at once. The sets use reference equality because none of the child classes override Equals,
	/// so adding the same object twice keeps one copy, while two separate objects with equal LIDs
	/// both stay.
	/// </summary>
	public RaceEntry()
	{
		RaceAdjustments = new HashSet<RaceAdjustment>();
		RaceJokerLanes = new HashSet<RaceJokerLane>();
		RaceLaps = new HashSet<RaceLap>();
		RacePitStops = new HashSet<RacePitStop>();
		RaceSectors = new HashSet<RaceSector>();
		RaceSegments = new HashSet<RaceSegment>();
		RaceSpeedTraps = new HashSet<RaceSpeedTrap>();
		RaceTransponders = new HashSet<RaceTransponder>();
	}

    [Key]
    public long LID { get; set; }
    public long RaceLID { get; set; }
    public long EventRegistrationLID { get; set; }
    public long OrderNumber { get; set; }
    public long CarNumber { get; set; }

    /// <summary>
    /// Rental details come as two independent nullable triples, one plain and one GPS, so either
    /// set, both or neither may be filled.
    /// </summary>
    public TransponderRentalColor? TransponderRentalColor { get; set; }
    public long? TransponderRentalNumber { get; set; }
    public long? TransponderRentalTransponderNumber { get; set; }
    public TransponderRentalColor? GPSTransponderRentalColor { get; set; }
    public long? GPSTransponderRentalNumber { get; set; }
    public long? GPSTransponderRentalTransponderNumber { get; set; }
    public bool IsVideoFrequencyChanged { get; set; }
    public long? VideoFrequency { get; set; }
    public long? SeedPosition { get; set; }
    /// <summary>
    /// StringLength(50) gives validators and schema generation a 50-character limit; the property
    /// itself still accepts longer strings until something validates it.
    /// </summary>
    [StringLength(50)]
    public string SeedResult { get; set; }
    public long? SeedFromRaceLID { get; set; }
    /// <summary>
    /// The status flags are separate booleans, so nothing in this class stops several of them, such
    /// as IsDidNotStart and IsDidNotFinish, from being true at once.
    /// </summary>
    public bool IsDisqualified { get; set; }
    [StringLength(50)]
    public string DisqualifiedReason { get; set; }
    public bool IsDidNotStart { get; set; }
    public bool IsFalseStart { get; set; }
    public bool IsDidNotFinish { get; set; }
    public bool IsStaggeredStartForced { get; set; }
    /// <summary>
    /// These start values are nullable, so null and a timestamp of 0 stay distinguishable.
    /// </summary>
    public PassingRecordType? StaggeredStartLapType { get; set; }
    public long? StaggeredStartMicrosecondsUTC { get; set; }
    public long? DragRaceStartMicrosecondsUTC { get; set; }

    /// <summary>
    /// Final positions and drag-race times are nullable and start as null, unlike the running
    /// counters below, which start at 0.
    /// </summary>
    public long? FinalPositionOverall { get; set; }
    public long? FinalPositionInClass { get; set; }
    public decimal? DialInTime { get; set; }
    public decimal? ReactionTime { get; set; }
    public decimal? SixtyFootTime { get; set; }
    public decimal? MidElapsedTime { get; set; }
    public decimal? FinalElapsedTime { get; set; }
    public decimal? HoleShotTime { get; set; }

    /// <summary>
    /// These counters are non-nullable and start at 0 on a new entry, so 0 here cannot be told
    /// apart from "not yet set".
    /// </summary>
    public long CompletedLaps { get; set; }
    public long CurrentSectorNumber { get; set; }
    public decimal SectorTimeSinceLastLap { get; set; }
    public long CurrentSplitNumber { get; set; }
    public decimal SplitTimeSinceLastLap { get; set; }
    public decimal CompletedTime { get; set; }
    /// <summary>
    /// The lap statistics are nullable, so an entry with no laps can keep null instead of a
    /// misleading 0.
    /// </summary>
    public decimal? FastestLap { get; set; }
    public decimal? SecondFastestLap { get; set; }
    public decimal? ThirdFastestLap { get; set; }
    public decimal? AverageLap { get; set; }
    public decimal? Top5Average { get; set; }
    public decimal? Top10Average { get; set; }
    public decimal? Top15Average { get; set; }
    public decimal? Top2Consecutive { get; set; }
    public decimal? Top3Consecutive { get; set; }
    public decimal? StandardDeviation { get; set; }
    public decimal? ConsistencyPercent { get; set; }
    public long JokerLanePassedCount { get; set; }
    public decimal? FastestSpeedTrapKPH { get; set; }
    public decimal? FastestRaceLineKPH { get; set; }
    public decimal? LastVoltage { get; set; }
    public long? LastTemperatureCelcius { get; set; }
    public decimal? Points { get; set; }

    /// <summary>
    /// The gap to the next entry is stored in two non-nullable forms, whole laps and decimal time.
    /// </summary>
    public long LapsAheadOfNext { get; set; }
    public decimal TimeAheadofNext { get; set; }

    /// <summary>
    /// The navigation properties are virtual and publicly settable, so a caller can replace a
    /// collection after construction.
    /// </summary>
    public virtual ICollection<RaceAdjustment> RaceAdjustments { get; set; }
    public virtual ICollection<RaceJokerLane> RaceJokerLanes { get; set; }
    public virtual ICollection<RaceLap> RaceLaps { get; set; }
    public virtual ICollection<RacePitStop> RacePitStops { get; set; }
    public virtual ICollection<RaceSector> RaceSectors { get; set; }
    public virtual ICollection<RaceSegment> RaceSegments { get; set; }
    public virtual ICollection<RaceSpeedTrap> RaceSpeedTraps { get; set; }
    public virtual ICollection<RaceTransponder> RaceTransponders { get; set; }
    public virtual Race Race { get; set; }
    public virtual EventRegistration EventRegistration { get; set; }
}
 

/// <summary>
/// One joker-lane record under a RaceEntry, stamped with a long MicrosecondsUTC value and tied to a
/// lap number.
/// </summary>
[Table("RaceJokerLane")]
public class RaceJokerLane
{
    [Key]
    public long LID { get; set; }
    public long RaceEntryLID { get; set; }
    /// <summary>
    /// Every timing record class here (joker lane, lap, pit stop, sector, segment, speed trap)
    /// carries the same IsEdited and IsValid flag pair.
    /// </summary>
    public bool IsEdited { get; set; }
    public bool IsValid { get; set; }
    public long MicrosecondsUTC { get; set; }
    public long JokerLaneNumber { get; set; }

    public long LapNumber { get; set; }

    public virtual RaceEntry RaceEntry { get; set; }


}


/// <summary>
/// One lap record under a RaceEntry. Besides the lap's own time it holds the running elapsed total,
/// pace figures and an optional position.
/// </summary>
[Table("RaceLap")]
public class RaceLap
{
    [Key]
    public long LID { get; set; }
    public long RaceEntryLID { get; set; }
    /// <summary>
    /// LapType comes from the timing engine's PassingRecordType enum, the same enum RaceEntry uses
    /// for StaggeredStartLapType.
    /// </summary>
    public PassingRecordType LapType { get; set; }
    public bool IsForced { get; set; }
    public bool IsValid { get; set; }
    public bool IsBreakout { get; set; }
    public bool IsEdited { get; set; }
    public bool IsJokerLaneLap { get; set; }
    public bool IsPitLaneLap { get; set; }
    public bool IsCautionLap { get; set; }
    public long MicrosecondsUTC { get; set; }
    /// <summary>
    /// Signal strength is nullable, so a lap without a reading keeps null rather than 0.
    /// </summary>
    public long? SignalStrength { get; set; }

    public long LapNumber { get; set; }
    public decimal LapTimeSeconds { get; set; }

    /// <summary>
    /// ElapsedTimeSeconds is stored beside LapTimeSeconds and is not derived from it inside this
    /// class.
    /// </summary>
    public decimal ElapsedTimeSeconds { get; set; }
    public long PaceLaps { get; set; }
    public decimal PaceTotalTimeSeconds { get; set; }
    /// <summary>
    /// RaceLineKPH and Position are nullable and may stay unset on any lap.
    /// </summary>
    public decimal? RaceLineKPH { get; set; }
    public long? Position { get; set; }

    public virtual RaceEntry RaceEntry { get; set; }


}
/// <summary>
/// One pit stop under a RaceEntry, numbered per entry, with its duration in decimal seconds and the
/// laps at which it starts and finishes.
/// </summary>
[Table("RacePitStop")]
public class RacePitStop
{
    [Key]
    public long LID { get; set; }
    public long RaceEntryLID { get; set; }
    public bool IsEdited { get; set; }
    public bool IsValid { get; set; }
    public long MicrosecondsUTC { get; set; }

    public long PitStopNumber { get; set; }
    public decimal PitStopTimeSeconds { get; set; }
    public long LapNumberStart { get; set; }
    public long LapNumberFinish { get; set; }

    public virtual RaceEntry RaceEntry { get; set; }


}

/// <summary>
/// One sector time under a RaceEntry. It has the same shape as RaceSegment and RaceSpeedTrap: a
/// number, a decimal measurement and a start and finish lap.
/// </summary>
[Table("RaceSector")]
public class RaceSector
{
    [Key]
    public long LID { get; set; }
    public long RaceEntryLID { get; set; }
    public bool IsEdited { get; set; }
    public bool IsValid { get; set; }
    public long MicrosecondsUTC { get; set; }

    public long SectorNumber { get; set; }
    public decimal SectorTimeSeconds { get; set; }
    public long LapNumberStart { get; set; }
    public long LapNumberFinish { get; set; }

    public virtual RaceEntry RaceEntry { get; set; }
   

}
/// <summary>
/// One segment time under a RaceEntry, laid out like RaceSector with a segment number and time.
/// </summary>
[Table("RaceSegment")]
public class RaceSegment
{
    [Key]
    public long LID { get; set; }
    public long RaceEntryLID { get; set; }
    public bool IsEdited { get; set; }
    public bool IsValid { get; set; }
    public long MicrosecondsUTC { get; set; }

    public long SegmentNumber { get; set; }
    public decimal SegmentTimeSeconds { get; set; }
    public long LapNumberStart { get; set; }
    public long LapNumberFinish { get; set; }

    public virtual RaceEntry RaceEntry { get; set; }

}

/// <summary>
/// A standalone settings row with no parent key and no navigation property, holding which RaceTool
/// applies when a race is selected and when it is started.
/// </summary>
[Table("RaceSetting")]
public class RaceSetting
{
    [Key]
    public long LID { get; set; }

    /// <summary>
    /// RaceTool is written with its full namespace.
    /// </summary>
    public TorteRex.ScoringEngine.Model.Enums.RaceTool ToolWhenRaceSelected { get; set; }

    public TorteRex.ScoringEngine.Model.Enums.RaceTool ToolWhenRaceStarted { get; set; }
}
/// <summary>
/// One speed-trap reading under a RaceEntry, in decimal KPH, with the lap range it spans.
/// </summary>
[Table("RaceSpeedTrap")]
public class RaceSpeedTrap
{
    [Key]
    public long LID { get; set; }
    public long RaceEntryLID { get; set; }
    public bool IsEdited { get; set; }
    public bool IsValid { get; set; }
    public long MicrosecondsUTC { get; set; }

    public long SpeedTrapNumber { get; set; }
    public decimal SpeedTrapKPH { get; set; }
    public long LapNumberStart { get; set; }
    public long LapNumberFinish { get; set; }

    public virtual RaceEntry RaceEntry { get; set; }

}
/// <summary>
/// Per-race sector thresholds keyed by RaceLID, parallel to RaceClassDefaultSplitSetting.
/// </summary>
[Table("RaceSplitSetting")]
public class RaceSplitSetting
{
    [Key]
    public long LID { get; set; }
    public long RaceLID { get; set; }

    public long SectorNumber { get; set; }
    public decimal FirstLapMinimumLapToSectorTimeSeconds { get; set; }
    public decimal MinimumLapToSectorTimeSeconds { get; set; }

    public virtual Race Race { get; set; }
}

/// <summary>
/// One timeline event for a Race. FlagType, LightType and LaneNumber are all nullable, so one row
/// can carry any mix of them along with its required timestamp.
/// </summary>
[Table("RaceTimelineRecord")]
public class RaceTimelineRecord
{
    [Key]
    public long LID { get; set; }
    public long RaceLID { get; set; }
    public FlagType? FlagType { get; set; }
    public LightType? LightType { get; set; }
    public long? LaneNumber { get; set; }
    public long MicrosecondsUTC { get; set; }

    public virtual Race Race { get; set; }


}
/// <summary>
/// One transponder assigned to a RaceEntry, typed by TransponderType, with a non-nullable CarID
/// alongside the number.
/// </summary>
[Table("RaceTransponder")]
public class RaceTransponder
{
    [Key]
    public long LID { get; set; }
    public long RaceEntryLID { get; set; }
    public TransponderType Type { get; set; }
    public long TransponderNumber { get; set; }

    public long CarID { get; set; }

    public virtual RaceEntry RaceEntry { get; set; }


}

/// <summary>
/// A standalone report settings row with no parent key, grouping options for lineup, staging, race
/// result and drag result output.
/// </summary>
[Table("ReportSetting")]
public class ReportSetting
{
    [Key]
    public long LID { get; set; }
    public bool IsPermanentNumberGraphicsShown { get; set; }
    public bool IsDriverCountryFlagsAndAbbreviations { get; set; }
    /// <summary>
    /// The report enums are fully qualified because their namespace has no using directive in this
    /// file.
    /// </summary>
    public TorteRex.Reporting.Objects.Enums.LineupReportType LineupReportType { get; set; }
    public bool IsGridRowVisibleOnLineups { get; set; }
    public bool IsRaceClassVisibleOnLineups { get; set; }
    public TransponderType TransponderTypeShownOnLineupsCondensed { get; set; }
    public bool IsEventRegistrationSummaryOnLineups { get; set; }
    public bool IsDetailedTimeTableTimesOnLineups { get; set; }
    public TorteRex.Reporting.Objects.Enums.StagingReportType StagingReportType { get; set; }
    public bool IsRaceClassVisibleOnStaging { get; set; }
    public bool IsDriverNameVisibleOnStaging { get; set; }
    public bool IsDetailedTimeTableTimesOnStaging { get; set; }
    public bool IsRaceResultSplitPerClass { get; set; }
    /// <summary>
    /// The four result columns each take a StatisticType independently, so the same statistic can
    /// be chosen twice.
    /// </summary>
    public StatisticType RaceResultColumn1StatisticType { get; set; }
    public StatisticType RaceResultColumn2StatisticType { get; set; }
    public StatisticType RaceResultColumn3StatisticType { get; set; }
    public StatisticType RaceResultColumn4StatisticType { get; set; }
    public bool IsTQIndicatorVisible { get; set; }
    public bool IsHSIndicatorVisible { get; set; }
    public bool IsTQListInRaceResults { get; set; }
    /// <summary>
    /// The count is stored whether or not IsTQListInRaceResults is set; this class does not tie one
    /// to the other.
    /// </summary>
    public long TQListInRaceResultsCount { get; set; }
    public bool IsLapsInRaceResults { get; set; }
    public bool IsPaceAfterEachLapInRaceResults { get; set; }
    public bool IsSectorsInRaceResults { get; set; }
    public TorteRex.Reporting.Objects.Enums.DragRaceResultFirstRowDisplayType DragRaceResultFirstRowDisplayType { get; set; }
}

/// <summary>
/// A round within an Event, holding its races and the series round results that point back to it.
/// </summary>
[Table("Round")]
public class Round {

	/// <summary>
	/// Both collections start empty, so a new round can take races and series results without a
	/// null check.
	/// </summary>
	public Round()
	{
		Races = new HashSet<Race>();
		SeriesEventRoundResults = new HashSet<SeriesEventRoundResult>();
	}

    [Key]
    public long LID { get; set; }
    /// <summary>
    /// LID is the local key. ID, AlvedorID and GUID are nullable or separate identifiers, so a row
    /// can exist locally before receiving them.
    /// </summary>
    public long? ID { get; set; }
    public long? AlvedorID { get; set; }
    public Guid GUID { get; set; }
    public bool IsActive { get; set; }
    public long EventLID { get; set; }
    /// <summary>
    /// Type is paired with two orderings: OrderNumber as a plain integer and TypeOrderNumber
    /// alongside the RoundType.
    /// </summary>
    public RoundType Type { get; set; }
    public long OrderNumber { get; set; }
    public long TypeOrderNumber { get; set; }
    public bool IsComplete { get; set; }


    public virtual ICollection<Race> Races { get; set; }
    public virtual ICollection<SeriesEventRoundResult> SeriesEventRoundResults { get; set; }
    public virtual Event Event { get; set; }
}
/// <summary>
/// A points series, holding its events and per-driver results together with the rules for points,
/// drops, replacements and report layout.
/// </summary>
[Table("Series")]
public class Series {

	public Series()
	{
		SeriesEvents = new HashSet<SeriesEvent>();
		SeriesResults = new HashSet<SeriesResult>();
	}

    [Key]
    public long LID { get; set; }
    public long? ID { get; set; }
    public long? AlvedorID { get; set; }
    public Guid GUID { get; set; }
    /// <summary>
    /// Required rejects null and, by default, empty strings, and StringLength(50) caps the name at
    /// 50 characters.
    /// </summary>
    [Required]
    [StringLength(50)]
    public string Name { get; set; }
    public string? SeasonAbbreviation { get; set; }
    public long? SeasonYear { get; set; }
    public SeriesType Type { get; set; }
    /// <summary>
    /// StartDate and EndDate are non-nullable, so every series holds both dates; this class does
    /// not check that StartDate precedes EndDate.
    /// </summary>
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }

    /// <summary>
    /// The widest start and end dates a series can hold, the default range of a series search.
    /// </summary>
    public static readonly DateTime MinDate = DateTime.MinValue;
    public static readonly DateTime MaxDate = DateTime.MaxValue;

    public SeriesTieBreakerRule TieBreakerRule { get; set; }

    public DateTime? LastRefreshDateTime { get; set; }
    public string? LastSyncTimeZoneID { get; set; }
    public DateTime? LastSyncDateTimeUTC { get; set; }

    [StringLength(500)]
    public string? Description { get; set; }



    /// <summary>
    /// Attendance points come with the number of events after which they apply, both stored as
    /// plain values.
    /// </summary>
    public decimal AttendancePoints { get; set; }
    public long AttendancePointsAfterNumberOfEvents { get; set; }
    /// <summary>
    /// NumberOfDrops works together with NumberOfDropsType on the next property.
    /// </summary>
    public long NumberOfDrops { get; set; }

    public NumberOfDropsType NumberOfDropsType { get; set; }
    
    public long NumberOfEventsRegisteredInRaceClass { get; set; }
    public long NumberOfEventsFinishedInRaceClass { get; set; }
    public decimal ParticipationPoints { get; set; }
    
    /// <summary>
    /// Qualifying points are set by a point source and a position source, with a fixed value for
    /// entries that have no position, plus extra TQ points and main-race lap bonuses.
    /// </summary>
    public PointSourceType QualifyingPointSourceType { get; set; }
    public PositionSourceType QualifyingPositionSourceType { get; set; }
    public decimal QualifyingNoPositionPoints { get; set; }
    public decimal AdditionalPointsTQ { get; set; }
    public decimal MainRacePointsLapInFirst { get; set; }
    public decimal MainRacePointsLapInSecond { get; set; }
    public decimal MainRacePointsLapInThird { get; set; }
    public decimal MainRacePointsEachLap { get; set; }
    
    /// <summary>
    /// Final-result points use the same source and no-position pattern as qualifying.
    /// </summary>
    public PointSourceType FinalResultsPointSourceType { get; set; }
    public PositionSourceType FinalResultsPositionSourceType { get; set; }
    public decimal FinalResultsNoPositionPoints { get; set; }
    /// <summary>
    /// Each replacement comes as a bool switch with its decimal value, for not-in-main,
    /// disqualification, did-not-start and did-not-finish; the value is stored even while its
    /// switch is off.
    /// </summary>
    public bool IsNotInMainForFinalResultsReplacementEnabled { get; set; }
    public decimal NotInMainForFinalResultsReplacement { get; set; }

    public bool IsDisqualificationForFinalResultsReplacementEnabled { get; set; }
    public decimal DisqualificationForFinalResultsReplacement { get; set; }

    public bool IsDidNotStartForFinalResultsReplacementEnabled { get; set; }
    public decimal DidNotStartForFinalResultsReplacement { get; set; }

    public bool IsDidNotFinishForFinalResultsReplacementEnabled { get; set; }
    public decimal DidNotFinishForFinalResultsReplacement { get; set; }

    public bool IsPermanentNumberVisible { get; set; }
    public bool IsManufacturerShownInReport { get; set; }
    public bool IsTieBreakerShownInReport { get; set; }
    public bool IsTotalPointsWithoutDropsShownInReport { get; set; }
    public bool IsTotalPointsAdjustmentShownInReport { get; set; }
    public bool IsEventsRegisteredCountShownInReport { get; set; }
    public bool IsEventsFinishedCountShownInReport { get; set; }
    public bool IsTopQualifierIndicatorShownInReport { get; set; }
    public bool IsTopQualifierCountShownInReport { get; set; }
    public bool IsTopFinishCountsShownInReport { get; set; }
    public bool IsQualifyingRoundsPointsBreakdownShownInReport { get; set; }
    public bool IsFinalPositionPerEventShownInReport { get; set; }
    public bool IsEventDetailsShownInReport { get; set; }
    public bool IsEventDetailsNameShownInReport { get; set; }

    /// <summary>
    /// TopPositionsInReport is stored independently of IsOnlyTopPositionsInReport, so a count of 0
    /// can exist while the switch is on.
    /// </summary>
    public bool IsOnlyTopPositionsInReport { get; set; }
    public long TopPositionsInReport { get; set; }
    public bool IsOnlyPositionsWithPointsInReport { get; set; }

    public virtual ICollection<SeriesEvent> SeriesEvents { get; set; }
    public virtual ICollection<SeriesResult> SeriesResults { get; set; }
}
/// <summary>
/// Links a Series to an Event with the season round number and per-event scoring options.
/// </summary>
[Table("SeriesEvent")]
public class SeriesEvent
{
    [Key]
    public long LID { get; set; }
    public long SeriesLID { get; set; }

    public long EventLID { get; set; }
    public long SeasonRoundNumber { get; set; }
    public bool IsDropAllowed { get; set; }
    public SeriesEventPointSourceType PointSourceType { get; set; }

    public SeriesEventPositionsCountedType PositionsCountedType { get; set; }
    /// <summary>
    /// The multiplier is a whole-number long, so fractional multipliers such as 1.5 cannot be
    /// stored.
    /// </summary>
    public long PointMultiplier { get; set; }

    public virtual Series Series { get; set; }
    public virtual Event Event { get; set; }

}

/// <summary>
/// One driver's result at one event within a SeriesResult, owning its per-round point rows.
/// </summary>
[Table("SeriesEventResult")]
public class SeriesEventResult {

	/// <summary>
	/// The round result set starts empty, so rows can be added right after construction.
	/// </summary>
	public SeriesEventResult()
	{
		SeriesEventRoundResults = new HashSet<SeriesEventRoundResult>();
	}

    [Key]
    public long LID { get; set; }

    public long SeriesResultLID { get; set; }
    public long EventLID { get; set; }
    public bool IsInvalid { get; set; }
    public bool IsDropped { get; set; }
    /// <summary>
    /// Before, adjustment and after are three stored columns; this class does not compute
    /// PointsAfterAdjustment from the other two.
    /// </summary>
    public decimal PointsBeforeAdjustment { get; set; }
    public decimal PointsAdjustment { get; set; }
    public decimal PointsAfterAdjustment {get; set; }
    [StringLength(100)]
    public string PointsAdjustmentNotes { get; set; }
    public long PointMultiplier { get; set; }
    public long FinalPosition { get; set; }
    public long FinalPositionInSeries { get; set; }
    /// <summary>
    /// The Main flags and lap counts sit beside IsInMainRound and are stored whether or not that
    /// flag is true.
    /// </summary>
    public bool IsInMainRound { get; set; }
    public bool MainIsDisqualified { get; set; }
    public bool MainIsDidNotStart { get; set; }
    public bool MainIsDidNotFinish { get; set; }

    public long MainLapsInFirst { get; set; }
    public long MainLapsInSecond { get; set; }
    public long MainLapsInThird { get; set; }
    public long MainLaps { get; set; }
    public decimal MainTimeAheadOfNext { get; set; }
    public long QualifyingPosition { get; set; }
    public long QualifyingPositionInSeries { get; set; }
    [StringLength(100)]
    public string FinalResultRaceDisplay { get; set; }

    public virtual SeriesResult SeriesResult { get; set; }
	public virtual Event Event { get; set; }
    public virtual ICollection<SeriesEventRoundResult> SeriesEventRoundResults { get; set; }
    

}
/// <summary>
/// Points one SeriesEventResult earned in one Round, linking the series breakdown to the round
/// structure.
/// </summary>
[Table("SeriesEventRoundResult")]
public class SeriesEventRoundResult
{
    [Key]
    public long LID { get; set; }

    public long SeriesEventResultLID { get; set; }
    public long RoundLID { get; set; }
	public decimal Points { get; set; }

    public virtual SeriesEventResult SeriesEventResult { get; set; }
	public virtual Round Round { get; set; }

}
/// <summary>
/// A typed filter value for a Series. Series declares no collection of these rows, so they are
/// reached only from the filter side.
/// </summary>
[Table("SeriesFilter")]
public class SeriesFilter
{
    [Key]
    public long LID { get; set; }
    public long SeriesLID { get; set; }
    public SeriesFilterType Type { get; set; }
    public long Value { get; set; }

    public virtual Series Series { get; set; }
}

/// <summary>
/// Maps a position to points for one SeriesPointType within a Series. Series has no collection of
/// these rows either.
/// </summary>
[Table("SeriesPointTypePositionPoint")]
public class SeriesPointTypePositionPoint
{
    [Key]
    public long LID { get; set; }

    public long SeriesLID { get; set; }
    public SeriesPointType SeriesPointType { get; set; }
    public long Position { get; set; }
    public decimal Points { get; set; }

    public virtual Series Series { get; set; }
}


/// <summary>
/// One driver's standing in a Series for a RaceClass, owning the per-event results beneath it.
/// </summary>
[Table("SeriesResult")]
public class SeriesResult {

	/// <summary>
	/// The event result set starts empty, so a new standing can take results without a null check.
	/// </summary>
	public SeriesResult()
	{
		SeriesEventResults = new HashSet<SeriesEventResult>();
	}

    [Key]
    public long LID { get; set; }
    public long SeriesLID { get; set; }
    public long DriverLID { get; set; }

    public long RaceClassLID { get; set; }
    /// <summary>
    /// Region and FENNELIXSkillLevel are nullable enums, while the three FENNELIX booleans always
    /// hold a value.
    /// </summary>
    public Region? Region { get; set; }
    public FENNELIXSkillLevel? FENNELIXSkillLevel { get; set; }
    public bool FENNELIXIsYoungJunior { get; set; }
    public bool FENNELIXIsJunior { get; set; }
    public bool FENNELIXIsMasters { get; set; }

    [StringLength(5)]
    public string PermanentNumber { get; set; }

    /// <summary>
    /// Both colours are Required with StringLength(9), so validation rejects a null or empty colour
    /// and any longer than nine characters.
    /// </summary>
    [Required]
    [StringLength(9)]
    public string PrimaryColor { get; set; }

    [Required]
    [StringLength(9)]
    public string SecondaryColor { get; set; }
    /// <summary>
    /// The manufacturer ids are nullable and paired with navigation properties at the end of the
    /// class.
    /// </summary>
    public long? GlobalManufacturerID { get; set; }
    public long? GlobalChassisManufacturerID { get; set; }
    public bool IsActive { get; set; }

    public long Position { get; set; }
    /// <summary>
    /// The before-adjustment, adjustment and after-adjustment totals are stored separately; this
    /// class does not sum them.
    /// </summary>
    public decimal PointsEventsTotalBeforeAdjustments { get; set; }
    public decimal PointsSeriesAdjustment { get; set; }
    public decimal PointsEventsTotalAdjustments { get; set; }
    public decimal PointsEventsTotalAfterAdjustments { get; set; }
    [StringLength(100)]
    public string PointsSeriesAdjustmentNotes { get; set; }
    [StringLength(100)]
    public string TieBreakerDisplay { get; set; }



    public virtual Series Series { get; set; }
	public virtual Driver Driver { get; set; }
    public virtual RaceClass RaceClass { get; set; }
	public virtual GlobalManufacturer GlobalManufacturer { get; set; }
	public virtual GlobalChassisManufacturer GlobalChassisManufacturer { get; set; }
	public virtual ICollection<SeriesEventResult> SeriesEventResults { get; set; }






}
