/*
 * Path reply, for example to sendpath; list may be null.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponsePathPath
{
	public string action { get; set; }
	public MessageResponsePathPathListItem[]? list { get; set; }
}
