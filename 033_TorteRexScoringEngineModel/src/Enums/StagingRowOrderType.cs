namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum StagingRowOrderType : long
    {
        LeftToRight = 1,
        RightToLeft = 2,
    }
}
