/*
 * GPS state of one BaseLink: lock state, position and GPS clock time; the type also inherits the
 * clientid and msg header fields.
 */
using Newtonsoft.Json;

namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseBaseLinkGPSInfoBaseLinkGPSInfo : MessageRepsonseHeader
{
	public int id { get; set; }
	/// <summary>
	/// lock is a C# keyword, so Newtonsoft.Json maps the JSON key lock onto islock.
	/// </summary>
	[JsonProperty("lock")]
	public bool islock { get; set; }
	public float lat { get; set; }
	public float lon { get; set; }
	public long time { get; set; }
}
