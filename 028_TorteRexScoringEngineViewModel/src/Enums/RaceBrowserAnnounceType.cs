/*
 * Race browser announcement kinds, one and two; no member is zero.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum RaceBrowserAnnounceType
    {
        Marshalls = 1,
        ComingUp = 2
    }
}
