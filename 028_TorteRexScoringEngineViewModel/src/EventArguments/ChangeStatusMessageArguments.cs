namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    /// <summary>
    /// Event data for a status message change, with on and connected flags.
    /// </summary>
    public class ChangeStatusMessageArguments : EventArgs
    {
        public bool IsOn { get; set; }
        public bool IsConnected { get; set; }
    }
}
