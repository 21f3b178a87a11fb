/*
 * One path shape: id, optional name, width, type, a closed flag and coordinates.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponsePathPathListItem
{
	public int id { get; set; }
	public string? name { get; set; }
	public double width { get; set; }
	public string type { get; set; }
	public bool closed { get; set; }
	/// <summary>
	/// coordinates is a rectangular array, so every point row in the JSON must have the same
	/// length.
	/// </summary>
	public double[,]? coordinates { get; set; }
}
