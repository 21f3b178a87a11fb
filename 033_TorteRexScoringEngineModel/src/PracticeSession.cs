/*
 * Entity Framework entity mapped to the PracticeSession table, with one row per practice run. Each
 * row holds the run's identifiers, the timing rules in force, its start and end times, and its
 * results and lap statistics. Child rows for laps, sectors, pit stops, speed traps, joker lanes
 * and timeline records point back to it through their PracticeSessionLID columns. RaceClass and
 * Track are reached through virtual navigation properties.
 */
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("PracticeSession")]
    public class PracticeSession
    {
        /// <summary>
        /// Starts five of the child collections as empty HashSets, so child rows can be added to a
        /// new session before it is saved; a HashSet holds each object instance once.
        /// </summary>
        public PracticeSession()
        {
            PracticeJokerLanes = new HashSet<PracticeJokerLane>();
            PracticeLaps = new HashSet<PracticeLap>();
            PracticePitStops = new HashSet<PracticePitStop>();
            PracticeSectors = new HashSet<PracticeSector>();
            PracticeSpeedTraps = new HashSet<PracticeSpeedTrap>();
        }

        /// <summary>
        /// Primary key; by EF convention a long key is generated by the database on insert unless
        /// configured otherwise.
        /// </summary>
        [Key]
        public long LID { get; set; }
        public long? ID { get; set; }
        public Guid GUID { get; set; }
        public bool IsActive { get; set; }
        public bool IsPrivate { get; set; }
        /// <summary>
        /// TrackLID is non-nullable and matches the Track navigation name plus LID, so EF pairs
        /// them as a required relationship. RaceClassLID below is nullable, so that link is
        /// optional.
        /// </summary>
        public long TrackLID { get; set; }
        public long? EventLID { get; set; }
        public TransponderType? TransponderType { get; set; }
        public long? TransponderNumber { get; set; }
        public long? CarID { get; set; }
        public long? VideoFrequency { get; set; }
        public long? DriverLID { get; set; }
        public long? RaceClassLID { get; set; }
        /// <summary>
        /// Start and end are microsecond counts held in longs, so their difference is the session
        /// length: for example 1,000,000 to 91,000,000 is 90,000,000 µs, or 90 seconds. The
        /// drag-race start is nullable and may be absent.
        /// </summary>
        public long StartMicrosecondsUTC { get; set; }
        public long? DragRaceStartMicrosecondsUTC { get; set; }
        public long EndMicrosecondsUTC { get; set; }
        public StartType StartType { get; set; }
        public LapMode LapMode { get; set; }
        /// <summary>
        /// Lap-time bounds are decimals, so values such as 4.5 keep their fraction exactly; the
        /// type itself sets no order between minimum and maximum.
        /// </summary>
        public decimal MinimumLapTimeSeconds { get; set; }
        public decimal MaximumLapTimeSeconds { get; set; }
        public long PaceTimeMinutes { get; set; }
        /// <summary>
        /// The lap-limit flag and count are stored as independent columns, so a count can be
        /// present while the flag is false.
        /// </summary>
        public bool IsLapLimit { get; set; }
        public long LapLimitCount { get; set; }
        public bool IsSpeedTrapMaximumEnabled { get; set; }
        public decimal SpeedTrapMaximumSpeedKPH { get; set; }
        public bool IsGPSSpeedDisqualifyEnabled { get; set; }
        public decimal GPSSpeedDisqualifyKPH { get; set; }
        public bool IsDisqualified { get; set; }
        public bool IsFalseStart { get; set; }
        public bool IsComplete { get; set; }
        /// <summary>
        /// Positions and drag times are nullable, so a session without them stores null rather than
        /// zero. CompletedLaps and CompletedTime are non-nullable and default to 0.
        /// </summary>
        public long? FinalPositionOverall { get; set; }
        public long? FinalPositionInClass { get; set; }
        public decimal? DialInTime { get; set; }
        public decimal? ReactionTime { get; set; }
        public decimal? SixtyFootTime { get; set; }
        public decimal? MidElapsedTime { get; set; }
        public decimal? FinalElapsedTime { get; set; }
        public long CompletedLaps { get; set; }
        public decimal CompletedTime { get; set; }
        /// <summary>
        /// Lap statistics are nullable decimals, so they can stay null when no laps exist to
        /// compute them from.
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
        public bool IsEdited { get; set; }

        /// <summary>
        /// Virtual navigation properties let EF lazy-loading proxies, when enabled, load the
        /// related rows on first access.
        /// </summary>
        public virtual ICollection<PracticeJokerLane> PracticeJokerLanes { get; set; }
        public virtual ICollection<PracticeLap> PracticeLaps { get; set; }
        public virtual ICollection<PracticePitStop> PracticePitStops { get; set; }
        public virtual ICollection<PracticeSector> PracticeSectors { get; set; }
        public virtual ICollection<PracticeSpeedTrap> PracticeSpeedTraps { get; set; }
        public virtual ICollection<PracticeSessionTimelineRecord> PracticeSessionTimelineRecords { get; set; }
        public virtual RaceClass RaceClass { get; set; }
        public virtual Track Track { get; set; }
    }
}
