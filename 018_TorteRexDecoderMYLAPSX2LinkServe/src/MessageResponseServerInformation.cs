/*
 * Server-information response: the shared header plus a serverinformation object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseServerInformation : MessageRepsonseHeader
{
	public MessageResponseServerInformationServerInformation serverinformation { get; set; }
}
