/*
 * Contract for a track director connection: attach a manager, start, ping GPS decoders by a list
 * of their ids, shut down, and raise StatusChanged through OnStatusChanged. Connection settings
 * cover the type, port name, IP address and URL, and ServerStatus is settable from outside.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TorteRex.Decoder.Objects.Enums;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IFlagtronicsTrackDirector
    {
        #region Methods

        void AttachDecoderManager(IDecoderManager decoderManager);

        void Start();

        void PingGPSDecoders(List<long> gpsDecoderLIDs);

        void Shutdown();

        void OnStatusChanged();
        #endregion region

        #region Events
        event EventHandler StatusChanged;
        #endregion

        #region Properties
        ServerStatus ServerStatus { get; set; }
        TrackDirectorConnectionType ConnectionType { get; set; }
        String PortName { get; set; }
        String IPAddress { get; set; }
        String URL { get; set; }
        Boolean IsReadOnly { get; set; }
        #endregion
    }
}
