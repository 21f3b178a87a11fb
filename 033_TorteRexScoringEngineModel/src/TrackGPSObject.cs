/*
 * Entity Framework Core entity for a drawn object on a track's map, stored in the TrackGPSObject
 * table. It links to its Track through TrackLID and to its outline through the TrackGPSObjectPoint
 * rows in TrackGPSObjectPoints.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    [Table("TrackGPSObject")]
    public class TrackGPSObject
    {
        public TrackGPSObject()
        {
            // Starting with an empty set lets callers add points to a new object without a null
            // check; EF Core fills this collection when it loads the points.
            TrackGPSObjectPoints = new HashSet<TrackGPSObjectPoint>();
        }

        [Key]
        public long LID { get; set; }

        public long TrackLID { get; set; }

        public string? Name { get; set; }

        public TrackGPSObjectType Type { get; set; }

        [Required]
        [StringLength(7)]
        public string? Color { get; set; }

        public double Thickness { get; set; }

        public double Opacity { get; set; }

        public long? TransponderNumber { get; set; }

        public bool IsX2LinkManagerGeoLine { get; set; }
        
        public bool IsSpeedTrapAlarm { get; set; }
        
        public TimingEngine.Enums.FlagType? FlagType { get; set; }


        public virtual Track? Track { get; set; }
        public virtual ICollection<TrackGPSObjectPoint> TrackGPSObjectPoints { get; set; }
    }
}
