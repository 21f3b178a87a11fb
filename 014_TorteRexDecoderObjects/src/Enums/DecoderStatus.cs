using System.Text;

namespace TorteRex.Decoder.Objects.Enums
{
    /// <summary>
    /// Starts at 1, so default(DecoderStatus) matches no member.
    /// </summary>
    public enum DecoderStatus
    {
        Off = 1,
        Error = 2,
        Connected = 3,
    }
}
