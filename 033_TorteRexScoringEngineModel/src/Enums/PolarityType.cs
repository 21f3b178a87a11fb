namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// NotSet is 1, not zero.
    /// </summary>
    public enum PolarityType : long
    {
        NotSet = 1,
        Left = 2,
        Right = 3,
    }
}
