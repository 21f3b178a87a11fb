/*
 * Holds one driver row from a generic import with many values still as text: names, team, class
 * name, numbering, contact, address, vehicle, FENNELIX and membership fields.
 * ImportHelperDriverImportViewModel carries the same set with several of these typed, so moving a
 * row across means converting them.
 */
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses
{
    public class GenericDriverImport
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string NickName { get; set; }

        public string PhoneticName { get; set; }

        public string TeamName { get; set; }

        public long? Ability { get; set; }

        /// <summary>
        /// A class name only; the view model pairs RaceClassName with a RaceClassLID, so the LID
        /// has to be found from this name on the way across.
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// Nullable, so it has three states: paid, unpaid or not given.
        /// </summary>
        public bool? IsPaid { get; set; }

        public string PermanentNumber { get; set; }

        public string PrimaryColor { get; set; }

        public string SecondaryColor { get; set; }

        /// <summary>
        /// TransponderNumber, CarID, GPSTransponderNumber and PillNumber are strings here but long
        /// or long? in the view model, so each needs parsing, and empty or non-numeric text needs
        /// handling.
        /// </summary>
        public string TransponderNumber { get; set; }

        public string CarID { get; set; }

        public string GPSTransponderNumber { get; set; }

        public string PillNumber { get; set; }

        /// <summary>
        /// Text here, but a DateTime? in the view model.
        /// </summary>
        public string LocalRegisteredDateTime { get; set; }

        public string RegistrationNumber { get; set; }

        public Region? Region { get; set; }

        public string FrameNumber { get; set; }

        public string TireNumber { get; set; }

        /// <summary>
        /// A plain long that defaults to 0, while the view model's DriverLID is nullable.
        /// </summary>
        public long DriverLID { get; set; }

        public string SponsorName { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        public DateTime? Birthday { get; set; }

        public Gender? Gender { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string CityName { get; set; }

        public string StateName { get; set; }

        /// <summary>
        /// StateID and CountryID are nullable and sit alongside the StateName and CountryName text.
        /// </summary>
        public long? StateID { get; set; }

        public string ZipCode { get; set; }

        public string CountryName { get; set; }

        public long? CountryID { get; set; }

        public string ManufacturerName { get; set; }

        public long? GlobalManufacturerID { get; set; }

        public string ChassisManufacturerName { get; set; }

        public long? GlobalChassisManufacturerID { get; set; }

        public string ModelName { get; set; }

        public long? ModelYear { get; set; }

        public string Hometown { get; set; }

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
