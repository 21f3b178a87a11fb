/*
 * One lap record: a validity flag, lap number, lap time in seconds as decimal, and pace text.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LivePracticeSessionLap
    {
        public bool IsValidLap { get; set; }
        public long LapNumber { get; set; }
        public decimal LapTimeSeconds { get; set; }
        public string Pace { get; set; }
    }
}
