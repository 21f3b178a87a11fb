/*
 * Timestamp payload: a user clock value and the most recent time, both 64-bit.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseTimestampTimestamp
{
	public long user { get; set; }
	public long time { get; set; }
}
