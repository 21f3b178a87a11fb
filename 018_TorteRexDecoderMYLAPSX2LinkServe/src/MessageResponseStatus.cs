/*
 * Status response: the shared header plus a status object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseStatus : MessageRepsonseHeader
{
	public MessageResponseStatusStatus status { get; set; }
}
