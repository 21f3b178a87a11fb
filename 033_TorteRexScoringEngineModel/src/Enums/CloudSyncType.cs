/*
 * Long-backed cloud sync kinds with primary values 1 to 16, followed by alternative names that
 * share those values.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum CloudSyncType : long
    {
        Track = 1,
        RaceClass = 2,
        Driver = 3,
        Decoder = 4,
        /// <summary>
        /// Value 5 is the TypeID that the CloudSync insert in DatabaseHelper writes for every
        /// event.
        /// </summary>
        Event = 5,
        EntryList = 6,
        Round = 7,
        Race = 8,
        TimeTable = 16,
        TopQualifyingList = 9,
        Lineup = 10,
        RaceResult = 11,
        Leaderboard = 12,
        MultiMainResult = 13,
        FinalResults = 15,
        PracticeSession = 14,
        Class = RaceClass,
        TrackDecoder = Decoder,
        EventRaces = Event,
        EventRace = Round,
        RaceResults = RaceResult,
        MultiMainResults = MultiMainResult,
        EventFinalResults = FinalResults,
    }
}
