namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum DriverDisplayType : long
    {
        Driver = 1,
        Pilot = 2,
        Rider = 3,
    }
}
