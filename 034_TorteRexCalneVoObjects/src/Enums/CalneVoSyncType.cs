/*
 * Kinds of sync job; AssignSlot equals AssignSlotAndScore, so both are 2.
 */
namespace TorteRex.CalneVo.Objects.Enums
{
    public enum CalneVoSyncType
    {
        CaptureTime = 1,
        AssignSlotAndScore = 2,
        AssignSlot = AssignSlotAndScore,
        RaceSeeding = 3,
        RaceResults = 4
    }
}
