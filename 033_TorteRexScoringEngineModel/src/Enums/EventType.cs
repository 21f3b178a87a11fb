namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum EventType : long
    {
        QualifyToMain = 1,
        BestQualifierCombinedClasses = 2,
        BestQualifierPerClass = 3,
        OpenPractice = 4,
    }
}
