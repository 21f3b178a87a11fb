/*
 * Timestamp command body, sent under the key timestamp.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendTimestamp
{
	public MessageSendTimestampTimestamp timestamp { get; set; }
}
