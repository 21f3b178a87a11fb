/*
 * Announce-list response: the shared header plus an announcelist object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseAnnounceList : MessageRepsonseHeader
{
	public MessageResponseAnnounceListAnnounceList announcelist { get; set; }
}
