/*
 * RSSI response: the shared header plus an rssi object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseRSSI : MessageRepsonseHeader
{
	public MessageResponseRSSIRSSI rssi { get; set; }
}
