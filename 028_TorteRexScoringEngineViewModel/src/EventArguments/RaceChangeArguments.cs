/*
 * Names a race to switch to by RoundLID and RaceLID; ChangeInSameThread defaults to false.
 */
namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class RaceChangeArguments : EventArgs
    {
        public long RoundLID { get; set; }
        public long RaceLID { get; set; }
        public bool ChangeInSameThread { get; set; } = false;
    }
}
