namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum CameraSwitchTriggerType : long
    {
        AverageLap = 1,
        SectorNumber = 2,
        ByPercentageFromAverage = 3,
        BySectorNumber = 4,
        None = 5,
        Percent = 6,
        Sector = 7,
        Time = 8,
        Unknown = 9,
        XMLTrigger = 10,
    }
}
