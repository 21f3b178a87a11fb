/*
 * GPS response: the shared header plus a gps object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseGPS : MessageRepsonseHeader
{
	public MessageResponseGPSGPS gps { get; set; }
}
