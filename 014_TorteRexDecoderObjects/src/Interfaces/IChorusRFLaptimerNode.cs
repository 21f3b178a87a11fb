/*
 * Per-node tuning state: id, band, channel, frequency, RSSI, a threshold with an auto-detect flag,
 * and a LiPo voltage, all settable.
 */
namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IChorusRFLaptimerNode
    {
        int ID { get; set; }
        string Band { get; set; }
        int Channel { get; set; }
        int Frequency { get; set; }
        int RSSI { get; set; }
        bool IsThresholdAutoDetectionEnabled { get; set; }
        int Threshold { get; set; }
        float LiPoVoltage { get; set; }
    }
}
