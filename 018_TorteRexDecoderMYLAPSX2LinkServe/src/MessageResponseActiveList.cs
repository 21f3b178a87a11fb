/*
 * Active-list response: the shared header plus an activelist object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseActiveList : MessageRepsonseHeader
{
	public MessageResponseActiveListActiveList activelist { get; set; }
}
