/*
 * Stores one driver's car details for one race class in the DriverRaceClassCarInformation table.
 * DriverLID and RaceClassLID link the row to Driver and RaceClass, and the manufacturer and
 * chassis-manufacturer references are optional.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("DriverRaceClassCarInformation")]
    public partial class DriverRaceClassCarInformation
    {
        [Key]
        public long LID { get; set; }

        public long DriverLID { get; set; }

        public long RaceClassLID { get; set; }

        /// <summary>
        /// PermanentNumber is text of up to five characters rather than a number, so leading zeros
        /// and letters are kept.
        /// </summary>
        [StringLength(5)]
        public string? PermanentNumber { get; set; }

        /// <summary>
        /// Both colours are required strings of at most nine characters.
        /// </summary>
        [Required]
        [StringLength(9)]
        public string PrimaryColor { get; set; }

        [Required]
        [StringLength(9)]
        public string SecondaryColor { get; set; }
        /// <summary>
        /// The manufacturer IDs are nullable, matching the nullable GlobalManufacturer and
        /// GlobalChassisManufacturer navigation properties below.
        /// </summary>
        public long? GlobalManufacturerID { get; set; }
        public long? GlobalChassisManufacturerID { get; set; }
        public string? ModelName { get; set; }
        public long? ModelYear { get; set; }
        public virtual Driver Driver { get; set; }
        public virtual RaceClass RaceClass { get; set; }
        public virtual GlobalManufacturer? GlobalManufacturer { get; set; }
        public virtual GlobalChassisManufacturer? GlobalChassisManufacturer { get; set; }
    }
}
