namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

/// <summary>
/// Track-configuration command: an action plus the optional current, name and info strings that the
/// action uses.
/// </summary>
public class MessageSendTrackConfigurationTrackConfiguration
{
	public string action { get; set; }
	public string? current { get; set; }
	public string? name { get; set; }
	public string? info { get; set; }
}
