/*
 * RaceLink configuration command: it matches the reply's shape but has no timestamp and adds an
 * optional number.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageSendRacelinkRacelink
{
	public string action { get; set; }
	public int id { get; set; }
	public int flag { get; set; }
	/// <summary>
	/// number is the only nullable int here, so it stays null when unset, while the other ints
	/// default to 0.
	/// </summary>
	public int? number { get; set; }
	public MessageSendRacelinkRacelinkCANIDs canids { get; set; }
	public int cantiming { get; set; }
	public string canbaudrate { get; set; }
	/// <summary>
	/// The two filters are sent as separate id and mask objects.
	/// </summary>
	public MessageSendRacelinkRacelinkCANFilter canfilter0 { get; set; }
	public MessageSendRacelinkRacelinkCANFilter canfilter1 { get; set; }
	public int linklosttimeout { get; set; }
	/// <summary>
	/// canbroadcastids and canrepeat may be left null.
	/// </summary>
	public int[]? canbroadcastids { get; set; }
	public MessageSendRacelinkRacelinkCANRepeat[]? canrepeat { get; set; }
}
