namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum SeriesType : long
    {
        Driver = 1,
        Manufacturer = 2,
        Cars = 3,
        Motorbikes = 4,
    }
}
