/*
 * Stores one row of announcer options in the AnnouncerSetting table. The first values control
 * voice output: an enable flag, volume, voice name and rate. The rest cover practice, race start,
 * the running race and the finish. Many options are an Is... flag paired with a detail value, such
 * as an enum type, a numeric type ID, a starting minute or lap, or a count. The class only holds
 * auto-properties, so it neither validates ranges nor requires a detail value when its flag is on.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    /// <summary>
    /// [Table] maps the class to the AnnouncerSetting table, whatever the class is called.
    /// </summary>
    [Table("AnnouncerSetting")]
    public class AnnouncerSetting
    {
        /// <summary>
        /// LID is the only property marked as the primary key.
        /// </summary>
        [Key] 
        public long LID { get; set; }

        public bool IsEnabled { get; set; }
        /// <summary>
        /// Volume and Rate are plain longs with no range attribute, so any bounds have to be
        /// applied by whatever reads them.
        /// </summary>
        public long Volume { get; set; }
        /// <summary>
        /// StringLength caps the voice name at 255 characters; null means no voice name is stored.
        /// </summary>
        [StringLength(255)]
        public string? Voice { get; set; }
        public long Rate { get; set; }
        public bool IsPracticeControlledPracticeChangesAnnounced { get; set; }
        public bool IsPracticeControlledPracticeMinutesRemainingAnnounced { get; set; }
        /// <summary>
        /// This starting minute is stored independently of the flag above it, and nothing in this
        /// class clears or checks it when that flag is off.
        /// </summary>
        public long PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute { get; set; }
        public bool IsPracticeControlledPracticeAnnounceFifteenSecondIntervals { get; set; }
        public bool IsPracticeDriverCheckInAnnounced { get; set; }
        public PracticeDriverCheckInType PracticeDriverCheckInType { get; set; }
        public bool IsPracticeDriverAnnouncedEachLap { get; set; }
        public PracticeDriverAnnouncedEachLapType PracticeDriverAnnouncedEachLapType { get; set; }
        public bool IsPracticePracticeTimesAnnounced { get; set; }
        public bool IsPracticeOnlyTenthOfSecondAnnounced { get; set; }
        public bool IsPracticeAnnounceSpeedTrap { get; set; }
        public bool IsRaceAnnounceSpeedTrap { get; set; }
        public bool IsPracticeAnnounceJokerLane { get; set; }
        public JokerLaneAnnouncementType PracticeJokerLaneAnnouncementType { get; set; }
        public bool IsPracticeDriverAnnouncedOnFinish { get; set; }
        /// <summary>
        /// Unlike the enum-typed details, some choices such as this one are held as raw long IDs,
        /// so no enum type limits their values.
        /// </summary>
        public long PracticeDriverAnnouncedOnFinishTypeID { get; set; }
        public bool IsRaceInformationAnnounced { get; set; }
        public RaceInformationAnnouncementType RaceInformationAnnouncementType { get; set; }
        public bool IsRaceInformationRaceOrderAnnounced { get; set; }
        public RaceInformationRaceOrderAnnouncedType RaceInformationRaceOrderAnnouncedType { get; set; }
        public bool IsRaceStartInitialCountdownTimeAnnounced { get; set; }
        public bool IsRaceDriverCheckInAnnounced { get; set; }
        public RaceDriverCheckInType RaceDriverCheckInType { get; set; }
        public bool IsRaceStartCountdownMinutesAnnounced { get; set; }
        /// <summary>
        /// Race-start countdown settings give a start minute for minute callouts, then a
        /// Start-to-Finish window for second-by-second callouts; no attribute requires Start to be
        /// above Finish.
        /// </summary>
        public long RaceStartCountdownMinutesAnnouncedStart { get; set; }
        public bool IsRaceStartCountdownAnnounceFifteenSecondIntervals { get; set; }
        public bool IsRaceStartCountdownSecondsAnnounced { get; set; }
        public long RaceStartCountdownSecondsAnnouncedStart { get; set; }
        public long RaceStartCountdownSecondsAnnouncedFinish { get; set; }
        public bool IsRaceStartCountdownAnnounceLessThanFiveSeconds { get; set; }
        /// <summary>
        /// Unknown-transponder callouts have only a flag, with no type or detail value.
        /// </summary>
        public bool IsRaceUnknownTransponderAnnouncedEachLap { get; set; }
        public bool IsRaceDriverAnnouncedEachLap { get; set; }
        public long RaceDriverAnnouncedEachLapTypeID { get; set; }
        public bool IsRaceDriverAnnouncedEachLapWhenLapInvalid { get; set; }
        public bool IsRaceLapTimeAnnouncedEachLap { get; set; }
        public long RaceLapTimeAnnouncedEachLapTypeID { get; set; }
        public bool IsRaceDriverFinalLapsAnnounced { get; set; }
        /// <summary>
        /// This per-driver starting lap for final-lap callouts is separate from the overall
        /// starting lap further down.
        /// </summary>
        public long RaceDriverFinalLapsAnnouncedStartingLap { get; set; }
        public bool IsRaceLapPositionAnnouncedEachLap { get; set; }
        public bool IsRaceAnnounceJokerLane { get; set; }
        public JokerLaneAnnouncementType RaceJokerLaneAnnouncementType { get; set; }
        public bool IsRaceTopDriversAnnounced { get; set; }
        /// <summary>
        /// Top-driver callouts combine a count, a type ID and a repeat interval in seconds, with
        /// three flags below for the optional extras of pace, lap count and laps left.
        /// </summary>
        public long RaceTopDriversAnnouncedCount { get; set; }
        public long RaceTopDriversAnnouncedTypeID { get; set; }
        public long RaceTopDriversAnnouncedIntervalSeconds { get; set; }
        public bool IsRaceTopDriversAnnouncedWithPace { get; set; }
        public bool IsRaceTopDriversAnnouncedWithLapCount { get; set; }
        public bool IsRaceTopDriversAnnouncedWithLapsLeft { get; set; }
        public bool IsRaceLapTrafficAnnounced { get; set; }
        public RaceLapTrafficAnnouncedType RaceLapTrafficAnnouncedType { get; set; }
        public bool IsRaceOverallFinalLapsAnnounced { get; set; }
        public long RaceOverallFinalLapsAnnouncedStartingLap { get; set; }
        public bool IsRaceClockMinutesRemainingAnnounced { get; set; }
        public long RaceClockMinutesRemainingAnnouncedStartingAtMinute { get; set; }
        public bool IsRaceClockAnnounceFifteenSecondIntervals { get; set; }
        public bool IsRaceFinishCountdownSecondsAnnounced { get; set; }
        public long RaceFinishCountdownSecondsAnnouncedStart { get; set; }
        public bool IsRaceDriverAnnouncedOnFinish { get; set; }
        public long RaceDriverAnnouncedOnFinishTypeID { get; set; }
        public bool IsRaceFinishingTimesAnnounced { get; set; }
        public bool IsRaceDriversFinishedAnnounced { get; set; }
        public bool IsRaceCompleteAnnounced { get; set; }
        /// <summary>
        /// There are three fixed custom announcement slots, each a flag plus nullable text with no
        /// StringLength attribute, so the text length is left to the column mapping.
        /// </summary>
        public bool IsCustomAnnouncement1Announced { get; set; }
        public string? CustomAnnouncement1 { get; set; }
        public bool IsCustomAnnouncement2Announced { get; set; }
        public string? CustomAnnouncement2 { get; set; }
        public bool IsCustomAnnouncement3Announced { get; set; }
        public string? CustomAnnouncement3 { get; set; }
    }
}
