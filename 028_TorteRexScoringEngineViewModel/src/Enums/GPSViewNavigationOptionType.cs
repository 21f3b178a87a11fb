/*
 * Live or replay option of the GPS view; Live is zero.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum GPSViewNavigationOptionType
    {
        Live = 0,
        Replay = 1
    }
}
