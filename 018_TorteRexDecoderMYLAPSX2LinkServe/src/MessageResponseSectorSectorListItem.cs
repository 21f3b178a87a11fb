/*
 * One sector: names, flag number, the path number it lies on, start distance to the start-finish
 * line, length and coordinates.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseSectorSectorListItem
{
	public int id { get; set; }
	public string? name { get; set; }
	public string? shortname { get; set; }
	public int flag { get; set; }
	public int path { get; set; }
	public double start { get; set; }
	public double length { get; set; }
	/// <summary>
	/// coordinates is rectangular, so ragged point rows cannot be stored.
	/// </summary>
	public double[,]? coordinates { get; set; }
}
