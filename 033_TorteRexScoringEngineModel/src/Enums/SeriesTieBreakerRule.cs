namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum SeriesTieBreakerRule : long
    {
        BestPositionTotal = 1,
        ThrowoutTotal = 2,
        AverageTimeAheadOfNext = 3,
        LastEventPosition = 4,
    }
}
