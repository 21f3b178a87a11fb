/*
 * Long-backed drop-count scopes where AllEvents, Overall and PerTrack alias values 1 and 2.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum NumberOfDropsType : long
    {
        FromAllEvents = 1,
        FromEachTrack = 2,
        AllEvents = FromAllEvents,
        HIGHEST = 4,
        Overall = FromAllEvents,
        PerTrack = FromEachTrack,
    }
}
