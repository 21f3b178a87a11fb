/*
 * Server response: the shared header plus the server address string.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseServer : MessageRepsonseHeader
{
	public string server { get; set; }
}
