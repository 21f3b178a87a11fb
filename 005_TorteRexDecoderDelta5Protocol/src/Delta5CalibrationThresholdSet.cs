/*
 * Plain data holder carrying a single calibration_threshold value as a long.
 */
using System.Text;

namespace TorteRex.Decoder.Delta5.Protocol
{
    public class Delta5CalibrationThresholdSet
    {
        public long calibration_threshold { get; set; }
    }
}
