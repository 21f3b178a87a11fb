/*
 * Baselink response: the shared header plus one baselink object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseBaseLink : MessageRepsonseHeader
{
	public MessageResponseBaseLinkBaseLink baselink { get; set; }
}
