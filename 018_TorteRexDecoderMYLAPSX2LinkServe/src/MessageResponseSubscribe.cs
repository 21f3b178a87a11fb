/*
 * Subscribe reply: the header plus the subscribed message names, which may be null.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseSubscribe : MessageRepsonseHeader
{
	public string[]? subscribe { get; set; }
}
