/*
 * One listed BaseLink: TCP host and port, display name, GPS time slice, mode, and connection
 * flags.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseBaseLinkListBaseLinkListListItem
{
	public int id { get; set; }
	public string hostname { get; set; }
	public int port { get; set; }
	public string name { get; set; }
	/// <summary>
	/// tryconnect says whether a connection to hostname is attempted, while connected reports the
	/// current state.
	/// </summary>
	public bool tryconnect { get; set; }
	public int timeslice { get; set; }
	public string mode { get; set; }
	public bool connected { get; set; }
}
