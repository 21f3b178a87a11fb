/*
 * Entity for the Race table: one race within a round and a class. It carries the grid and staging
 * layout, its place in a main or bracket, completion and official status, per-race rule settings,
 * and start, caution and end times. Most rule settings are nullable versions of fields that
 * RaceClassDefaultSetting stores as non-nullable. Entries, split settings and timeline records are
 * child collections, and the constructor prepares two of them.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("Race")]
    public class Race
    {
        /// <summary>
        /// Creates empty sets for RaceEntries and RaceTimelineRecords, so entries and timeline
        /// records can be added before the race is saved.
        /// </summary>
        public Race()
        {
            RaceEntries = new HashSet<RaceEntry>();
            RaceTimelineRecords = new HashSet<RaceTimelineRecord>();
        }

        [Key]
        public long LID { get; set; }
        /// <summary>
        /// LID is the local key; ID, AlvedorID and GUID are other identifiers.
        /// </summary>
        public long? ID { get; set; }
        public long? AlvedorID { get; set; }
        public Guid GUID { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Name, Information and Color are optional and capped at 75 characters each.
        /// </summary>
        [StringLength(75)]
        public string? Name { get; set; }
        [StringLength(75)]
        public string? Information { get; set; }
        [StringLength(75)]
        public string? Color { get; set; }
        public bool IsGridTopSeedAlone { get; set; }
        public bool IsGridNewRowOnClassChange { get; set; }
        public long GridNumberPerRow { get; set; }
        public long GridNumberRowIncrementor { get; set; }
        public StagingRowOrderType StagingRowOrderType { get; set; }
        public RaceType Type { get; set; }
        /// <summary>
        /// MainLetter is limited to two characters; MainNumber and the ladder fields are nullable
        /// and may be left unset.
        /// </summary>
        [StringLength(2)]
        public string? MainLetter { get; set; }
        public long? MainNumber { get; set; }
        public long MultiMainCount { get; set; }
        public long? MainLadderFraction { get; set; }
        public bool? MainLadderIsOdd { get; set; }
        /// <summary>
        /// The race's bracket position, and the next race for winners and for losers, are each
        /// stored as three nullable parts: round type, round order number and race order number.
        /// These are plain values rather than foreign keys, so the database does not tie them to an
        /// existing Race row.
        /// </summary>
        public BracketRoundType? BracketRoundType { get; set; }
        public long? BracketRoundOrderNumber { get; set; }
        public long? BracketRaceOrderNumber { get; set; }
        public BracketRoundType? BracketWinnersNextBracketRoundType { get; set; }
        public long? BracketWinnersNextBracketRoundOrderNumber { get; set; }
        public long? BracketWinnersNextBracketRaceOrderNumber { get; set; }
        public BracketRoundType? BracketLosersNextBracketRoundType { get; set; }
        public long? BracketLosersNextBracketRoundOrderNumber { get; set; }
        public long? BracketLosersNextBracketRaceOrderNumber { get; set; }
        /// <summary>
        /// RoundLID and RaceClassLID are non-nullable and match the Round and RaceClass
        /// navigations, so EF treats both links as required; by convention, required relationships
        /// cascade deletes unless configured otherwise.
        /// </summary>
        public long RoundLID { get; set; }
        public long RaceClassLID { get; set; }
        public long OrderNumber { get; set; }
        public long RaceClassOrderNumber { get; set; }
        public long RaceClassTotalNumber { get; set; }
        /// <summary>
        /// IsComplete and IsOfficial are independent flags; the official time and signature are
        /// nullable, and the signature has no length limit.
        /// </summary>
        public bool IsComplete { get; set; }
        public bool IsOfficial { get; set; }
        public DateTime? OfficialUTCDateTime { get; set; }
        public string? OfficialSignature { get; set; }
        public long? SplitCount { get; set; }
        public long? SectorCount { get; set; }
        public long? SegmentCount { get; set; }
        /// <summary>
        /// From here on, the rule settings are nullable counterparts of the RaceClassDefaultSetting
        /// fields with the same names, so a race row can hold null for any of them.
        /// </summary>
        public LapMode? LapMode { get; set; }
        public decimal? MinimumLapTimeSeconds { get; set; }
        public decimal? MaximumLapTimeSeconds { get; set; }
        public HeadsUpFirstLapType? HeadsUpFirstLapType { get; set; }
        public decimal? HeadsUpFirstLapAlternativeMinimumLapTimeSeconds { get; set; }
        public bool? IsHeadsUpHoleShotTimeCalculated { get; set; }
        public bool? IsClockPausedUnderCaution { get; set; }
        public bool? IsPassingAllowedDuringYellowFlag { get; set; }
        public bool? IsPassingAllowedDuringRedFlag { get; set; }
        public bool? IsStaggeredStartFirstLapAllowedInStatistics { get; set; }
        public bool? IsHeadsUpFirstLapAllowedInStatistics { get; set; }
        public bool? IsCautionLapsAllowedInStatistics { get; set; }
        public bool? IsAutoCompleteEnabled { get; set; }
        public bool? IsAutoIsDidNotStart { get; set; }
        public bool? IsAutoIsDidNotFinish { get; set; }
        /// <summary>
        /// Limits come as flag-and-count pairs (lap limit, laps after time expires, invalid after
        /// joker lane), and each pair is stored as two separate nullable columns.
        /// </summary>
        public bool? IsLapLimit { get; set; }
        public long? LapLimitCount { get; set; }
        public bool? IsAllowLapsAfterTimeExpires { get; set; }
        public long? AllowLapsAfterTimeExpiresCount { get; set; }
        public bool? IsFinalLapAfterLeaderFinishes { get; set; }
        public SplitEnforcementType? SplitEnforcementType { get; set; }
        public bool? IsOnlyCountSectorsAfterHoleshot { get; set; }
        public bool? IsJokerLaneCountedImmediately { get; set; }
        public long? JokerLaneMaximumCountsPerLap { get; set; }
        public decimal? JokerLaneMinimumLapTimeSeconds { get; set; }
        public bool? IsInvalidAfterJokerLane { get; set; }
        public long? InvalidAfterJokerLaneCount { get; set; }
        public bool? AllowJokerLaneLapAsFastestLap { get; set; }
        public decimal? PitLaneMinimumTimeSeconds { get; set; }
        public long? PitLaneFinishLineTimeoutSeconds { get; set; }
        public bool? IsSpeedTrapMaximumEnabled { get; set; }
        public decimal? SpeedTrapMaximumSpeedKPH { get; set; }
        public bool? IsGPSSpeedDisqualifyEnabled { get; set; }
        public decimal? GPSSpeedDisqualifyKPH { get; set; }
        public RaceClassSortingType? RaceClassSortingType { get; set; }
        public bool? IsUsingFinishRaceClassSorting { get; set; }
        public RaceClassSortingType? FinishRaceClassSortingType { get; set; }
        public SortingType? SortingType { get; set; }
        public bool? IsUsingFinishSorting { get; set; }
        public SortingType? FinishSortingType { get; set; }
        public StartType? StartType { get; set; }
        public bool? IsForcedStart { get; set; }
        public LengthType? LengthType { get; set; }
        public bool? IsMultipleTranspondersAllowed { get; set; }
        /// <summary>
        /// LengthSeconds and LengthLaps are both nullable and stored independently of LengthType;
        /// for example, 300 seconds is five minutes.
        /// </summary>
        public long? LengthSeconds { get; set; }
        public long? LengthLaps { get; set; }
        public bool IsStartPreTriggered { get; set; }
        /// <summary>
        /// Start and end are nullable microsecond counts; an end minus start of 600,000,000 is 600
        /// seconds.
        /// </summary>
        public long? StartMicrosecondsUTC { get; set; }
        public long? CautionMicroseconds { get; set; }
        public long? EndMicrosecondsUTC { get; set; }
        public string? Notes { get; set; }
        public DateTime? ResultsLastUpdatedDateTimeUTC { get; set; }

        public virtual RaceClass RaceClass { get; set; }
        public virtual Round Round { get; set; }
        public virtual ICollection<RaceEntry> RaceEntries { get; set; }
        public virtual ICollection<RaceSplitSetting> RaceSplitSettings { get; set; }
        public virtual ICollection<RaceTimelineRecord> RaceTimelineRecords { get; set; }
    }
}
