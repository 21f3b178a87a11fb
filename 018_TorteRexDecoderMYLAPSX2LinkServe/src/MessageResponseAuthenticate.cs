/*
 * Authentication response: the shared header plus the authenticate result.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseAuthenticate : MessageRepsonseHeader
{
	public MessageResponseAuthenticateAuthenticate authenticate { get; set; }
}
