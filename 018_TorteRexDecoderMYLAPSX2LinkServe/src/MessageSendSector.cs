/*
 * Sector command body, sent under the key sector.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendSector
{
	public MessageSendSectorSector sector { get; set; }
}
