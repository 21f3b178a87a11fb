/*
 * Holds one sector time by sector number, the starting and finishing lap numbers, and its duration
 * in decimal seconds.
 */
namespace TorteRex.DeviceCenter.Objects.Data
{
    public class SectorData
    {
        public long SectorNumber { get; set; }

        public long LapNumberStart { get; set; }

        public long LapNumberFinish { get; set; }

        public decimal SectorTimeSeconds { get; set; }
    }
}
