/*
 * Active-list command body, sent under the key activelist.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendActiveList
{
	public MessageSendActiveListActiveList activelist { get; set; }
}
