/*
 * Event data naming the edited race by its RaceLID.
 */
namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class RaceEditChangeArguments : EventArgs
    {
        public long RaceLID { get; set; }
    }
}
