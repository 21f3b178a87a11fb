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
        Makeup = 5
    }
}
