/*
 * Outgoing repeat entry: a CAN id and its interval.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendRacelinkRacelinkCANRepeat
{
	public int id { get; set; }
	public int interval { get; set; }
}
