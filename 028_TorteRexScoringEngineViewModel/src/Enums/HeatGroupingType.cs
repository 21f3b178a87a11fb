namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Int-backed heat grouping of top drivers; values start at one, zero matches nothing.
    /// </summary>
    public enum HeatGroupingType : int
    {
        TopDriversGroupedTogether = 1,
        TopDriversSpreadAcrossRaces = 2
    }
}
