using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    /// <summary>
    /// Sector rows belong to one track through TrackLID. The decoder short names are plain strings
    /// with no foreign key, so renaming a decoder does not update them.
    /// </summary>
    [Table("TrackDecoderSector")]
    public class TrackDecoderSector
    {
        [Key]
        public long LID { get; set; }

        /// <summary>
        /// EF Core's naming convention ("Track" + "LID") makes this the foreign key for the Track
        /// navigation, so renaming either breaks the link.
        /// </summary>
        public long TrackLID { get; set; }

        /// <summary>
        /// The passing number of this sector
        /// </summary>
        public long Number { get; set; }

        public string? Name { get; set; }
        public string? Color { get; set; }
        public string? ShortName { get; set; }

        /// <summary>
        /// Whole inches, stored as a 64-bit integer, so fractions of an inch are dropped.
        /// </summary>
        public long LengthInches { get; set; }

        /// <summary>
        /// The decoder that starts this sector
        /// </summary>
        public string? StartDecoderShortName { get; set; }

        /// <summary>
        /// The decoder that ends this sector.  This is optional.  If no end decoder is provided, the segment ends at the end of the track
        /// </summary>
        public string? EndDecoderShortName { get; set; }

        public virtual Track? Track { get; set; }
    }
}
