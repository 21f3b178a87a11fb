/*
 * Result of a GPS map check: a validity flag and an accompanying message.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers.GPSMapHelperClasses
{
    public class GPSMapHelperResult
    {
        public bool IsValid { get; set; }

        public string Message { get; set; }
    }
}
