/*
 * Four decoder states, 1 to 4, each with synonyms; 0, the default of an unset field, matches no
 * member.
 */
using System.Text;

namespace TorteRex.Decoder.Objects.Enums
{
    public enum DecoderStatus
    {
        Off = 1,
        Error = 2,
        Connected = 3,
        Connecting = 4,
        Initializing = Connecting,
        Active = Connected,
        Running = Connected,
        Ready = Connected,
        Disconnected = Off,
        Inactive = Off,
        Stopped = Off,
        Bad = Error,
        ConnectionFailed = Error,
        Lost = Error
    }
}
