/*
 * Round filters for estimated positions, zero to five, with All as the zero default.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum EstimatedPostionRoundFilterType
    {
        All = 0,
        First = 1,
        Last = 2,
        OnlyCurrentRound = 3,
        QualifyingAnyCurrentRace = 4,
        SeriesAccumulatedWithSelectedRound = 5,
    }
}
