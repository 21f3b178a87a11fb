/*
 * Long-backed values 1 and 2, so an unset zero matches neither.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum Gender : long
    {
        Male = 1,
        Female = 2,
    }
}
