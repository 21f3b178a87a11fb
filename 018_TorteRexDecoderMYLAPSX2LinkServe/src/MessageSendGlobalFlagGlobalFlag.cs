/*
 * Sets the race-wide flag to this numeric value.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendGlobalFlagGlobalFlag
{
	public int flag { get; set; }
}
