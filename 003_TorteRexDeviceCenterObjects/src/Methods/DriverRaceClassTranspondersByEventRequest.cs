/*
 * Request naming an event, a driver and a race class by their LIDs, plus a transponder type.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverRaceClassTranspondersByEventRequest
    {
        public long EventLID { get; set; }
        public long DriverLID { get; set; }
        public long RaceClassLID { get; set; }
        public TransponderType TransponderType { get; set; }
    }
}
