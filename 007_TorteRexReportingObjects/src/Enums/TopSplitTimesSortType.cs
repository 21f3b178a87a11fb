namespace TorteRex.Reporting.Objects.Enums
{
    /// <summary>
    /// The key a track's top split times are ranked by: a sector's split, a segment's split
    /// (shown as "Segment"), a speed trap, or a pit stop's time.
    /// </summary>
    public enum TopSplitTimesSortType
    {
        Sector = 0,
        Split = 1,
        SpeedTrap = 2,
        PitStopTime = 3,
        SectorSplitTime = Sector,
        SegmentSplitTime = Split,
        PitStopTimeSeconds = PitStopTime
    }
}
