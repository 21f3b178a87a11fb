namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep the numbers stable.
    /// </summary>
    public enum FENNELIXSkillLevel : long
    {
        Clubman = 1,
        Expert = 2,
    }
}
