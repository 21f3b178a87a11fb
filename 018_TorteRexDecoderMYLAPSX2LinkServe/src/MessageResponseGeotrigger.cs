/*
 * Geotrigger response: the shared header plus a geotrigger object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseGeotrigger : MessageRepsonseHeader
{
	public MessageResponseGeotriggerGeotrigger geotrigger { get; set; }
}
