namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum CameraSwitchTriggerType : long
    {
        AverageLap = 1,
        SectorNumber = 2,
    }
}
