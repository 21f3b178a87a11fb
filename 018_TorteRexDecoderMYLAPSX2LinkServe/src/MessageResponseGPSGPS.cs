/*
 * One GPS report for an id: timestamp, float position, speed in kph, aim, pid and dop.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseGPSGPS
{
	public long time { get; set; }
	public int id { get; set; }
	/// <summary>
	/// lat and lon are floats while dop is a double, so positions keep only about seven significant
	/// digits.
	/// </summary>
	public float lat { get; set; }
	public float lon { get; set; }
	public int kph { get; set; }
	public int aim { get; set; }
	public int pid { get; set; }
	public double dop { get; set; }
}
