/*
 * Track-configuration command body, sent under the lowercase key trackconfiguration.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendTrackConfiguration
{
	public MessageSendTrackConfigurationTrackConfiguration trackconfiguration { get; set; }
}
