/*
 * Long-backed polarity values 1 to 6, with NotSet at 1 rather than 0.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum PolarityType : long
    {
        NotSet = 1,
        Left = 2,
        Right = 3,
        Normal = 4,
        Positive = 5,
        Unknown = 6,
    }
}
