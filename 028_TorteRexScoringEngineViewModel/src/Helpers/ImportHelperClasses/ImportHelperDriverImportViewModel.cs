/*
 * Holds one driver row in typed form: the generic import's fields, with the class given as
 * RaceClassName plus RaceClassLID, numbers and registration time typed, and an IsDriverDuplicate
 * flag beside an optional DriverLID. It holds data only.
 */
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses
{
    public class ImportHelperDriverImportViewModel
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string NickName { get; set; }

        public string PhoneticName { get; set; }

        public string TeamName { get; set; }

        public long? Ability { get; set; }

        /// <summary>
        /// Nullable, unlike GenericDriverImport's DriverLID, so a row with no link to an existing
        /// driver holds null.
        /// </summary>
        public long? DriverLID { get; set; }

        /// <summary>
        /// Set independently of DriverLID; nothing in this class keeps the two consistent.
        /// </summary>
        public bool IsDriverDuplicate { get; set; }

        public string RaceClassName { get; set; }

        /// <summary>
        /// Not nullable, so an unresolved class shows as 0 rather than null.
        /// </summary>
        public long RaceClassLID { get; set; }

        /// <summary>
        /// Nullable paid flag: true, false or not given.
        /// </summary>
        public bool? IsPaid { get; set; }

        public string PermanentNumber { get; set; }

        public string PrimaryColor { get; set; }

        public string SecondaryColor { get; set; }

        /// <summary>
        /// Nullable, so a row can have no transponder; GPSTransponderNumber and PillNumber follow
        /// the same rule.
        /// </summary>
        public long? TransponderNumber { get; set; }

        /// <summary>
        /// Not nullable, unlike the other numbers, so a missing car ID reads as 0.
        /// </summary>
        public long CarID { get; set; }

        public long? GPSTransponderNumber { get; set; }

        public long? PillNumber { get; set; }

        /// <summary>
        /// Typed DateTime?, whereas GenericDriverImport keeps this value as a string.
        /// </summary>
        public DateTime? LocalRegisteredDateTime { get; set; }

        public string RegistrationNumber { get; set; }

        public Region? Region { get; set; }

        public string FrameNumber { get; set; }

        public string TireNumber { get; set; }

        public string SponsorName { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        public DateTime? Birthday { get; set; }

        public Gender? Gender { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string CityName { get; set; }

        public string StateName { get; set; }

        public long? StateID { get; set; }

        public string ZipCode { get; set; }

        public string CountryName { get; set; }

        public long? CountryID { get; set; }

        public string Hometown { get; set; }

        public string ManufacturerName { get; set; }

        public long? GlobalManufacturerID { get; set; }

        public string ChassisManufacturerName { get; set; }

        public long? GlobalChassisManufacturerID { get; set; }

        public string ModelName { get; set; }

        public long? ModelYear { get; set; }

        /// <summary>
        /// The FENNELIX fields match GenericDriverImport's types one for one.
        /// </summary>
        public long? FENNELIXNumber { get; set; }

        public FENNELIXRegion? FENNELIXRegion { get; set; }

        public long? FENNELIXDriverRanking { get; set; }

        public FENNELIXFormulaGrade? FENNELIXFormulaGrade { get; set; }

        public FENNELIXSkillLevel? FENNELIXSkillLevel { get; set; }

        public bool? FENNELIXIsYoungJunior { get; set; }

        public bool? FENNELIXIsJunior { get; set; }

        public bool? FENNELIXIsMasters { get; set; }

        public long? EFRAAbility { get; set; }

        public string ClubName { get; set; }

        public string ClubRegion { get; set; }

        public string AmericanMotorcyclistAssociationNumber { get; set; }

        public DateTime? AmericanMotorcyclistAssociationExpirationDate { get; set; }

        public string AcademyOfModelAeronauticsNumber { get; set; }

        public DateTime? AcademyOfModelAeronauticsExpirationDate { get; set; }

        public string HAMCallSign { get; set; }

        public string FAANumber { get; set; }

        public string IJSBANumber { get; set; }

        public string LocalMembershipType { get; set; }

        public string LocalMembershipCode { get; set; }

        public DateTime? LocalMembershipExpirationDate { get; set; }
    }
}
