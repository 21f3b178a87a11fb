/*
 * Authenticate command body, sent under the key authenticate.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendAuthenticate
{
	public MessageSendAuthenticateAuthenticate authenticate { get; set; }
}
