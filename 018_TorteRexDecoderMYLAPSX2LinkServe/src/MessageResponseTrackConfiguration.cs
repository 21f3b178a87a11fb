/*
 * Track-configuration response: the shared header plus a trackConfiguration object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseTrackConfiguration : MessageRepsonseHeader
{
	public MessageResponseTrackConfigurationTrackConfiguration trackConfiguration { get; set; }
}
