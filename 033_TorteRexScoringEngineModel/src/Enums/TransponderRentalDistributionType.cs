namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum TransponderRentalDistributionType : long
    {
        PerRace = 1,
        PerEvent = 2,
    }
}
