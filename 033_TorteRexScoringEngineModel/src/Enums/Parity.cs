/*
 * Int-backed parity values 0 to 4, numbered like System.IO.Ports.Parity.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum Parity
    {
        None = 0,
        Odd = 1,
        Even = 2,
        Mark = 3,
        Space = 4,
    }
}
