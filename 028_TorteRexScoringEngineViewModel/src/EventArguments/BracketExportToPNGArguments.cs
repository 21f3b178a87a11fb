/*
 * Event data carrying the optional target path for a bracket PNG export.
 */
namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class BracketExportToPNGArguments : EventArgs
    {
        public string? Path { get; set; }
    }
}
