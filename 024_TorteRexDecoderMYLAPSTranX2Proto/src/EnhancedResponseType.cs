/*
 * Names response kinds by fixed integer codes, with Unknown set to -1.
 */
using System.Text;

namespace TorteRex.Decoder.MYLAPSTranX2.Protocols
{
    public enum EnhancedResponseType
    {
        Unknown = -1,
        Error = 0,
        Time = 10,
        ResendDecoderPassing = 13,
        AskVersion = 33,
        SwitchProtocolMode = 37
    };

}
