/*
 * Registration command body, sent under the key registration.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendRegistration
{
	public MessageSendRegistrationRegistration registration { get; set; }
}
