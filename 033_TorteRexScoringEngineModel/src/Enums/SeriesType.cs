namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum SeriesType : long
    {
        Driver = 1,
        Manufacturer = 2,
        Basic = 3,
        DriverPoints = 4,
        Event = 5,
        ManufactureePoints = 6,
        SeriesAggregate = 7,
        SingleClass = 8,
        Cars = 9,
        Motorbikes = 10,
    }
}
