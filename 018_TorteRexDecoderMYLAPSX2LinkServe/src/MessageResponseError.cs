/*
 * Error response built on the shared header, with a type and a details string.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseError<T> : MessageRepsonseHeader
{
	public string type { get; set; }
	public string details { get; set; }
	/// <summary>
	/// T is the type the echoed message is read into; message stays null or default when the JSON
	/// has none.
	/// </summary>
	public T? message { get; set; }
}
