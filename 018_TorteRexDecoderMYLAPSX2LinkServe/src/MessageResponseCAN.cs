/*
 * CAN response: the shared header plus a can object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseCAN : MessageRepsonseHeader
{
	public MessageResponseCANCAN can { get; set; }
}
