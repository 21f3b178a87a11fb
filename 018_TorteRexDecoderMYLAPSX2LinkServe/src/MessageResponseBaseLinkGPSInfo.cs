/*
 * BaseLink GPS info response: the shared header plus a baselinkgpsinfo object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseBaseLinkGPSInfo : MessageRepsonseHeader
{
	public MessageResponseBaseLinkGPSInfoBaseLinkGPSInfo baselinkgpsinfo { get; set; }
}
