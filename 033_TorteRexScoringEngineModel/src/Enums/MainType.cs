/*
 * Long-backed main formats numbered 1 to 23, where LetterMain is an alias of Letter, so 13 has no
 * member of its own.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum MainType : long
    {
        Letter = 1,
        Ladder = 2,
        Bracket = 3,
        AllNWays = 4,
        AllRaces = 5,
        AllRacesMetric = 6,
        AverageTime = 7,
        ConsolationBracketMain = 8,
        Elimination = 9,
        Final = 10,
        GlobalMainAndLCQ = 11,
        LadderSplit = 12,
        /// <summary>
        /// Because LetterMain equals Letter, a switch can hold a case for only one of the two.
        /// </summary>
        LetterMain = Letter,
        Main = 14,
        Multi = 15,
        Single = 16,
        SingleMain = 17,
        SingleMainPerHeatWay = 18,
        SinglesLetterMains = 19,
        TimeTrial = 20,
        TopQualifierTimeLimit = 21,
        TorteRexSeeding = 22,
        Trophy = 23,
    }
}
