namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum BumpUpsType : long
    {
        AfterAllMainsComplete = 1,
        AfterFirstMainComplete = 2,
    }
}
