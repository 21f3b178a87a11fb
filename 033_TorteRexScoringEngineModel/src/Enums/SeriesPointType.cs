namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum SeriesPointType
    {
        Qualifying = 1,
        FinalResults = 2,
        FinalResult = 3,
        FinalResultsPoints = 4,
        QualifyingPoints = 5,
        QualifyingResult = 6,
    }
}
