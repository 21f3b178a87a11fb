/*
 * Flag response: the shared header plus a flag object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseFlag : MessageRepsonseHeader
{
	public MessageResponseFlagFlag flag { get; set; }
}
