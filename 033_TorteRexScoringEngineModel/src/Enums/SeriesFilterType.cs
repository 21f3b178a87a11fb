namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum SeriesFilterType
    {
        RaceClass = 1,
        Region = 2,
        FENNELIXSkillLevel = 3,
        FENNELIXIsYoungJunior = 4,
        FENNELIXIsJunior = 5,
        FENNELIXIsMasters = 6
    }
}
