namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum MainLadderFinalSeedingOrder : long
    {
        Position = 1,
        Time = 2,
    }
}
