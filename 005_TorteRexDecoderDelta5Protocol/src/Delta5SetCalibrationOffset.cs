/*
 * Plain data holder carrying one calibration_offset value as a long.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5SetCalibrationOffset
    {
        public long calibration_offset { get; set; }
    }
}
