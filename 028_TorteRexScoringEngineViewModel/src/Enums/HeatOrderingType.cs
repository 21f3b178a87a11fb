namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Int-backed heat order, one for LowestToHighest, two for HighestToLowest; zero matches
    /// nothing.
    /// </summary>
    public enum HeatOrderingType : int
    {
        LowestToHighest = 1,
        HighestToLowest = 2
    }
}
