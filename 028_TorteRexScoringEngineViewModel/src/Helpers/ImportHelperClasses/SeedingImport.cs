/*
 * One imported seeding row: position, external IDs (PGID, CalneVoPilotID), names, class name and
 * result text, plus nullable driver, class and registration LIDs.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses
{
    public class SeedingImport
    {
        public long Position { get; set; }

        public long? PGID { get; set; }

        public long? CalneVoPilotID { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string RaceClassName { get; set; }

        public string Result { get; set; }

        public long? DriverLID { get; set; }

        public long? RaceClassLID { get; set; }

        public long? EventRegistrationLID { get; set; }
    }
}
