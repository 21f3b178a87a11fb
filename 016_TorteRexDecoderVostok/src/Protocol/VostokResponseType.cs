/*
 * Response type codes; Unknown uses -1, which no byte value maps to.
 */
namespace TorteRex.Decoder.Vostok.Protocol;

public enum VostokResponseType
{
    Unknown = -1,
    Error = 0x0,
    Time = 0x0a, // 10
    ResendPassing = 0x0d, // 13
    AskVersion = 0x21, // 33
    SwitchProtocolMode = 0x25, // 37
}
