namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

/// <summary>
/// Sector command with only an action, for example sendallsectors.
/// </summary>
public class MessageSendSectorSector
{
	public string action { get; set; }
}
