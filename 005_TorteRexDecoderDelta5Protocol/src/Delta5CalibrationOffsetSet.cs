/*
 * Plain data holder carrying a single calibration_offset value as a long.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5CalibrationOffsetSet
    {
        public long calibration_offset { get; set; }
    }
}
