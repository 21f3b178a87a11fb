/*
 * Request naming an event, driver and race class by LIDs plus a transponder type, the same fields
 * as DriverRaceClassTranspondersByEventRequest.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class EventDriverRaceClassTransponderRentalsRequest
    {
        public long EventLID { get; set; }
        public long DriverLID { get; set; }
        public long RaceClassLID { get; set; }
        public TransponderType TransponderType { get; set; }
    }
}
