/*
 * One practice lap: a validity flag, lap number, lap and elapsed seconds as decimals, a pace lap
 * count, pace total seconds and a pace string.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class PracticeLap
{
    public bool IsValidLap { get; set; }
    public long LapNumber { get; set; }
    public decimal LapTimeSeconds { get; set; }
    public decimal ElapsedTimeSeconds { get; set; }
    public long PaceLaps { get; set; }
    public decimal PaceTotalTimeSeconds { get; set; }
    public string? Pace { get; set; }
}
