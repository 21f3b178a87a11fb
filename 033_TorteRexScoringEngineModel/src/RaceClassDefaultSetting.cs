/*
 * Entity for the RaceClassDefaultSetting table, holding per-class default race settings. They
 * cover countdown audio, start delay, lap timing, heads-up first lap, caution behavior, statistics
 * inclusion, broken detection, auto completion, staggered-start callouts, splits, joker lane, pit
 * lane and speed limits. Every setting here is non-nullable, whereas Race holds nullable fields
 * with the same names. Each row belongs to a RaceClass through RaceClassLID and owns
 * RaceClassDefaultSplitSetting children.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("RaceClassDefaultSetting")]
    public class RaceClassDefaultSetting
    {
        [Key]
        public long LID { get; set; }
        public long RaceClassLID { get; set; }
        public CountdownAudioType CountdownAudioType { get; set; }
        public long CountdownTicks { get; set; }
        public decimal CountdownTickDelaySeconds { get; set; }
        /// <summary>
        /// The random start delay is stored as a from-and-to pair of decimal seconds next to a
        /// fixed StartDelaySeconds, and all three values are kept whatever IsStartDelayRandom
        /// holds.
        /// </summary>
        public bool IsStartDelayRandom { get; set; }
        public decimal StartDelayRandomFromSeconds { get; set; }
        public decimal StartDelayRandomToSeconds { get; set; }
        public decimal StartDelaySeconds { get; set; }
        public LapMode LapMode { get; set; }
        public decimal MinimumLapTimeSeconds { get; set; }
        public decimal MaximumLapTimeSeconds { get; set; }
        public HeadsUpFirstLapType HeadsUpFirstLapType { get; set; }
        public decimal HeadsUpFirstLapAlternativeMinimumLapTimeSeconds { get; set; }
        public bool IsHeadsUpHoleShotTimeCalculated { get; set; }
        public bool IsClockPausedUnderCaution { get; set; }
        public bool IsPassingAllowedDuringYellowFlag { get; set; }
        public bool IsPassingAllowedDuringRedFlag { get; set; }
        public bool IsStaggeredStartFirstLapAllowedInStatistics { get; set; }
        public bool IsHeadsUpFirstLapAllowedInStatistics { get; set; }
        public bool IsCautionLapsAllowedInStatistics { get; set; }
        public bool IsBrokenDetectionEnabled { get; set; }
        /// <summary>
        /// BrokenAfterMultiplier is a decimal, so fractional values such as 1.5 are stored exactly.
        /// </summary>
        public decimal BrokenAfterMultiplier { get; set; }
        public bool IsAutoCompleteEnabled { get; set; }
        public bool IsAutoIsDidNotStart { get; set; }
        public bool IsAutoIsDidNotFinish { get; set; }
        public bool IsStaggeredStartCalloutAnnounced { get; set; }
        public decimal StaggeredStartCalloutDelayBeforeStartSeconds { get; set; }
        public StaggeredStartCalloutAudioType StaggeredStartCalloutAudioType { get; set; }
        public decimal StaggeredStartCalloutDelayBetweenDriversSeconds { get; set; }
        public StaggeredFirstPassingAudioType StaggeredFirstPassingAudioType { get; set; }
        public SplitEnforcementType SplitEnforcementType { get; set; }
        public bool IsOnlyCountSectorsAfterHoleshot { get; set; }
        public bool IsJokerLaneCountedImmediately { get; set; }
        /// <summary>
        /// Joker-lane limits mix a whole count per lap with a decimal minimum lap time in seconds.
        /// </summary>
        public long JokerLaneMaximumCountsPerLap { get; set; }
        public decimal JokerLaneMinimumLapTimeSeconds { get; set; }
        public bool IsInvalidAfterJokerLane { get; set; }
        public long InvalidAfterJokerLaneCount { get; set; }
        public bool AllowJokerLaneLapAsFastestLap { get; set; }
        public decimal PitLaneMinimumTimeSeconds { get; set; }
        public long PitLaneFinishLineTimeoutSeconds { get; set; }
        public bool IsSpeedTrapMaximumEnabled { get; set; }
        public decimal SpeedTrapMaximumSpeedKPH { get; set; }
        public bool IsGPSSpeedDisqualifyEnabled { get; set; }
        public decimal GPSSpeedDisqualifyKPH { get; set; }

        public virtual RaceClass RaceClass { get; set; }
        /// <summary>
        /// Child split settings load through this virtual navigation when lazy loading is enabled.
        /// </summary>
        public virtual ICollection<RaceClassDefaultSplitSetting> RaceClassDefaultSplitSettings { get; set; }
    }
}
