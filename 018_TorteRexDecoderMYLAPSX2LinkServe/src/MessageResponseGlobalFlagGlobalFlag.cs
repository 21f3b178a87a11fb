/*
 * Race-wide flag value together with its timestamp.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseGlobalFlagGlobalFlag
{
	public int flag { get; set; }
	public long time { get; set; }
}
