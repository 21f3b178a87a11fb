/*
 * One announce-list entry: timestamp, id, float position, speed, signal strength and a type
 * string, each read from the JSON key of the same name.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseAnnounceListAnnounceListListItem
{
	public long time { get; set; }
	public int id { get; set; }
	/// <summary>
	/// lat and lon are floats, so they keep only about seven significant digits.
	/// </summary>
	public float lat { get; set; }
	public float lon { get; set; }
	public int kph { get; set; }
	public int aim { get; set; }
	public int rssi { get; set; }
	public int bid { get; set; }
	public string type { get; set; }
}
