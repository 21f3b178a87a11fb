/*
 * One CAN frame report: source id, CAN id, data values as ints, and the rtr flag for remote
 * requests.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseCANCAN
{
	public long time { get; set; }
	public int id { get; set; }
	public int canid { get; set; }
	public int[]? data { get; set; }
	public bool rtr { get; set; }
}
