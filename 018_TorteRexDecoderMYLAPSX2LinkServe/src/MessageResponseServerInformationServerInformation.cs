/*
 * Server identity: model, name and MAC address, plus the versions of server, BaseLink, RaceLink
 * and manager software.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseServerInformationServerInformation
{
	public string baselinkversion { get; set; }
	public string macaddress { get; set; }
	public string model { get; set; }
	public string name { get; set; }
	public string racelinkversion { get; set; }
	public string serverversion { get; set; }
	/// <summary>
	/// expirationdate is kept as the raw string and is never parsed here.
	/// </summary>
	public string expirationdate { get; set; }
	public string x2linkmanagerversion { get; set; }
}
