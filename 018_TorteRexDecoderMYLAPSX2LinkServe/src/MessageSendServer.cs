/*
 * Command body holding a single server address string.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendServer
{
	public string server { get; set; }
}
