/*
 * Active-list command: an action and an optional list of ids.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendActiveListActiveList
{
	public string action { get; set; }
	public int[]? list { get; set; }
}
