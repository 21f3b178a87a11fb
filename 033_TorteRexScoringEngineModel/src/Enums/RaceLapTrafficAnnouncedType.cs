/*
 * Int-backed choice of phonetic name (1) or car number (2).
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum RaceLapTrafficAnnouncedType
    {
        PhoneticName = 1,
        CarNumber = 2
    }
}
