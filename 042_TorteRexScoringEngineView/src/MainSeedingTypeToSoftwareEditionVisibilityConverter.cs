/*
 * Decides whether each MainSeedingType choice is shown by asking PlanTypeHelper whether that
 * seeding type is allowed. Twelve of the thirteen handled members each go through their own helper
 * check, while FirstLap is Visible with no check. A null value, or a member without a case,
 * collapses. Each call asks the helper afresh, so the same value can give a different result when
 * the helper's answer changes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.View
{
    public class MainSeedingTypeToSoftwareEditionVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning here keeps the unboxing cast below from throwing NullReferenceException on
            // null.
            if (value == null)
                return Visibility.Collapsed;

            var v = (MainSeedingType)value;

            switch (v)
            {
                case MainSeedingType.Results:
                    return PlanTypeHelper.IsMainSeedingTypeResultsAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainSeedingType.QualPoints:
                    return PlanTypeHelper.IsMainSeedingTypeQualPointsAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainSeedingType.RacePoints:
                    return PlanTypeHelper.IsMainSeedingTypeRacePointsAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainSeedingType.Top5Average:
                    return PlanTypeHelper.IsMainSeedingTypeTop5AverageAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainSeedingType.Top2Consecutive:
                    return PlanTypeHelper.IsMainSeedingTypeTop2ConsecutiveAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainSeedingType.Top3Consecutive:
                    return PlanTypeHelper.IsMainSeedingTypeTop3ConsecutiveAllowed() ? Visibility.Visible : Visibility.Collapsed;

                // FirstLap has no plan check, so it stays Visible whatever PlanTypeHelper reports.
                case MainSeedingType.FirstLap:
                    return Visibility.Visible;

                case MainSeedingType.SecondFastestLap:
                    return PlanTypeHelper.IsMainSeedingTypeSecondFastestLapAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainSeedingType.FastestLap:
                    return PlanTypeHelper.IsMainSeedingTypeFastestLapAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainSeedingType.PillNumber:
                    return PlanTypeHelper.IsMainSeedingTypePillNumberAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainSeedingType.CompletedEventFinalResults:
                    return PlanTypeHelper.IsMainSeedingTypeCompletedEventFinalResultsAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainSeedingType.ActiveSeriesPosition:
                    return PlanTypeHelper.IsMainSeedingTypeActiveSeriesPositionAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainSeedingType.OnlineRegistrationDate:
                    return PlanTypeHelper.IsMainSeedingTypeOnlineRegistrationDateAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }

            // Reached by non-null values that match no case, such as an integer outside the
            // defined members that is stored as a MainSeedingType.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
