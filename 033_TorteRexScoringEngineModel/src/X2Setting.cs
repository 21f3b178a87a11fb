/*
 * Entity holding connection settings for a server and a link server. Each has an on switch, an IP
 * address, credentials, an adjusted-time option and a flag-call option. The link server also has
 * automatic race link activation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    [Table("X2Setting")]
    public class X2Setting
    {
        [Key]
        public long LID { get; set; }

        public bool ServerIsOn { get; set; }
        /// <summary>
        /// The fifteen-character cap matches the longest dotted IPv4 address, 255.255.255.255.
        /// </summary>
        [StringLength(15)]
        public string? ServerIPAddress { get; set; }
        [StringLength(255)]
        public string? ServerUsername { get; set; }
        [StringLength(255)]
        public string? ServerPassword { get; set; }
        public bool ServerIsUsingAdjustedTime { get; set; }

        public bool LinkServerIsOn { get; set; }
        public bool ServerIsFlagCallsAllowed { get; set; }
        [StringLength(15)]
        public string? LinkServerIPAddress { get; set; }
        [StringLength(255)]
        public string? LinkServerUsername { get; set; }
        [StringLength(255)]
        public string? LinkServerPassword { get; set; }
        public bool LinkServerIsUsingAdjustedTime { get; set; }
        public bool LinkServerIsFlagCallsAllowed { get; set; }
        public bool LinkServerIsAutomaticRaceLinkActivation { get; set; }
    }
}
