/*
 * Named response kinds with explicit numeric values; Unknown is -1, below all the others.
 */
namespace TorteRex.Decoder.MYLAPSEnhanced.Protocol;

public enum EnhancedResponseType
{
    Unknown = -1,
    Error = 0,
    Time = 10,
    ResendPassing = 13,
    AskVersion = 33,
    SwitchProtocolMode = 37
}
