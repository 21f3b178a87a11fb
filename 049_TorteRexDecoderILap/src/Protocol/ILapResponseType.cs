/*
 * Numeric response codes read from field 3 of decoder responses.
 */
namespace TorteRex.Decoder.ILap.Protocol
{
    public enum ILapResponseType
    {
        Unknown = -1,
        Error = 0x00,
        TimeReset = 0x0B,
        AskVersion = 0x21,
        SwitchProtocolMode = 0x25
    }
}
