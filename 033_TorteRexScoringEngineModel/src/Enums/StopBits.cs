/*
 * Int-backed stop bit settings 0 to 3, numbered like System.IO.Ports.StopBits.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum StopBits
    {
        None = 0,
        One = 1,
        Two = 2,
        OnePointFive = 3,
    }
}
