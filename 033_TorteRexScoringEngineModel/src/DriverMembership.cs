/*
 * Holds a driver's membership and license details in the DriverMembership table, linked to Driver
 * through DriverLID. The FENNELIX fields cover a number, region, ranking, grade, skill level and
 * age-group flags. Other fields hold an EFRA ability, club name and region, several organisation
 * numbers with expiry dates, HAM call sign, FAA and IJSBA numbers, and a generic Type, Code and
 * ExpirationDate.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("DriverMembership")]
    public partial class DriverMembership
    {
        [Key]
        public long LID { get; set; }

        public long DriverLID { get; set; }

        public long? FENNELIXNumber { get; set; }
        public FENNELIXRegion? FENNELIXRegion { get; set; }
        public long? FENNELIXDriverRanking { get; set; }
        public FENNELIXFormulaGrade? FENNELIXFormulaGrade { get; set; }
        /// <summary>
        /// Unlike the nullable region and grade, FENNELIXSkillLevel is non-nullable, so every row
        /// has a skill level value even when FENNELIXNumber is null.
        /// </summary>
        public FENNELIXSkillLevel FENNELIXSkillLevel { get; set; }
        /// <summary>
        /// The three age-group flags are independent, and nothing here limits how many can be true
        /// at once.
        /// </summary>
        public bool FENNELIXIsYoungJunior { get; set; }
        public bool FENNELIXIsJunior { get; set; }
        public bool FENNELIXIsMasters { get; set; }
        public long? EFRAAbility { get; set; }
        [StringLength(100)]
        public string? ClubName { get; set; }
        [StringLength(50)]
        public string? ClubRegion { get; set; }
        [StringLength(50)]
        public string? AmericanMotorcyclistAssociationNumber { get; set; }
        public DateTime? AmericanMotorcyclistAssociationExpirationDate { get; set; }
        [StringLength(50)]
        public string? AcademyOfModelAeronauticsNumber { get; set; }
        public DateTime? AcademyOfModelAeronauticsExpirationDate { get; set; }
        /// <summary>
        /// Call sign and FAA number are capped at 12 characters, while the other membership numbers
        /// allow 50.
        /// </summary>
        [StringLength(12)]
        public string? HAMCallSign { get; set; }
        [StringLength(12)]
        public string? FAANumber { get; set; }
        [StringLength(50)]
        public string? IJSBANumber { get; set; }
        [StringLength(50)]
        public string? Type { get; set; }
        [StringLength(20)]
        public string? Code { get; set; }
        public DateTime? ExpirationDate { get; set; }

        public virtual Driver Driver { get; set; }
    }
}
