using System.Text;

namespace TorteRex.Decoder.Objects.Enums
{
    /// <summary>
    /// Starts at 1; a higher value reports more lines connected.
    /// </summary>
    public enum DecoderWorkerStatus
    {
        Off = 1,
        StartFinishLineError = 2,
        StartFinishLineConnectedSplitsError = 3,
        AllConnected = 4,
    }
}
