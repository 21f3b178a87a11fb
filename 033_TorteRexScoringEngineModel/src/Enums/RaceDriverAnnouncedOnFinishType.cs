namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// What is announced for a driver crossing the finish (AnnouncerSetting.RaceDriverAnnouncedOnFinishTypeID).
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum RaceDriverAnnouncedOnFinishType : long
    {
        Name = 1,
        CarNumber = 2,
        DriverName = Name
    }
}
