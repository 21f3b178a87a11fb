/*
 * Long-backed printer page sizes numbered 1 to 6 with no aliases.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum PrinterPageSize : long
    {
        Letter = 1,
        Legal = 2,
        A4 = 3,
        Large = 4,
        Medium = 5,
        Small = 6,
    }
}
