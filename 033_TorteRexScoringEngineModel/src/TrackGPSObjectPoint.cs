/*
 * Stores one longitude and latitude vertex of a TrackGPSObject in its own table, linked back
 * through TrackGPSObjectLID and the TrackGPSObject navigation.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    [Table("TrackGPSObjectPoint")]
    public class TrackGPSObjectPoint
    {
        [Key]
        public long LID { get; set; }

        /// <summary>
        /// Foreign key holding the owning object's LID.
        /// </summary>
        public long TrackGPSObjectLID { get; set; }

        public double Longitude { get; set; }

        public double Latitude { get; set; }
        
        public virtual TrackGPSObject? TrackGPSObject { get; set; }
    }
}
