namespace TorteRex.Decoder.Objects.Interfaces
{
    /// <summary>
    /// RaceResult decoder; it adds nothing to the common decoder contract.
    /// </summary>
    public interface IRaceResultDecoder : IDecoder
    {
    }
}
