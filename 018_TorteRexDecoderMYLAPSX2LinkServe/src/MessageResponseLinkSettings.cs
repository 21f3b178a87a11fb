/*
 * Link-settings response: the shared header plus a linksettings object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseLinkSettings : MessageRepsonseHeader
{
	public MessageResponseLinkSettingsLinkSettings linksettings { get; set; }
}
