/*
 * Record tying a transponder, by type, number and CarID, to a race class shown by LID, color and
 * name, with an IsPrimary flag.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverRaceClassTransponder
    {
        public long RaceClassLID { get; set; }
        public string RaceClassColor { get; set; }
        public string RaceClassName { get; set; }
        public TransponderType TransponderType { get; set; }
        public bool IsPrimary { get; set; }
        public long TransponderNumber { get; set; }
        public long CarID { get; set; }
    }
}
