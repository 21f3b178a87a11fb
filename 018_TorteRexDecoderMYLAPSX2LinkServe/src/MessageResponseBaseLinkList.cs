/*
 * BaseLink list response: the shared header plus a baselinklist object.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseBaseLinkList : MessageRepsonseHeader
{
	public MessageResponseBaseLinkListBaseLinkList baselinklist { get; set; }
}
