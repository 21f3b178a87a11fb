namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum CalneVoSyncType : long
    {
        /// <summary>
        /// Persisted values; keep numbers fixed.
        /// </summary>
        CaptureTime = 1, // Send time of each capture to CalneVo. The time is relative to the start line of the course.
        AssignSlotAndScore = 2, // Instead of sending time as described by CaptureTime, instead use a technique of backdating the race start time and then assign slot numbers and total scores. Comes with the downside of not showing lap detail to the pilot flying.
        RaceClass = 3,
        RaceResults = 4,
        RaceSeeding = 5,
    }
}
