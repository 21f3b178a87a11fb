namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum RaceInformationAnnouncementType : long
    {
        RaceNumberClassNameHeatNumber = 1,
        RaceNumber = 2
    }
}
