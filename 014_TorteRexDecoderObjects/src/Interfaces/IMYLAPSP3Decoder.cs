/*
 * Extends IDecoder with a settable Squelch value and a GetSquelch request.
 */
namespace TorteRex.Decoder.Objects.Interfaces;

public interface IMYLAPSP3Decoder : IDecoder
{
    int Squelch { get; set; }

    void GetSquelch();
}
