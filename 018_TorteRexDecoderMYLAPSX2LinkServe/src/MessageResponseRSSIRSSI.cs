/*
 * Signal-strength sample: timestamp, id, rssi value and bid.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseRSSIRSSI
{
	public long time { get; set; }
	public int id { get; set; }
	public int rssi { get; set; }
	public int bid { get; set; }
}
