/*
 * One imported entry: order number, IsValid flag, class LID, CalneVo pilot ID and name as read,
 * split names, and nullable driver and registration LIDs.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses
{
    public class CalneVoIOImport
    {
        public long RaceEntryOrderNumber { get; set; }

        public bool IsValid { get; set; }

        public long RaceClassLID { get; set; }

        public long? DriverImportCalneVoPilotID { get; set; }

        public string DriverImportName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string NickName { get; set; }

        public long? DriverLID { get; set; }

        public long? EventRegistrationLID { get; set; }
    }
}
