/*
 * Welcome response: the shared header plus a welcome object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseWelcome : MessageRepsonseHeader
{
	public MessageResponseWelcomeWelcome welcome { get; set; }
}
