using System.Text;

namespace TorteRex.Decoder.Objects.Enums
{
    public enum DecoderReaderType:long
    {
        TransponderNumber = 1,
        VideoFrequency = 2,
        /// <summary>
        /// No explicit value, so LaneNumber takes 3 after VideoFrequency = 2.
        /// </summary>
        LaneNumber
    }
}
