/*
 * Long-backed choice, 1 or 2, of CalneVo points sync type.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum CalneVoPointsSyncType : long
    {
        LapCount = 1,
        ActualPoints = 2,
    }
}
