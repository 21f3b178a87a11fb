namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Ways to split and order mains, zero to five, with Class as the zero default.
    /// </summary>
    public enum MainOrderSplitting
    {
        Class = 0,
        LetterFraction = 1,
        LetterFractionSplitAMains = 2,
        NumberClassLetter = 3,
        DragRaceBrackets = 4,
        LetterClassOrderFraction = 5,
    }
}
