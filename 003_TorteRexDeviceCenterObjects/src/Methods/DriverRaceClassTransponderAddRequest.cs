/*
 * Request adding a transponder, by type and number, for a driver and a race class given by their
 * LIDs.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverRaceClassTransponderAddRequest
    {
        public long DriverLID { get; set; }
        public long RaceClassLID { get; set; }
        public TransponderType TransponderType { get; set; }
        public long TransponderNumber { get; set; }
    }
}
