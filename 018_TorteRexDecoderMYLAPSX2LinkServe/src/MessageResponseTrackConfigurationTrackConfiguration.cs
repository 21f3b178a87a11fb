/*
 * Track configuration reply: action, the known names in list, the current configuration, and
 * nullable status, error, name and info.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseTrackConfigurationTrackConfiguration
{
	public string action { get; set; }
	public string[]? list { get; set; }
	public string? current { get; set; }
	/// <summary>
	/// status reports the outcome of the action, and error carries its message.
	/// </summary>
	public string? status { get; set; }
	public string? error { get; set; }
	public string? name { get; set; }
	public string? info { get; set; }
}
