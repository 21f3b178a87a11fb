/*
 * Global-flag response: the shared header plus a globalflag object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseGlobalFlag : MessageRepsonseHeader
{
	public MessageResponseGlobalFlagGlobalFlag globalflag { get; set; }
}
