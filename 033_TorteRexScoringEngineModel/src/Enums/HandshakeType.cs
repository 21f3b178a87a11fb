/*
 * Declares two enums: the long-backed AlvedorDataverseSyncType numbered 1 to 12, and the
 * int-backed Handshake numbered 0 to 3.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum AlvedorDataverseSyncType : long
    {
        Series = 1,
        Track = 2,
        Event = 3,
        Class = 4,
        Rider = 5,
        Entry = 6,
        Round = 7,
        Race = 8,
        Lineup = 9,
        Result = 10,
        FinalStanding = 11,
        SeriesResult = 12
    }

    /// <summary>
    /// Uses the numbers of System.IO.Ports.Handshake, so a cast maps each name to its namesake, and
    /// None is the default.
    /// </summary>
    public enum Handshake
    {
        None = 0,
        XOnXOff = 1,
        RequestToSend = 2,
        RequestToSendXOnXOff = 3,
    }
}
