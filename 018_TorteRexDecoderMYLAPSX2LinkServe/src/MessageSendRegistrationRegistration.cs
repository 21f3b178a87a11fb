/*
 * Competitor registration: guid, start number, names, tla, RaceLink and transponder ids, color,
 * class, type, active flag, user data and an optional vehicle.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendRegistrationRegistration
{
	public string action { get; set; }
	public string guid { get; set; }
	public int number { get; set; }
	public string firstname { get; set; }
	public string lastname { get; set; }
	public string tla { get; set; }
	/// <summary>
	/// racelink and transponder are int ids; they are not nested objects.
	/// </summary>
	public int racelink { get; set; }
	public string color { get; set; }
	/// <summary>
	/// class is a C# keyword, so System.Text.Json maps the JSON key class onto className.
	/// </summary>
	[System.Text.Json.Serialization.JsonPropertyName("class")]
	public string className { get; set; }
	public int transponder { get; set; }
	public int type { get; set; }
	/// <summary>
	/// active is a plain bool and defaults to false when not set.
	/// </summary>
	public bool active { get; set; }
	public string userdata { get; set; }
	/// <summary>
	/// Vehicle description (f.e. make and model of the car)
	/// </summary>
	public string? vehicle { get; set; }
}
