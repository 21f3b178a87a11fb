/*
 * Long-backed FENNELIXSkillLevel values 1 to 11, including Unknown at 10, while zero is unnamed.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum FENNELIXSkillLevel : long
    {
        Clubman = 1,
        Expert = 2,
        Academy = 3,
        Beginner = 4,
        N0_ROOKIE = 5,
        NoPreference = 6,
        Novice = 7,
        PRO = 8,
        PROFESSIONAL = 9,
        Unknown = 10,
        X = 11,
    }
}
