/*
 * Carries one driver's full standing in a race as a flat set of settable properties: identity and
 * vehicle details, overall and in-class position, lap and time totals, gaps to the leader and to
 * the car ahead, start and finish times, status flags, lists of laps, sectors, speed traps, pit
 * stops and joker lanes, and twenty repeated s1 to s20 groups. Most numeric values have a string
 * Display twin, and nothing in the class keeps the two in step, so whoever fills a record must set
 * both. No property computes another, and the list properties start out null.
 */
using System;
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Data
{
    public class DriverData
    {
        public long? CalneVoPilotID { get; set; }

        public long? VideoFrequency { get; set; }

        public string RegistrationNumber { get; set; }

        public string VehicleNumber { get; set; }

        /// <summary>
        /// PositionOverall and PositionInClass are non-nullable, so a record that never had them
        /// set reads 0 for both rather than null, unlike ModelYear or FastestLapNumber.
        /// </summary>
        public long PositionOverall { get; set; }

        public long PositionInClass { get; set; }

        public long ClassLID { get; set; }

        public string ClassName { get; set; }

        public long DriverLID { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string NickName { get; set; }

        public string Hometown { get; set; }

        public string Sponsors { get; set; }

        public string Manufacturer { get; set; }

        public string ChassisManufacturer { get; set; }

        public string ModelName { get; set; }

        public long? ModelYear { get; set; }

        public long Laps { get; set; }

        public string LapsDisplay { get; set; }

        /// <summary>
        /// FastestLap is nullable, so a missing fastest lap is null rather than 0;
        /// FastestLapDisplay is a separate string and is not derived from it.
        /// </summary>
        public decimal? FastestLap { get; set; }

        public string FastestLapDisplay { get; set; }

        public long? FastestLapNumber { get; set; }

        public long SectorNumber { get; set; }

        public string SectorNumberDisplay { get; set; }

        public decimal TimeSeconds { get; set; }

        public string TimeSecondsDisplay { get; set; }

        public decimal SectorTimeSinceLastLap { get; set; }

        public string SectorTimeSinceLastLapDisplay { get; set; }

        /// <summary>
        /// This value is stored, not computed: nothing here adds TimeSeconds and
        /// SectorTimeSinceLastLap, so with TimeSeconds 120.5 and SectorTimeSinceLastLap 10.2 it
        /// still reads whatever was last assigned, not 130.7, and its display string is equally
        /// independent.
        /// </summary>
        public decimal TimePlusSectorTimeSinceLastLap { get; set; }

        public string TimePlusSectorTimeSinceLastLapDisplay { get; set; }

        /// <summary>
        /// Each of the four gap groups pairs a nullable lap count and a nullable time with a
        /// display string; a gap of 1 lap and a gap of 3.2 seconds live in different properties,
        /// and either may be null on its own.
        /// </summary>
        public long? LapsBehindLeaderOverall { get; set; }

        public decimal? TimeBehindLeaderOverall { get; set; }

        public string TimeBehindLeaderOverallDisplay { get; set; }

        public long? LapsBehindPrecedingOverall { get; set; }

        public decimal? TimeBehindPrecedingOverall { get; set; }

        public string TimeBehindPrecedingOverallDisplay { get; set; }

        public long? LapsBehindLeaderInClass { get; set; }

        public decimal? TimeBehindLeaderInClass { get; set; }

        public string TimeBehindLeaderInClassDisplay { get; set; }

        public long? LapsBehindPrecedingInClass { get; set; }

        public decimal? TimeBehindPrecedingInClass { get; set; }

        public string TimeBehindPrecedingInClassDisplay { get; set; }

        /// <summary>
        /// UTC and local times are separate properties with no conversion between them; each
        /// DateTime keeps whatever Kind and value the setter supplied.
        /// </summary>
        public DateTime? StartDateTimeUTC { get; set; }
        
        public DateTime? StartDateTimeLocal { get; set; }

        public DateTime? FinishDateTimeUTC { get; set; }
        
        public DateTime? FinishDateTimeLocal { get; set; }

        /// <summary>
        /// The three status flags are independent booleans; nothing here stops more than one being
        /// true at once.
        /// </summary>
        public bool IsDisqualified { get; set; }

        public bool IsDidNotStart { get; set; }

        public bool IsDidNotFinish { get; set; }

        /// <summary>
        /// These list properties have no initializer, so they are null on a new record and must be
        /// assigned before items are added or the list is iterated.
        /// </summary>
        public List<LapData> LapsData { get; set; }

        public List<SectorData> SectorsData { get; set; }

        public List<SpeedTrapData> SpeedTrapsData { get; set; }

        public List<PitStopData> PitStopsData { get; set; }

        /// <summary>
        /// The s1 to s20 groups are twenty fixed copies of the same three properties, a nullable
        /// position in class and two display strings; no collection backs them, so a twenty-first
        /// group would need three new properties.
        /// </summary>
        public long? s1PositionInClass { get; set; }

        public string s1ElapsedTimeSecondsDisplay { get; set; }
        
        public string s1TimeBehindLeaderInClassDisplay { get; set; }

        public long? s2PositionInClass { get; set; }

        public string s2ElapsedTimeSecondsDisplay { get; set; }
        
        public string s2TimeBehindLeaderInClassDisplay { get; set; }

        public long? s3PositionInClass { get; set; }

        public string s3ElapsedTimeSecondsDisplay { get; set; }
        
        public string s3TimeBehindLeaderInClassDisplay { get; set; }

        public long? s4PositionInClass { get; set; }

        public string s4ElapsedTimeSecondsDisplay { get; set; }
        
        public string s4TimeBehindLeaderInClassDisplay { get; set; }

        public long? s5PositionInClass { get; set; }

        public string s5ElapsedTimeSecondsDisplay { get; set; }
        
        public string s5TimeBehindLeaderInClassDisplay { get; set; }

        public long? s6PositionInClass { get; set; }

        public string s6ElapsedTimeSecondsDisplay { get; set; }
        
        public string s6TimeBehindLeaderInClassDisplay { get; set; }

        public long? s7PositionInClass { get; set; }

        public string s7ElapsedTimeSecondsDisplay { get; set; }
        
        public string s7TimeBehindLeaderInClassDisplay { get; set; }

        public long? s8PositionInClass { get; set; }

        public string s8ElapsedTimeSecondsDisplay { get; set; }
        
        public string s8TimeBehindLeaderInClassDisplay { get; set; }

        public long? s9PositionInClass { get; set; }

        public string s9ElapsedTimeSecondsDisplay { get; set; }
        
        public string s9TimeBehindLeaderInClassDisplay { get; set; }

        public long? s10PositionInClass { get; set; }

        public string s10ElapsedTimeSecondsDisplay { get; set; }
        
        public string s10TimeBehindLeaderInClassDisplay { get; set; }

        public long? s11PositionInClass { get; set; }

        public string s11ElapsedTimeSecondsDisplay { get; set; }
        
        public string s11TimeBehindLeaderInClassDisplay { get; set; }

        public long? s12PositionInClass { get; set; }

        public string s12ElapsedTimeSecondsDisplay { get; set; }
        
        public string s12TimeBehindLeaderInClassDisplay { get; set; }

        public long? s13PositionInClass { get; set; }

        public string s13ElapsedTimeSecondsDisplay { get; set; }
        
        public string s13TimeBehindLeaderInClassDisplay { get; set; }

        public long? s14PositionInClass { get; set; }

        public string s14ElapsedTimeSecondsDisplay { get; set; }
        
        public string s14TimeBehindLeaderInClassDisplay { get; set; }

        public long? s15PositionInClass { get; set; }

        public string s15ElapsedTimeSecondsDisplay { get; set; }
        
        public string s15TimeBehindLeaderInClassDisplay { get; set; }

        public long? s16PositionInClass { get; set; }

        public string s16ElapsedTimeSecondsDisplay { get; set; }
        
        public string s16TimeBehindLeaderInClassDisplay { get; set; }

        public long? s17PositionInClass { get; set; }

        public string s17ElapsedTimeSecondsDisplay { get; set; }
        
        public string s17TimeBehindLeaderInClassDisplay { get; set; }

        public long? s18PositionInClass { get; set; }

        public string s18ElapsedTimeSecondsDisplay { get; set; }
        
        public string s18TimeBehindLeaderInClassDisplay { get; set; }

        public long? s19PositionInClass { get; set; }

        public string s19ElapsedTimeSecondsDisplay { get; set; }
        
        public string s19TimeBehindLeaderInClassDisplay { get; set; }

        public long? s20PositionInClass { get; set; }

        public string s20ElapsedTimeSecondsDisplay { get; set; }
        
        public string s20TimeBehindLeaderInClassDisplay { get; set; }

        /// <summary>
        /// JokerLanePassedCount is a plain stored number, not tied to JokerLanesData, so it is not
        /// recomputed from the list's Count when items are added.
        /// </summary>
        public long JokerLanePassedCount { get; set; }
        
        public List<JokerLaneData> JokerLanesData { get; set; }
    }
}
