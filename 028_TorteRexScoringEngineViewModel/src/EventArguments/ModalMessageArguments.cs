/*
 * Event data for a modal message: optional message text and title.
 */
namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class ModalMessageArguments : EventArgs
    {
        public string? Message { get; set; }
        public string? Title { get; set; }
    }
}
