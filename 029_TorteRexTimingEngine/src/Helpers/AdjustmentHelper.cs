using TorteRex.TimingEngine.Enums;

namespace TorteRex.TimingEngine.Helpers
{
    /// <summary>
    /// Which kinds of adjustment a field takes, as TimingEngineManager applies them: laps, elapsed
    /// time, points and the lap statistics are shifted by adds and subtracts; the lap field, the
    /// override time, points, the lap statistics and the drag times are replaced by an override.
    /// </summary>
    public static class AdjustmentHelper
    {
        public static bool IsAddSubtractAllowed(AdjustmentFieldType adjustmentFieldType)
        {
            switch (adjustmentFieldType)
            {
                case AdjustmentFieldType.Lap:
                case AdjustmentFieldType.CompletedLaps:
                case AdjustmentFieldType.LapCount:
                case AdjustmentFieldType.ElapsedTime:
                case AdjustmentFieldType.Points:
                case AdjustmentFieldType.FastestLap:
                case AdjustmentFieldType.FastestLapPenalty:
                case AdjustmentFieldType.SecondFastestLap:
                case AdjustmentFieldType.ThirdFastestLap:
                case AdjustmentFieldType.AverageLap:
                case AdjustmentFieldType.Top5Average:
                case AdjustmentFieldType.Top2Consecutive:
                case AdjustmentFieldType.Top3Consecutive:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsOverrideAllowed(AdjustmentFieldType adjustmentFieldType)
        {
            switch (adjustmentFieldType)
            {
                case AdjustmentFieldType.Lap:
                case AdjustmentFieldType.OverrideTime:
                case AdjustmentFieldType.Points:
                case AdjustmentFieldType.FastestLap:
                case AdjustmentFieldType.FastestLapPenalty:
                case AdjustmentFieldType.SecondFastestLap:
                case AdjustmentFieldType.ThirdFastestLap:
                case AdjustmentFieldType.AverageLap:
                case AdjustmentFieldType.Top5Average:
                case AdjustmentFieldType.Top2Consecutive:
                case AdjustmentFieldType.Top3Consecutive:
                case AdjustmentFieldType.Reaction:
                case AdjustmentFieldType.SixtyFt:
                case AdjustmentFieldType.MidElapsedTime:
                case AdjustmentFieldType.DialIn:
                    return true;
                default:
                    return false;
            }
        }
    }
}
