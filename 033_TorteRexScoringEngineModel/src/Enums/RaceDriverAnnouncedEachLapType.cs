namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// What is announced for a driver each lap of a race (AnnouncerSetting.RaceDriverAnnouncedEachLapTypeID).
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum RaceDriverAnnouncedEachLapType : long
    {
        Name = 1,
        CarNumber = 2,
        DriverName = Name,
        DriverCarNumber = CarNumber
    }
}
