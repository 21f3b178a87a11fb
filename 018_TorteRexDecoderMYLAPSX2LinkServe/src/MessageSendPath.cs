/*
 * Path command body, sent under the key path.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendPath
{
	public MessageSendPathPath path { get; set; }
}
