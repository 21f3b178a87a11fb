/*
 * RF link settings: bandwidthmode 0, 1 or 2 for long, medium or short range, plus the link
 * passphrase.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseLinkSettingsLinkSettings
{
	public int bandwidthmode { get; set; }
	public string passphrase { get; set; }
}
