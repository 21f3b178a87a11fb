/*
 * Entity for the PracticeSessionTimelineRecord table: a timestamped event on one practice session,
 * tied to its parent by PracticeSessionLID. Flag, light and lane are each nullable, so a record
 * can store any combination of them.
 */
using TorteRex.TimingEngine.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("PracticeSessionTimelineRecord")]
    public class PracticeSessionTimelineRecord
    {
        [Key]
        public long LID { get; set; }
        public long PracticeSessionLID { get; set; }
        public FlagType? FlagType { get; set; }
        public LightType? LightType { get; set; }
        public long? LaneNumber { get; set; }
        public long MicrosecondsUTC { get; set; }

        public virtual PracticeSession PracticeSession { get; set; }
    }
}
