/*
 * Long-backed choice, 1 or 2, of CalneVo round-number matching.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum CalneVoRoundNumberMatchType : long
    {
        OverallRoundOrderNumber = 1,
        QualifyingRoundOrderNumber = 2,
    }
}
