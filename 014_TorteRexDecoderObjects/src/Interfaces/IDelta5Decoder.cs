/*
 * Decoder contract adding a calibration threshold, a calibration offset and a trigger threshold,
 * each settable either by its property or by its Set method, plus per-node frequency, trigger RSSI
 * and capture calls keyed by a long node number.
 */
using System.Collections.Generic;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IDelta5Decoder: IDecoder
    {
        #region Methods

        long CalibrationThreshold { get; set; }
        long CalibrationOffset { get; set; }
        long TriggerThreshold { get; set; }
        List<IDelta5Node> Nodes {  get; set; }


        void SetCalibrationThreshold(long calibrationThreshold);

        void SetCalibrationOffset(long calibrationOffset);

        void SetTriggerThreshold(long triggerThreshold);

        void SetFrequency(long node, long frequency);

        void SetTriggerRSSI(long node, long triggerRSSI);

        void CaptureTriggerRSSI(long node);
        #endregion
    }
}
