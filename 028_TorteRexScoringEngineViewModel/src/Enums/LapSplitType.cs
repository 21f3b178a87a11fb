namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Kinds of split records, zero to five; the six combined names are aliases holding the same
    /// values as the plain names, so for example LapsSectors equals Sectors.
    /// </summary>
    public enum LapSplitType
    {
        Laps = 0,
        Sectors = 1,
        Segments = 2,
        PitStops = 3,
        SpeedTraps = 4,
        JokerLanes = 5,
        Normal = Laps,
        LapsSectors = Sectors,
        LapsSegments = Segments,
        LapsSectorsPitStops = PitStops,
        LapsSpeedTraps = SpeedTraps,
        LapsPitStopsSpeedTrapsSectors = JokerLanes
    }
}
