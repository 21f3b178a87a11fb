/*
 * Contract for a Bluetooth LE link tied to a decoder, with methods to attach it, start, send
 * command bytes and close. Its events are plain EventHandler, so any received bytes reach handlers
 * only through an EventArgs they must cast.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IBluetoothLEAbility
    {
        #region Methods
        void AttachDecoder(IDecoder iDecoder);
        void Start();
        void SendBytes(List<Byte> command);
        void Close();
        #endregion

        #region Events
        event EventHandler Connected;
        event EventHandler BytesReceived;
        event EventHandler Disconnected;
        #endregion
    }
}
