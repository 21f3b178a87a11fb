namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum CombinedClassesTieBreakerRule : long
    {
        OffRoad = 1,
        OnRoad = 2,
    }
}
