namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

/// <summary>
/// Path command with only an action, for example sendpath.
/// </summary>
public class MessageSendPathPath
{
	public string action { get; set; }
}
