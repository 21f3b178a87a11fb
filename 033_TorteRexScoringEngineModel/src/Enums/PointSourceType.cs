namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum PointSourceType : long
    {
        PointScale = 1,
        RoundTypePointsFromEvent = 2,
    }
}
