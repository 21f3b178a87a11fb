namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum CalneVoRaceType : long
    {
        Standard = 1,
        GlobalQualifier = 2,
    }
}
