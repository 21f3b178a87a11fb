namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Lap split filter by validity, breakout or all; zero matches no member.
    /// </summary>
    public enum LapSplitFilter
    {
        IsValid = 1,
        IsBreakout = 2,
        All = 3
    }
}
