/*
 * Extends IDecoder with device identity (DeviceID, optional LoopID and MACAddress) and Receive
 * methods that hand status, photocell and passing records to the decoder, each with a time in
 * microseconds UTC. Passing and resend-passing records share one signature, carrying transponder
 * details, optional counts and the raw record text.
 */
namespace TorteRex.Decoder.Objects.Interfaces;

using TorteRex.TimingEngine.Enums;

public interface IMYLAPSX2Decoder : IDecoder
{
    long DeviceID { get; set; }
    uint? LoopID { get; set; }
    string? MACAddress { get; set; }

    void ClearUTCAdustment();

    void ReceiveMicrosecondsUTCAdjustment(long decoderMicrosecondsUTCAdjustment);

    void Restart();

    void ReceiveStatusDecoderRecord(long microsecondsUTC);

    void ReceivePhotocellRecord(long microsecondsUTC);

    void ReceivePassingDecoderRecord(long microsecondsUTC, TransponderType transponderType, long transponderNumber, long? passingNumber, long? numberOfHits, long? signalStrength, string rawRecordData);

    void ReceiveResendPassingDecoderRecord(long microsecondsUTC, TransponderType transponderType, long transponderNumber, long? passingNumber, long? numberOfHits, long? signalStrength, string rawRecordData);
}
