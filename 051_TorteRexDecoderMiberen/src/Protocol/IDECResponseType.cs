/*
 * Response type codes read from the two type bytes after the length in each received frame.
 */
namespace TorteRex.Decoder.Miberen.Protocol
{
    public enum IDECResponseType
    {
        ProtocolError = 0x0000,
        StatusReport = 0x0001,
        CrossingReport = 0x0002,
        RecordIndexReport = 0x0101,
        RecordReport = 0x0102,
        PutRecordAck = 0x0103,
        BinaryStatusReport = 0x0201,
        SampleReport = 0x1001
    }
}
