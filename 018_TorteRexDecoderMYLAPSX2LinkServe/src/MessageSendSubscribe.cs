/*
 * Subscribe command: the message names to receive, which may be null.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendSubscribe
{
	public string[]? subscribe { get; set; }
}
