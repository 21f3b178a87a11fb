/*
 * Plain data holder carrying one calibration_threshold value as a long.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5SetCalibrationThreshold
    {
        public long calibration_threshold { get; set; }
    }
}
