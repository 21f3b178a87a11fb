/*
 * Decides whether a statistic-type option is shown in a WPF binding by turning a StatisticType
 * into a Visibility. Best is always shown. Every other listed type is shown only when its matching
 * PlanTypeHelper check allows it, so the result follows whatever that helper reports at the moment
 * of conversion. A null value, an unlisted type, or a check that returns false all give Collapsed.
 * The conversion works one way only.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View;

/// <summary>
/// Has no fields, so each Convert call depends only on its input value and on PlanTypeHelper.
/// </summary>
public class StatisticTypeToSoftwareEditionVisibilityConverter : IValueConverter
{
    #region Public Methods

    /// <summary>
    /// The parameter, targetType and culture arguments are ignored; only value and the helper
    /// checks decide the result.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null value is treated as hidden instead of being passed to the unboxing cast below.
        if (value is null) return Visibility.Collapsed;

        // This is an unboxing cast, not a parse, so a non-null value of another type, such as the
        // string "Best", throws InvalidCastException instead of being collapsed.
        StatisticType statisticType = (StatisticType)value;

        // Each arm with a when guard only matches if the guard is true; for example, HoleShot with
        // IsStatisticTypeHoleShotAllowed() returning false skips its arm and lands on the discard,
        // giving Collapsed. Best has no guard and is never hidden.
        Visibility visibility = statisticType switch
        {
            StatisticType.Best => Visibility.Visible,
            StatisticType.HoleShot when PlanTypeHelper.IsStatisticTypeHoleShotAllowed() => Visibility.Visible,
            StatisticType.Result when PlanTypeHelper.IsStatisticTypeResultAllowed() => Visibility.Visible,
            StatisticType.FastestLap when PlanTypeHelper.IsStatisticTypeFastestLapAllowed() => Visibility.Visible,
            StatisticType.SecondFastestLap when PlanTypeHelper.IsStatisticTypeSecondFastestLapAllowed() => Visibility.Visible,
            StatisticType.ThirdFastestLap when PlanTypeHelper.IsStatisticTypeThirdFastestLapAllowed() => Visibility.Visible,
            StatisticType.AverageLap when PlanTypeHelper.IsStatisticTypeAverageLapAllowed() => Visibility.Visible,
            StatisticType.Top5Average when PlanTypeHelper.IsStatisticTypeTop5AverageAllowed() => Visibility.Visible,
            StatisticType.Top10Average when PlanTypeHelper.IsStatisticTypeTop10AverageAllowed() => Visibility.Visible,
            StatisticType.Top15Average when PlanTypeHelper.IsStatisticTypeTop15AverageAllowed() => Visibility.Visible,
            StatisticType.Top2Consecutive when PlanTypeHelper.IsStatisticTypeTop2ConsecutiveAllowed() => Visibility.Visible,
            StatisticType.Top3Consecutive when PlanTypeHelper.IsStatisticTypeTop3ConsecutiveAllowed() => Visibility.Visible,
            StatisticType.StandardDeviation when PlanTypeHelper.IsStatisticTypeStandardDeviationAllowed() => Visibility.Visible,
            StatisticType.ConsistencyPercent when PlanTypeHelper.IsStatisticTypeConsistencyPercentAllowed() => Visibility.Visible,
            StatisticType.JokerLanePassedCount when PlanTypeHelper.IsStatisticTypeJokerLanePassedCountAllowed() => Visibility.Visible,
            StatisticType.FastestSpeedTrapKPH when PlanTypeHelper.IsStatisticTypeFastestSpeedTrapKPHAllowed() => Visibility.Visible,
            StatisticType.FastestRaceLineKPH when PlanTypeHelper.IsStatisticTypeFastestRaceLineKPHAllowed() => Visibility.Visible,
            StatisticType.BehindLeader when PlanTypeHelper.IsStatisticTypeBehindLeaderAllowed() => Visibility.Visible,
            StatisticType.BehindPreceding when PlanTypeHelper.IsStatisticTypeBehindPrecedingAllowed() => Visibility.Visible,
            StatisticType.SeedPosition when PlanTypeHelper.IsStatisticTypeSeedPositionAllowed() => Visibility.Visible,
            StatisticType.Points when PlanTypeHelper.IsStatisticTypePointsAllowed() => Visibility.Visible,
            StatisticType.Class when PlanTypeHelper.IsStatisticTypeClassAllowed() => Visibility.Visible,
            StatisticType.Sponsors when PlanTypeHelper.IsStatisticTypeSponsorsAllowed() => Visibility.Visible,
            StatisticType.DialInTime when PlanTypeHelper.IsStatisticTypeDialInTimeAllowed() => Visibility.Visible,
            StatisticType.ReactionTime when PlanTypeHelper.IsStatisticTypeReactionTimeAllowed() => Visibility.Visible,
            StatisticType.SixtyFootTime when PlanTypeHelper.IsStatisticTypeSixtyFootTimeAllowed() => Visibility.Visible,
            StatisticType.MidElapsedTime when PlanTypeHelper.IsStatisticTypeMidElapsedTimeAllowed() => Visibility.Visible,
            StatisticType.FinalElapsedTime when PlanTypeHelper.IsStatisticTypeFinalElapsedTimeAllowed() => Visibility.Visible,
            _ => Visibility.Collapsed
        };

        // Only Visible or Collapsed is ever returned, never Hidden, so a collapsed item takes up
        // no layout space.
        return visibility;
    }

    /// <summary>
    /// The binding must be one-way, because a write back from the target reaches this method.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any call throws NotImplementedException, so TwoWay or OneWayToSource bindings fail here.
        throw new NotImplementedException();
    }

    #endregion Public Methods
}
