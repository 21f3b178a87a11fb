/*
 * One lap of a race entry: lap number, lap and elapsed seconds, pace count, pace total and pace
 * string, and a position that may be null.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceLap
{
    public long RaceEntryLID { get; set; }
    public long LapNumber { get; set; }
    public decimal LapTimeSeconds { get; set; }
    public decimal ElapsedTimeSeconds { get; set; }
    public long PaceLaps { get; set; }
    public decimal PaceTimeTotalSeconds { get; set; }
    public string? Pace { get; set; }
    public long? Position { get; set; }
}
