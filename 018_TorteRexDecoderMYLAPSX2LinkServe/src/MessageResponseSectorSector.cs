/*
 * Sector reply, for example to sendallsectors; list may be null.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseSectorSector
{
	public string action { get; set; }
	public MessageResponseSectorSectorListItem[]? list { get; set; }
}
