namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum TimeDisplayType
    {
        AMPM = 1,
        Military = 2,
        Alternate24Hour = 3,
        Default12HourAmPm = 4,
        Millisecond = 5,
    }
}
