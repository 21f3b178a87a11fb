/*
 * Extends IDecoder with a tree speed in milliseconds and start-time clearing.
 */
namespace TorteRex.Decoder.Objects.Interfaces;

public interface IPortatreeDecoder : IDecoder
{
    int TreeSpeedMilliseconds { get; set; }
    void ClearStartUTCDateTime();
}
