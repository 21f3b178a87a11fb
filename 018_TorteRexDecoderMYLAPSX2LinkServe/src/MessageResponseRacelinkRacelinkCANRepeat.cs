/*
 * Repeat entry: a CAN id and its sending interval.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseRacelinkRacelinkCANRepeat
{
	public int id { get; set; }
	public int interval { get; set; }
}
