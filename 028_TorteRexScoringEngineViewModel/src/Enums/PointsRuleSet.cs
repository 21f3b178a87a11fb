/*
 * Points rule choices, zero to five, with QualPointsTraditional as the zero default and Custom
 * last.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum PointsRuleSet
    {
        QualPointsTraditional = 0,
        QualPointsGerman121 = 1,
        QualPointsAECAR = 2,
        RacePointsHRQF = 3,
        RacePointsDualMoto = 4,
        Custom = 5
    }
}
