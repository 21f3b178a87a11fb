/*
 * Three server states, Off 1, Error 2 and Connected 3, each with several synonyms that compare
 * equal; the default value 0 names no state.
 */
using System.Text;

namespace TorteRex.Decoder.Objects.Enums
{
    public enum ServerStatus
    {
        Off = 1,
        Error = 2,
        Connected = 3,
        ServerOffline = Off,
        Offline = Off,
        Inactive = Off,
        Disconnected = Off,
        Stopped = Off,
        ServerConnectionError = Error,
        Faulted = Error,
        SocketError = Error,
        ServerOnline = Connected,
        Ready = Connected,
        Running = Connected,
        Listening = Connected
    }
}
