namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Listed by race order, not number; Seeding is 7.
    /// </summary>
    public enum RoundType : long
    {
        Practice = 1,
        Seeding = 7,
        Qualifying = 2,
        SuperPole = 5,
        LastChanceQualifier = 6,
        Main = 3,
    }
}
