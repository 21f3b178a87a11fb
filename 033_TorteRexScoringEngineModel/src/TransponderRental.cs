using TorteRex.TimingEngine.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    [Table("TransponderRental")]
    public class TransponderRental
    {
        [Key]
        public long LID { get; set; }

        public TransponderType Type { get; set; }

        /// <summary>
        /// Used for supplied transponders that come with a color number combination that matches the transponder number
        /// </summary>
        public TransponderRentalColor Color { get; set; }

        /// <summary>
        /// Used for supplied transponders that come with a color number combination that matches the transponder number.  Otherwise, this is just an arbitrary number
        /// </summary>
        public long Number { get; set; }
        /// <summary>
        /// Separate from Number: Number is the label shown on the unit, and this is the value the
        /// transponder reports.
        /// </summary>
        public long TransponderNumber { get; set; }
        /// <summary>
        /// Not tied to any rental record here, so it must be set and cleared explicitly.
        /// </summary>
        public bool InUse { get; set; }
    }
}
