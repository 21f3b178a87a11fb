/*
 * RaceLink command body, sent under the key racelink.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendRacelink
{
	public MessageSendRacelinkRacelink racelink { get; set; }
}
