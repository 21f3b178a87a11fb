namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// How the top drivers are named when announced (AnnouncerSetting.RaceTopDriversAnnouncedTypeID);
    /// 1 is the driver, as the race screen reads it. Persisted values; keep numbers fixed.
    /// </summary>
    public enum RaceTopDriversAnnouncedType : long
    {
        Driver = 1
    }
}
