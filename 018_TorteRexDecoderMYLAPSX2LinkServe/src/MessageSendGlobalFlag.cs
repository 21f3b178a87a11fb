/*
 * Global-flag command body, sent under the key globalflag.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendGlobalFlag
{
	public MessageSendGlobalFlagGlobalFlag globalflag { get; set; }
}
