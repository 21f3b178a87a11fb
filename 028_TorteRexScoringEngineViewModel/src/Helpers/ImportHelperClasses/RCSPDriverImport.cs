namespace TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses
{
    /// <summary>
    /// Driver row from RCSP data; classID links it to an RCSPClassImport.
    /// </summary>
    public class RCSPDriverImport
    {
        /// <summary>
        /// This is the class name that the driver fits into
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// This is the class ID that the driver fits into from RCSP Data
        /// </summary>
        public int classID { get; set; }
        /// <summary>
        /// This is the transponder number
        /// </summary>
        public long? transponder { get; set; }
        /// <summary>
        /// This is the driver ID from RCSP Data
        /// </summary>
        public int DriverID { get; set; }
        /// <summary>
        /// This is the RaceClass LID for the driver's class
        /// </summary>
        public long TorteRexLID { get; set; }
        /// <summary>
        /// This is the last name
        /// </summary>
        public string LastName { get; set; }
        /// <summary>
        /// This is the first name
        /// </summary>
        public string FirstName { get; set; }
    }
}
