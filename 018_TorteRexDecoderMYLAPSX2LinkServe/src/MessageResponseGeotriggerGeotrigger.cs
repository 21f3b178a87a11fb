/*
 * One geotrigger crossing: a unique id, the geoline id, a timestamp and an optional name that may
 * be null.
 */
namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

public class MessageResponseGeotriggerGeotrigger
{
	public long time { get; set; }
	public int id { get; set; }
	public int geoline { get; set; }
	public string? name { get; set; }
}
