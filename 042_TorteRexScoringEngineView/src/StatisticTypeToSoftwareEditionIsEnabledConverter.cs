/*
 * Decides whether a statistic type can be chosen, returning a boolean for an IsEnabled binding.
 * Other is always enabled. Most types defer to a matching PlanTypeHelper permission method, so
 * their availability follows whatever the helper reports. Given_position, Finished_position,
 * Time_in_ET, the four penalty types, Time, Down_times, Date_and_time and Scoring_lap are disabled
 * unconditionally. A null value and any member not named in the switch are also disabled.
 */
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View
{
    public class StatisticTypeToSoftwareEditionIsEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no bound statistic type, the control is disabled rather than left enabled.
            if (value == null)
            {
                return false;
            }

            // The cast is an unboxing, so the value must be a boxed StatisticType. Any other type
            // throws InvalidCastException.
            StatisticType statisticType = (StatisticType)value;

            switch (statisticType)
            {
                // Other is the only type enabled without asking the helper.
                case StatisticType.Other:
                    return true;

                // From here on, each case calls its own helper method. The helper is not consulted
                // for Other or for the fixed false cases further down.
                case StatisticType.HoleShot:
                    return PlanTypeHelper.IsStatisticTypeHoleShotAllowed();

                case StatisticType.Result:
                    return PlanTypeHelper.IsStatisticTypeResultAllowed();

                case StatisticType.FastestLap:
                    return PlanTypeHelper.IsStatisticTypeFastestLapAllowed();
                // SecondFastestLap and ThirdFastestLap have checks separate from FastestLap, so
                // each lap rank can be allowed on its own.
                case StatisticType.SecondFastestLap:
                    return PlanTypeHelper.IsStatisticTypeSecondFastestLapAllowed();
                case StatisticType.ThirdFastestLap:
                    return PlanTypeHelper.IsStatisticTypeThirdFastestLapAllowed();

                case StatisticType.AverageLap:
                    return PlanTypeHelper.IsStatisticTypeAverageLapAllowed();

                case StatisticType.Top5Average:
                    return PlanTypeHelper.IsStatisticTypeTop5AverageAllowed();

                case StatisticType.Top10Average:
                    return PlanTypeHelper.IsStatisticTypeTop10AverageAllowed();

                case StatisticType.Top15Average:
                    return PlanTypeHelper.IsStatisticTypeTop15AverageAllowed();

                case StatisticType.Top2Consecutive:
                    return PlanTypeHelper.IsStatisticTypeTop2ConsecutiveAllowed();

                case StatisticType.Top3Consecutive:
                    return PlanTypeHelper.IsStatisticTypeTop3ConsecutiveAllowed();

                case StatisticType.StandardDeviation:
                    return PlanTypeHelper.IsStatisticTypeStandardDeviationAllowed();

                case StatisticType.ConsistencyPercent:
                    return PlanTypeHelper.IsStatisticTypeConsistencyPercentAllowed();

                case StatisticType.JokerLanePassedCount:
                    return PlanTypeHelper.IsStatisticTypeJokerLanePassedCountAllowed();

                // The two speed statistics are checked individually, so speed trap and race line
                // speeds can differ in availability.
                case StatisticType.FastestSpeedTrapKPH:
                    return PlanTypeHelper.IsStatisticTypeFastestSpeedTrapKPHAllowed();

                case StatisticType.FastestRaceLineKPH:
                    return PlanTypeHelper.IsStatisticTypeFastestRaceLineKPHAllowed();

                case StatisticType.BehindLeader:
                    return PlanTypeHelper.IsStatisticTypeBehindLeaderAllowed();

                case StatisticType.BehindPreceding:
                    return PlanTypeHelper.IsStatisticTypeBehindPrecedingAllowed();

                case StatisticType.SeedPosition:
                    return PlanTypeHelper.IsStatisticTypeSeedPositionAllowed();

                // Given_position and Finished_position are disabled whatever the helper would
                // report.
                case StatisticType.Given_position:
                    return false;

                case StatisticType.Finished_position:
                    return false;

                case StatisticType.Points:
                    return PlanTypeHelper.IsStatisticTypePointsAllowed();

                case StatisticType.Class:
                    return PlanTypeHelper.IsStatisticTypeClassAllowed();

                case StatisticType.Sponsors:
                    return PlanTypeHelper.IsStatisticTypeSponsorsAllowed();

                case StatisticType.Time_in_ET:
                    return false;

                // The five statistics from DialInTime to FinalElapsedTime each depend on their own
                // helper check rather than on a shared rule in this converter.
                case StatisticType.DialInTime:
                    return PlanTypeHelper.IsStatisticTypeDialInTimeAllowed();

                case StatisticType.ReactionTime:
                    return PlanTypeHelper.IsStatisticTypeReactionTimeAllowed();

                case StatisticType.SixtyFootTime:
                    return PlanTypeHelper.IsStatisticTypeSixtyFootTimeAllowed();

                case StatisticType.MidElapsedTime:
                    return PlanTypeHelper.IsStatisticTypeMidElapsedTimeAllowed();

                case StatisticType.FinalElapsedTime:
                    return PlanTypeHelper.IsStatisticTypeFinalElapsedTimeAllowed();

                // All four penalty statistics are fixed to disabled.
                case StatisticType.Penalty_points:
                    return false;

                case StatisticType.Penalty_reason:
                    return false;

                case StatisticType.Penalty_lap_time:
                    return false;

                case StatisticType.Penalty_total_time:
                    return false;

                // Time, Down_times, Date_and_time and Scoring_lap are likewise always disabled.
                case StatisticType.Time:
                    return false;

                case StatisticType.Down_times:
                    return false;

                case StatisticType.Date_and_time:
                    return false;

                case StatisticType.Scoring_lap:
                    return false;
            }

            // New StatisticType members not named above are disabled.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
