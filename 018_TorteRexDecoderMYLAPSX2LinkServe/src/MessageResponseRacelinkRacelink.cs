/*
 * RaceLink configuration reply: action, id, flag and timestamp, then the CAN settings that control
 * what the module sends on its bus.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseRacelinkRacelink
{
	public string action { get; set; }
	public int id { get; set; }
	public int flag { get; set; }
	public long time { get; set; }
	/// <summary>
	/// canids groups the CAN ids of the module's status, version, location, extended location and
	/// time reports.
	/// </summary>
	public MessageResponseRacelinkRacelinkCANIDs canids { get; set; }
	public int cantiming { get; set; }
	public string canbaudrate { get; set; }
	/// <summary>
	/// The two filters canfilter0 and canfilter1 each pair an id with a mask.
	/// </summary>
	public MessageResponseRacelinkRacelinkCANFilter canfilter0 { get; set; }
	public MessageResponseRacelinkRacelinkCANFilter canfilter1 { get; set; }
	/// <summary>
	/// linklosttimeout is a plain int; its unit is not shown here.
	/// </summary>
	public int linklosttimeout { get; set; }
	public int[]? canbroadcastids { get; set; }
	/// <summary>
	/// canrepeat pairs CAN ids with repeat intervals; it and canbroadcastids may be null.
	/// </summary>
	public MessageResponseRacelinkRacelinkCANRepeat[]? canrepeat { get; set; }
}
