/*
 * Reply about a single BaseLink: its id, firmware, MAC address, timestamp and IPv4 settings,
 * together with a DHCP flag.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseBaseLinkBaseLink
{
	/// <summary>
	/// action names the step taken on the BaseLink, for example add or remove.
	/// </summary>
	public string action { get; set; }
	public int id { get; set; }
	public string firmware { get; set; }
	public string macaddress { get; set; }
	public long time { get; set; }
	public string ipv4addr { get; set; }
	public string ipv4netmask { get; set; }
	public string ipv4gateway { get; set; }
	public bool dhcp { get; set; }
}
