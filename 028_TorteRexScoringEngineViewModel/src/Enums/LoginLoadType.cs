namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// What loads after login: the last race, which is zero and the default, or nothing.
    /// </summary>
    public enum LoginLoadType
    {
        LoadLastRace = 0,
        LoadNothing = 1
    }
}
