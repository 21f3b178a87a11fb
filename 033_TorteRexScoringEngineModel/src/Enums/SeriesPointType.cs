/*
 * Int-backed, with only Qualifying (1) and FinalResults (2) distinct; the four other names alias
 * them.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum SeriesPointType
    {
        Qualifying = 1,
        FinalResults = 2,
        FinalResult = FinalResults,
        FinalResultsPoints = FinalResults,
        QualifyingPoints = Qualifying,
        QualifyingResult = Qualifying,
    }
}
