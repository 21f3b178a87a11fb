/*
 * Persists broadcast options to the BroadcastSetting table: auto-start, syncing during racing, and
 * a GPS update period in milliseconds.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("BroadcastSetting")]
    public class BroadcastSetting
    {
        [Key] public long LID { get; set; }

        public bool IsAutoStart { get; set; }
        public bool IsSyncingDuringRacing { get; set; }
        public long GPSUpdateMilliseconds { get; set; }
    }
}
