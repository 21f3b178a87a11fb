/*
 * Snapshot of one live practice session: driver identity and display strings, transponder signal
 * readings, lap statistics, twenty sector slots, joker lane and pit lane state, lap count and
 * session length, and the list of laps. Most statistics are nullable so an absent value stays
 * distinct from zero, while several timing values arrive as display strings.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LivePracticeSession
    {
        public long LID { get; set; }
        public string Number { get; set; }
        public string PrimaryColor { get; set; }
        public string SecondaryColor { get; set; }
        public string DriverName { get; set; }
        public string TransponderDisplay { get; set; }
        public string RaceClassColor { get; set; }
        public string RaceClassName { get; set; }
        public long SignalStrength { get; set; }
        public long NumberOfHits { get; set; }
        /// <summary>
        /// Nullable decimal, as are the averages and consistency values below, so a missing reading
        /// is not mistaken for 0.
        /// </summary>
        public decimal? Voltage { get; set; }
        public long? TemperatureCelcius { get; set; }
        /// <summary>
        /// A string while AverageLap and the Top averages are nullable decimals, so it cannot be
        /// compared with them without parsing.
        /// </summary>
        public string FastestLap { get; set; }
        public decimal? AverageLap { get; set; }
        public decimal? Top5Average { get; set; }
        public decimal? Top10Average { get; set; }
        public decimal? Top15Average { get; set; }
        public decimal? Top2Consecutive { get; set; }
        public decimal? Top3Consecutive { get; set; }
        public decimal? StandardDeviation { get; set; }
        public decimal? ConsistencyPercent { get; set; }
        public string LastSpeedTrapKPH { get; set; }
        public string FastestRaceLineKPH { get; set; }
        /// <summary>
        /// S1 through S20 repeat one pair, a LastLap string and an IsActive flag; they are separate
        /// properties, not a collection, so adding a twenty-first sector means adding another pair
        /// here.
        /// </summary>
        public string S1LastLap { get; set; }
        public bool S1IsActive { get; set; }
        public string S2LastLap { get; set; }
        public bool S2IsActive { get; set; }
        public string S3LastLap { get; set; }
        public bool S3IsActive { get; set; }
        public string S4LastLap { get; set; }
        public bool S4IsActive { get; set; }
        public string S5LastLap { get; set; }
        public bool S5IsActive { get; set; }
        public string S6LastLap { get; set; }
        public bool S6IsActive { get; set; }
        public string S7LastLap { get; set; }
        public bool S7IsActive { get; set; }
        public string S8LastLap { get; set; }
        public bool S8IsActive { get; set; }
        public string S9LastLap { get; set; }
        public bool S9IsActive { get; set; }
        public string S10LastLap { get; set; }
        public bool S10IsActive { get; set; }
        public string S11LastLap { get; set; }
        public bool S11IsActive { get; set; }
        public string S12LastLap { get; set; }
        public bool S12IsActive { get; set; }
        public string S13LastLap { get; set; }
        public bool S13IsActive { get; set; }
        public string S14LastLap { get; set; }
        public bool S14IsActive { get; set; }
        public string S15LastLap { get; set; }
        public bool S15IsActive { get; set; }
        public string S16LastLap { get; set; }
        public bool S16IsActive { get; set; }
        public string S17LastLap { get; set; }
        public bool S17IsActive { get; set; }
        public string S18LastLap { get; set; }
        public bool S18IsActive { get; set; }
        public string S19LastLap { get; set; }
        public bool S19IsActive { get; set; }
        public string S20LastLap { get; set; }
        public bool S20IsActive { get; set; }
        /// <summary>
        /// A long count of joker lane passes, paired with a flag in the same pattern as the
        /// sectors.
        /// </summary>
        public long JokerLanePassedCount { get; set; }
        public bool JokerLaneIsActive { get; set; }
        public string PitLaneTime { get; set; }
        public bool PitLaneIsActive { get; set; }
        /// <summary>
        /// An int, while NumberOfHits and JokerLanePassedCount are longs.
        /// </summary>
        public int NumberOfLaps { get; set; }
        public string SessionLength { get; set; }
        public string Overall { get; set; }
        /// <summary>
        /// Per-lap details, null unless the sender fills it; nothing here ties its length to
        /// NumberOfLaps.
        /// </summary>
        public List<LivePracticeSessionLap> LivePracticeSessionLaps { get; set; }
    }
}
