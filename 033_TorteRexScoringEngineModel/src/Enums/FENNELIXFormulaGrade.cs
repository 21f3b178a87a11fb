/*
 * Long-backed grades F1 to F5, valued 1 to 5.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum FENNELIXFormulaGrade : long
    {
        F1 = 1,
        F2 = 2,
        F3 = 3,
        F4 = 4,
        F5 = 5,
    }
}
