/*
 * Event data telling whether the reports overlay should be shown.
 */
namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class ReportNavigationArguments : EventArgs
    {
        public bool ShowReportsOverlay { get; set; }
    }
}
