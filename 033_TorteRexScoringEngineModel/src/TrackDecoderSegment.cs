using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    /// <summary>
    /// Same column set as TrackDecoderSector in its own table. A change to one is not reflected in
    /// the other.
    /// </summary>
    [Table("TrackDecoderSegment")]
    public class TrackDecoderSegment
    {
        [Key]
        public long LID { get; set; }

        /// <summary>
        /// Foreign key to Track by EF Core naming convention ("Track" + "LID").
        /// </summary>
        public long TrackLID { get; set; }

        /// <summary>
        /// The passing number of this segment
        /// </summary>
        public long Number { get; set; }

        public string? Name { get; set; }
        public string? Color { get; set; }
        public string? ShortName { get; set; }

        /// <summary>
        /// Whole inches, with no fractional part.
        /// </summary>
        public long LengthInches { get; set; }

        /// <summary>
        /// The decoder that starts this segment
        /// </summary>
        public string? StartDecoderShortName { get; set; }

        /// <summary>
        /// The decoder that ends this segment.  This is optional.  If no end decoder is provided, the segment ends at the end of the track
        /// </summary>
        public string? EndDecoderShortName { get; set; }

        public virtual Track? Track { get; set; }
    }
}
