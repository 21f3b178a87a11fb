namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// How the lap time is announced each lap (AnnouncerSetting.RaceLapTimeAnnouncedEachLapTypeID).
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum RaceLapTimeAnnouncedEachLapType : long
    {
        FullTime = 1,
        AboveOnly = 2,
        AboveAndBelow = 3
    }
}
