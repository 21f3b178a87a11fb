namespace TorteRex.ScoringEngine.Model
{
    /// <summary>
    /// A stored settings row, as DataManager.UpdateSetting takes it and dispatches on its type.
    /// </summary>
    public interface Setting
    {
    }
}
