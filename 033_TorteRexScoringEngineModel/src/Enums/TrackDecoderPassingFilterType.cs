/*
 * Long-backed passing filter kinds numbered 1 to 5, each a distinct value.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum TrackDecoderPassingFilterType : long
    {
        TransponderNumber = 1,
        TransponderRentalNumber = 2,
        VideoFrequency = 3,
        Include = 4,
        RegisteredTransponder = 5,
    }
}
