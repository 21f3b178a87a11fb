namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum BracketRoundType : long
    {
        Winners = 1,
        Losers = 2,
    }
}
