/*
 * One int CAN id per RaceLink report kind, read from the canids object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseRacelinkRacelinkCANIDs
{
	public int status { get; set; }
	public int version { get; set; }
	public int location { get; set; }
	public int locationext { get; set; }
	/// <summary>
	/// This time field is an int CAN id, unlike the long timestamps used elsewhere.
	/// </summary>
	public int time { get; set; }
}
