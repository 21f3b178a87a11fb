/*
 * Long-backed values 1, 2 and 4, where GoToFirstRace aliases FirstRace.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum SwitchRoundBehavior : long
    {
        SameRace = 1,
        FirstRace = 2,
        GoToFirstRace = FirstRace,
        RandomRoundUpdateRace = 4,
    }
}
