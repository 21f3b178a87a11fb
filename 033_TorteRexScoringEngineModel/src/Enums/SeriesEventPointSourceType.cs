namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum SeriesEventPointSourceType
    {
        Series = 1,
        Event = 2,
    }
}
