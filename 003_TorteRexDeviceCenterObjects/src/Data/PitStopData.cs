/*
 * Holds one pit stop by number, the lap numbers where it started and finished, and its duration in
 * decimal seconds.
 */
namespace TorteRex.DeviceCenter.Objects.Data
{
    public class PitStopData
    {
        public long PitStopNumber { get; set; }

        public long LapNumberStart { get; set; }

        public long LapNumberFinish { get; set; }

        public decimal PitStopTimeSeconds { get; set; }
    }
}
