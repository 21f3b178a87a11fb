/*
 * Line command holding only an action string.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendLineLine
{
	public string action { get; set; }
}
