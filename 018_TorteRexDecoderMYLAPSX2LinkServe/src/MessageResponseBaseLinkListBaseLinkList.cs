/*
 * Reply to BaseLink discovery, with a timestamp; list may be null, so callers check it before
 * iterating.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseBaseLinkListBaseLinkList
{
	public string action { get; set; }
	public MessageResponseBaseLinkListBaseLinkListListItem[]? list { get; set; }
	public long time { get; set; }
}
