using TorteRex.ScoringEngine.Model;
namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Provides helper methods to support cloud integration and synchronization of event, competition, and driver data.
    /// </summary>
    public static partial class CloudHelper
    {
    }
}
