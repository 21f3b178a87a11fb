/*
 * Each CloudSync row pairs a UTC timestamp with a required CloudSyncType and a RowLID value.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("CloudSync")]
    public class CloudSync
    {
        [Key] public long LID { get; set; }

        /// <summary>
        /// A DateTime property does not enforce its Kind, so the UTC meaning depends on callers
        /// setting a UTC value.
        /// </summary>
        public DateTime UTCDateTime { get; set; }

        [Required]
        public CloudSyncType Type { get; set; }
        public long RowLID { get; set; }
    }
}
