/*
 * Long-backed choice, 1 or 2, for CalneVo heat pilot linking.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum CalneVoHeatPilotLinkingType : long
    {
        DroneNumber = 1,
        EventFPVFrequencyOrderNumber = 2,
    }
}
