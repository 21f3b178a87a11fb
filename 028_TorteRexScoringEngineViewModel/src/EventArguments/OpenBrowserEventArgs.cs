/*
 * Event data holding the optional URL to open in a browser.
 */
namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class OpenBrowserEventArgs : EventArgs
    {
        public string? URL { get; set; }
    }
}
