namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum DragLaneType : long
    {
        LeftRight = 1,
        InsideOutside = 2,
        Center = 3,
        Inside = 4,
        LaneAscending = 5,
        LeftLane = 6,
        RightLane = 7,
    }
}
