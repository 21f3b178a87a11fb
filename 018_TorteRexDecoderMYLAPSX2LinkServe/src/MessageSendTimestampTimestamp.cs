/*
 * Has no members, so it is written as an empty JSON object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendTimestampTimestamp
{
}
