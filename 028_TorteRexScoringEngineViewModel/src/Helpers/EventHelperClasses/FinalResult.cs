/*
 * Flattens one driver's final standing in one race class at an event: track and event identity,
 * driver identifiers and FENNELIX categories, qualifying outcome, main-round laps, status and
 * points, plus three per-main slots. It holds data only, and its reference-type members start
 * null.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses
{
    public class FinalResult
    {
        public long TrackLID { get; set; }

        public long EventLID { get; set; }

        public string TrackName { get; set; }

        public string EventName { get; set; }

        public DateTime EventStartDate { get; set; }

        /// <summary>
        /// Nullable, unlike DriverLID, so a row can exist for a driver with no DriverID or no
        /// CalneVo pilot ID.
        /// </summary>
        public long? DriverID { get; set; }

        public long DriverLID { get; set; }

        public long? DriverCalneVoPilotID { get; set; }

        public long RaceClassLID { get; set; }

        public Region? Region { get; set; }

        public FENNELIXSkillLevel? FENNELIXSkillLevel { get; set; }

        public bool FENNELIXIsYoungJunior { get; set; }

        public bool FENNELIXIsJunior { get; set; }

        public bool FENNELIXIsMasters { get; set; }

        public bool IsValidFinish { get; set; }

        public long Position { get; set; }

        public string RaceDisplay { get; set; }

        /// <summary>
        /// Declared nullable, so readers must handle a missing list as well as an empty one.
        /// </summary>
        public List<QualifyingResult>? QualifyingResults { get; set; }

        public long QualifyingPosition { get; set; }

        public decimal QualifyingTotalPoints { get; set; }

        public bool IsTopQualifier { get; set; }

        public bool IsInMainRound { get; set; }

        public long? MainLadderFraction { get; set; }

        public bool MainIsDisqualified { get; set; }

        public bool MainIsDidNotStart { get; set; }

        public bool MainIsDidNotFinish { get; set; }

        public long MainLapsInFirst { get; set; }

        public long MainLapsInSecond { get; set; }

        public long MainLapsInThird { get; set; }

        public long MainLaps { get; set; }

        public long MainLapsAheadOfNext { get; set; }

        public decimal MainTimeAheadOfNext { get; set; }

        public decimal MainTotalPoints { get; set; }

        /// <summary>
        /// Held as a string, so any ordering done directly on it is textual rather than numeric.
        /// </summary>
        public string MainTieBreakerValue { get; set; }

        public string? Result { get; set; }

        public long MultiMainCount { get; set; }

        /// <summary>
        /// The Single, Double and Triple groups each hold a race ID, LID, position and points, all
        /// nullable, so any group can stay unset.
        /// </summary>
        public long? SingleMainRaceID { get; set; }

        public long? SingleMainRaceLID { get; set; }

        public long? SingleMainPosition { get; set; }

        public decimal? SingleMainPoints { get; set; }

        public long? DoubleMainRaceID { get; set; }

        public long? DoubleMainRaceLID { get; set; }

        public long? DoubleMainPosition { get; set; }

        public decimal? DoubleMainPoints { get; set; }

        public long? TripleMainRaceID { get; set; }

        public long? TripleMainRaceLID { get; set; }

        public long? TripleMainPosition { get; set; }

        public decimal? TripleMainPoints { get; set; }
    }
}
