namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum BracketType : long
    {
        SingleElimination = 1,
        DoubleElimination = 2
    }
}
