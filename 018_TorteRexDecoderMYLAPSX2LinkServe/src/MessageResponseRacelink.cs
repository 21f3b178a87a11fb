/*
 * RaceLink response: the shared header plus a racelink object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseRacelink : MessageRepsonseHeader
{
	public MessageResponseRacelinkRacelink racelink { get; set; }
}
