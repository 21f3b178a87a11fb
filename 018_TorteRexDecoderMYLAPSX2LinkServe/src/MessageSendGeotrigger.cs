/*
 * Geotrigger command body, sent under the key line with only an action.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendGeotrigger
{
	public MessageSendLineLine line { get; set; }
}
