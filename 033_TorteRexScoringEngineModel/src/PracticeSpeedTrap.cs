/*
 * Entity for the PracticeSpeedTrap table: one speed reading within a practice session, joined to
 * its parent by PracticeSessionLID. It carries the trap number, speed, timestamp, the start and
 * finish lap numbers, and validity and edit flags.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("PracticeSpeedTrap")]
    public class PracticeSpeedTrap
    {
        [Key]
        public long LID { get; set; }
        public long PracticeSessionLID { get; set; }
        public bool IsEdited { get; set; }
        public bool IsValid { get; set; }
        public long MicrosecondsUTC { get; set; }
        public long SpeedTrapNumber { get; set; }
        public decimal SpeedTrapKPH { get; set; }
        public long LapNumberStart { get; set; }
        public long LapNumberFinish { get; set; }

        public virtual PracticeSession PracticeSession { get; set; }
    }
}
