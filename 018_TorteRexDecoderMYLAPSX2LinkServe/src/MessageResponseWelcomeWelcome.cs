/*
 * Opening message of a connection: client id, license expiry as a string and days left, protocol
 * version and a token.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseWelcomeWelcome
{
	public int clientid { get; set; }
	public string expirationdate { get; set; }
	public int expirationdaysleft { get; set; }
	public int protocolversion { get; set; }
	public string token { get; set; }
}
