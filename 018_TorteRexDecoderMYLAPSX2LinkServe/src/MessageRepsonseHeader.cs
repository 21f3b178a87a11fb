/*
 * Common base for response messages: the id of the client the message concerns and the message
 * type, read from the top-level JSON keys.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageRepsonseHeader
{
	public int clientid { get; set; }
	public MessageType msg { get; set; }
}
