namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Race timeline split filters, zero to two, with StartTriggerOnly as the default.
    /// </summary>
    public enum RaceTimelineFilterType
    {
        StartTriggerOnly = 0,
        LapCounterOnly = 1,
        AllSplits = 2
    }
}
