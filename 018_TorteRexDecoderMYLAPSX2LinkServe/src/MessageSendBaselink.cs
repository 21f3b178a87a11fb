/*
 * Baselink command body, sent under the key baselink.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendBaselink
{
	public MessageSendBaselinkBaselink baselink { get; set; }
}
