/*
 * Timestamp response: the shared header plus a timestamp object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseTimestamp : MessageRepsonseHeader
{
	public MessageResponseTimestampTimestamp timestamp { get; set; }
}
