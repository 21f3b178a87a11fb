namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum RaceType : long
    {
        Standard = 1,
        Letter = 2,
        Ladder = 3,
        /// <summary>
        /// Value 4 is unused; it is not free for reuse if old data holds it.
        /// </summary>
        Bracket = 6,    // At some point someone wanted to create it after the other types above, so .. yea there's a gap.

        // Qualifying Heat or other type of race like makeup
        Makeup = 5,
        AorBMain = 7,
        BracketFinal = 8,
        BracketMain = 9,
        BracketRace = Bracket,
        BracketRaceType = 11,
        BracketRound = 12,
        Bracket_race = 13,
        Elimination = 14,
        Exhibition = 15,
        Final = 16,
        GlobalMain = 17,
        HEAT = 18,
        Heat = 19,
        LADDER = Ladder,
        LadderAssigned = 20,
        LadderChoice = 21,
        LadderMain = 22,
        LadderRace = Ladder,
        MAIN = 24,
        Main = 25,
        MainA = 26,
        MainAlphabet = 27,
        MainBracket = Bracket,
        MainDouble = 29,
        MainLadder = Ladder,
        MainLetter = Letter,
        MainRace = Letter,
        MainRank = Ladder,
        MainSingle = 34,
        Main_race = 35,
        Multi = 36,
        MultiMainA = 37,
        Normal = 38,
        PrimaryMain = 39,
        Q = 40,
        Qualification = 41,
        Qualifying = 42,
        SeedingSelection = 43,
        ShortGrid = 44,
        SingleElimination = 45,
        Team = 46,
    }
}
