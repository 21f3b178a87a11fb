/*
 * Plain record of one CAN message: ids, a microsecond UTC time, a transponder number and the
 * message data kept as a string.
 */
using System.Text;

namespace TorteRex.Decoder.Objects.Data
{
    public class CANMessage
    {
        public long ID { get; set; }
        public long BaseLinkID { get; set; }
        public long MicrosecondsUTC { get; set; }
        public long TransponderNumber { get; set; }
        public string CANData { get; set; }
    }
}
