/*
 * Sector reply wrapper; it has no header fields.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseSector
{
	public MessageResponseSectorSector sector { get; set; }
}
