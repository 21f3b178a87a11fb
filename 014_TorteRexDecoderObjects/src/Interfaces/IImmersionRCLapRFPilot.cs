/*
 * Per-pilot RF settings: id, enable flag, band, channel, frequency, RSSI, gain and threshold.
 * BandChannelDisplay is its own settable string, so nothing here computes it from Band and
 * Channel.
 */
using System;
using System.Text;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IImmersionRCLapRFPilot
    {
        #region Methods
        #endregion

        #region Properties
        Int32 PilotID { get; set; }
        Boolean IsEnabled { get; set; }
        Int64 Band { get; set; }
        Int64 Channel { get; set; }
        String BandChannelDisplay { get; set; }
        Int64 Frequency { get; set; }
        float RSSI { get; set; }
        int Gain { get; set; }
        float Threshold { get; set; }
        #endregion
    }
}
