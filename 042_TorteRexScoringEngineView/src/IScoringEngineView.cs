/*
 * Declares view operations for navigating in with an options object, refreshing, and navigating
 * away.
 */
namespace TorteRex.ScoringEngine.View 
{
    public interface IScoringEngineView
    {
        void NavigateTo(object viewNavigationOptions);
        void RefreshTo();
        void NavigateAway();
    }
}
