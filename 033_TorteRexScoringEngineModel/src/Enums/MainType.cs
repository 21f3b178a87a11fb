namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum MainType : long
    {
        Letter = 1,
        Ladder = 2,
        Bracket = 3,
    }
}
