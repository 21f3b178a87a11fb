/*
 * Holds a single lap's number and its time in seconds as a decimal.
 */
namespace TorteRex.DeviceCenter.Objects.Data
{
    public class LapData
    {
        public long LapNumber { get; set; }

        public decimal LapTimeSeconds { get; set; }
    }
}
