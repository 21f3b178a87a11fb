/*
 * Flag payload: timestamp, driver id and numeric flag; it also inherits the header fields.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseFlagFlag : MessageRepsonseHeader
{
	public long time { get; set; }
	public int id { get; set; }
	public int flag { get; set; }
}
