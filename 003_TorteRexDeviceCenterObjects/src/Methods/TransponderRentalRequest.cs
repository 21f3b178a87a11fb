/*
 * Describes a rental lookup by transponder type plus a number and a transponder number, both
 * nullable and so optional.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class TransponderRentalRequest
    {
        public TransponderType TransponderType { get; set; }

        public long? Number { get; set; }
        
        public long? TransponderNumber { get; set; }
    }
}
