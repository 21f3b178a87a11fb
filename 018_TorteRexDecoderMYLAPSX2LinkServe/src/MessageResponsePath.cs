/*
 * Path reply wrapper; unlike most responses, it has no header fields.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponsePath
{
	public MessageResponsePathPath path { get; set; }
}
