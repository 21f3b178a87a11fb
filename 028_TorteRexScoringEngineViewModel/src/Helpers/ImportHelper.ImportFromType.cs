namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ImportHelper
    {
        /// <summary>
        /// The file kinds the event registration import reads, held by the import screen as an int
        /// ID: the generic CSV, ROAR and RC Scoring Pro exports.
        /// </summary>
        public enum ImportFromType
        {
            Generic = 0,
            Roar = 1,
            RCScoringPro = 2
        }
    }
}
