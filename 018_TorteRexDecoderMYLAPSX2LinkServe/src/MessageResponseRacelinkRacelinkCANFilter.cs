/*
 * CAN filter pair: an id and a mask.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseRacelinkRacelinkCANFilter
{
	public int id { get; set; }
	public int mask { get; set; }
}
