/*
 * Outgoing CAN ids, one per RaceLink report kind, sent inside canids.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendRacelinkRacelinkCANIDs
{
	public int status { get; set; }
	public int version { get; set; }
	public int location { get; set; }
	public int locationext { get; set; }
	/// <summary>
	/// time is an int id field, not a timestamp.
	/// </summary>
	public int time { get; set; }
}
