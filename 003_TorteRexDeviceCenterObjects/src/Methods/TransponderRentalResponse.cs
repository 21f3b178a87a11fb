/*
 * Reports whether a transponder rental was found and, alongside, a color string and nullable
 * number and transponder number.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class TransponderRentalResponse : MethodResponseBase
    {
        public bool IsTransponderRentalFound { get; set; }

        public string Color { get; set; }

        public long? Number { get; set; }
        
        public long? TransponderNumber { get; set; }
    }
}
