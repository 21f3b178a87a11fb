/*
 * Command whose whole body is a single request string.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendRequest
{
	public string request { get; set; }
}
