/*
 * Event data pairing a decoder with a log line, mirroring the two parameters of
 * IDecoderManager.OnLoggingRequest.
 */
using System;
using System.Text;
using TorteRex.Decoder.Objects.Interfaces;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class DecoderLoggingEventArgs : EventArgs
    {
        public IDecoder IDecoder { get; set; }
        public string LogEntry { get; set; }
    }
}
