/*
 * Decoder contract extended with a sound toggle, a LiPo voltage, an observable node collection,
 * race mode on and off, an RSSI monitoring interval in milliseconds, and threshold setup for the
 * nodes.
 */
using System.Collections.ObjectModel;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IChorusRFLaptimerDecoder : IDecoder
    {
        #region Methods

        bool IsSoundsEnabled { get; set; }

        float LiPoVoltage { get; }

        ObservableCollection<IChorusRFLaptimerNode> Nodes { get; set; }

        void RaceModeOn();

        void RaceModeOff();

        void ChangeRSSIMonitoringInterval(int milliseconds);
        void SetupThresholdsForNodes();
        #endregion

    }
}
