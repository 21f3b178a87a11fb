/*
 * Entity for the PracticeSetting table, holding practice configuration: session and switch
 * lengths, lap and speed rules, idle close, lap limit and display layout. Several fields share
 * names and types with PracticeSession's per-session fields, though no relationship between them
 * is declared here.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("PracticeSetting")]
    public class PracticeSetting
    {
        [Key]
        public long LID { get; set; }
        public bool IsRunningControlledPractice { get; set; }
        /// <summary>
        /// Lengths are whole seconds in longs; for example, 600 is a ten-minute session.
        /// </summary>
        public long SessionLengthSeconds { get; set; }
        public long SessionSwitchLengthSeconds { get; set; }
        public bool IsClosePracticeSessionsWhenSwitchEnds { get; set; }
        public StartType StartType { get; set; }
        public LapMode LapMode { get; set; }
        public decimal MinimumLapTimeSeconds { get; set; }
        public decimal MaximumLapTimeSeconds { get; set; }
        public bool IsSpeedTrapMaximumEnabled { get; set; }
        public decimal SpeedTrapMaximumSpeedKPH { get; set; }
        public bool IsGPSSpeedDisqualifyEnabled { get; set; }
        public decimal GPSSpeedDisqualifyKPH { get; set; }
        public long PaceTimeMinutes { get; set; }
        public long ExceededTimeMinutes { get; set; }
        public PracticeDisplayMode PracticeDisplayMode { get; set; }
        public bool IsUsingPermanentCarNumbers { get; set; }
        public long RowsDisplayed { get; set; }
        /// <summary>
        /// One DisplayBoxType per display box, each set independently.
        /// </summary>
        public DisplayBoxType DisplayBox1Type { get; set; }
        public DisplayBoxType DisplayBox2Type { get; set; }
        public DisplayBoxType DisplayBox3Type { get; set; }
        /// <summary>
        /// The idle-close flag and seconds are separate columns, like the lap-limit pair below, so
        /// a seconds value is kept while its flag is off.
        /// </summary>
        public bool IsDriverIdleClose { get; set; }
        public long DriverIdleCloseSeconds { get; set; }
        public bool IsLapLimit { get; set; }
        public long LapLimitCount { get; set; }
    }
}
