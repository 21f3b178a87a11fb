/*
 * Active RaceLink list payload; list may be null, and time is a 64-bit timestamp.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseActiveListActiveList
{
	public string action { get; set; }
	public int[]? list { get; set; }
	public long time { get; set; }
}
