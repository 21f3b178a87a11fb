/*
 * Request adding a rental for an event, driver and race class given by LIDs, with a transponder
 * type and a long rental Number.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class EventDriverRaceClassTransponderRentalAddRequest
    {
        public long EventLID { get; set; }
        public long DriverLID { get; set; }
        public long RaceClassLID { get; set; }
        public TransponderType TransponderType { get; set; }
        public long Number { get; set; }
    }
}
