/*
 * Long-backed position sources numbered 1 to 6, and zero is not a member.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum PositionSourceType : long
    {
        Event = 1,
        Series = 2,
        ClassOverall = 3,
        EventOverall = 4,
        SYSTEM_DEFINED = 5,
        SeriesEvent = 6,
    }
}
