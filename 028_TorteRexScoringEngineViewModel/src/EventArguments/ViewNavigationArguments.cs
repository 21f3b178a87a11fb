/*
 * Names the target view, plus an untyped, nullable options object that goes with the navigation.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class ViewNavigationArguments : EventArgs
    {
        public ScoringEngineViewType ScoringEngineViewType { get; set; }
        public object? ViewNavigationOptions { get; set; }
    }
}
