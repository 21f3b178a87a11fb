/*
 * Link-settings command body, sent under the key linksettings.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendLinkSettings
{
	public MessageSendLinkSettingsLinkSettings linksettings { get; set; }
}
