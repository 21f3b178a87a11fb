/*
 * A CAN message plus a byte sequence number, so the number is limited to 0 to 255.
 */
using System.Text;

namespace TorteRex.Decoder.Objects.Data
{
    public class OnboardFeedAckMessage : CANMessage
    {
        public byte MessageSequenceNumber { get; set; }
    }
}
