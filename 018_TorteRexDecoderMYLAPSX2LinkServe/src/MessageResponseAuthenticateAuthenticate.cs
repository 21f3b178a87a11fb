/*
 * Authentication result: the authenticated flag plus the admin field, kept as a string.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseAuthenticateAuthenticate
{
	public string admin { get; set; }
	public bool authenticated { get; set; }
}
