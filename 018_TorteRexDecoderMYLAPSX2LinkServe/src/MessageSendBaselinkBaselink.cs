/*
 * Baselink command: an action applied to the BaseLink with this id.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendBaselinkBaselink
{
	public string action { get; set; }
	public int id { get; set; }
}
