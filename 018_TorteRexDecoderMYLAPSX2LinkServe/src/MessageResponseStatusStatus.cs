namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

/// <summary>
/// RaceLink module status: battery, GPS lock and satellite count, temperature, voltage, throughput,
/// antenna states and a timestamp.
/// </summary>
public class MessageResponseStatusStatus
{
	/// <summary>
	/// battery and gpssats are unsigned and cannot hold negative values.
	/// </summary>
	public uint battery { get; set; }
	public bool gpslock { get; set; }
	public uint gpssats { get; set; }
	public int id { get; set; }
	public int temp { get; set; }
	public double volt { get; set; }
	public int throughput { get; set; }
	/// <summary>
	/// rfant and gpsant are kept as strings, as received.
	/// </summary>
	public string rfant { get; set; }
	public string gpsant { get; set; }
	public long time { get; set; }
}
