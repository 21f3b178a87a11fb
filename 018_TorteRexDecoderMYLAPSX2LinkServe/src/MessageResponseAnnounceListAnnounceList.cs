namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseAnnounceListAnnounceList
{
	/// <summary>
	/// A string here, while list items and most other bodies carry time as a long.
	/// </summary>
	public string time { get; set; }
	/// <summary>
	/// Note: Might be empty
	/// </summary>
	public MessageResponseAnnounceListAnnounceListListItem[]? list { get; set; }
}
