namespace TorteRex.TimingEngine.Enums
{
    /// <summary>
    /// What a forced staggered start is counted from: the race start, or the first entry's own start.
    /// </summary>
    public enum ForcedStartType
    {
        RelativeToRaceStart,
        Seconds
    }
}
