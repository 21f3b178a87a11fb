/*
 * GPS decoder contract: clear or receive a microsecond UTC adjustment, restart, and accept a
 * passing with its time, transponder number and raw record text; IsServerConnected and an optional
 * GPS timeline id are settable.
 */
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Text;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IGPSDecoder : IDecoder
    {
        #region Methods
        void ClearUTCAdustment();
        void ReceiveMicrosecondsUTCAdjustmentAndServerConnection(long decoderMicrosecondsUTCAdjustment);
        void Restart();
        void ReceivePassingDecoderRecord(long microsecondsUTC, long transponderNumber, string rawRecordData);
        #endregion

        #region Properties
        bool IsServerConnected {  get; set; }

        Nullable<long> GPSTimelineLID {  get; set; }
        #endregion
    }
}
