namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Values are saved settings, so renumbering would change the rule chosen by existing data.
    /// </summary>
    public enum BracketLastMainResultTieBreakerRule : long
    {
        SingleRace = 1,
        CalneVoChaseTheAce = 2,
        CalneVoChaseTheAceNoIronman = 3,
        SingleRaceWithReset = 4,
    }
}
