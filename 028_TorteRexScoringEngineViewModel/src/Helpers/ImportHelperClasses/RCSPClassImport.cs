namespace TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses
{
    /// <summary>
    /// Class row from RCSP data paired with its local race class.
    /// </summary>
    public class RCSPClassImport
    {
        /// <summary>
        /// This is the class name
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// This is the class ID from RCSP Data
        /// </summary>
        public int classID { get; set; }

        /// <summary>
        /// This is for the payment status from the RCSP drivers
        /// </summary>
        public bool? IsPaid { get; set; }

        /// <summary>
        /// This is the TorteRex RaceClass LID
        /// </summary>
        public long TorteRexLID { get; set; }
    }
}
