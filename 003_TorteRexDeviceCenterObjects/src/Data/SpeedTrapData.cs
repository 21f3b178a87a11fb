/*
 * Holds one speed-trap reading by trap number and lap range, with the speed in kilometers per hour
 * as a decimal.
 */
namespace TorteRex.DeviceCenter.Objects.Data
{
    public class SpeedTrapData
    {
        public long SpeedTrapNumber { get; set; }

        public long LapNumberStart { get; set; }

        public long LapNumberFinish { get; set; }

        public decimal SpeedTrapKPH { get; set; }
    }
}
