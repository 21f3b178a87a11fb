namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum SwitchRoundBehavior : long
    {
        SameRace = 1,
        FirstRace = 2,
        GoToFirstRace = 3,
        RandomRoundUpdateRace = 4,
    }
}
