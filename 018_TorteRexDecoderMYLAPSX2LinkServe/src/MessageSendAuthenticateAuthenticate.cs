/*
 * Login fields: user, hash and a client name.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendAuthenticateAuthenticate
{
	public string user { get; set; }
	public string hash { get; set; }
	public string clientname { get; set; }
}
