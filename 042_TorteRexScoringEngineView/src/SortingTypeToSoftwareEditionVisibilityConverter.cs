/*
 * Converts a SortingType to a Visibility so a sorting option is shown only when the helper permits
 * it. For each type it calls the same PlanTypeHelper method as
 * SortingTypeToSoftwareEditionIsEnabledConverter and maps true to Visible and false to Collapsed.
 * As a result, the two converters agree for every listed type, and a mapping change has to be made
 * in both. Null input, AverageLap, Point and unlisted values are Collapsed.
 */
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View
{
    public class SortingTypeToSoftwareEditionVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed rather than Hidden means that a missing value also frees the element's
            // layout space.
            if (value == null)
            {
                return Visibility.Collapsed;
            }

            // Unboxing requires a boxed SortingType. A value of a different type throws
            // InvalidCastException.
            SortingType sortingType = (SortingType)value;

            switch (sortingType)
            {
                case SortingType.Result:
                    return PlanTypeHelper.IsSortingTypeResultAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case SortingType.Top3Consecutive:
                    return PlanTypeHelper.IsSortingTypeTop3ConsecutiveAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case SortingType.Top5Average:
                    return PlanTypeHelper.IsSortingTypeTop5AverageAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case SortingType.FastestLap:
                    return PlanTypeHelper.IsSortingTypeFastestLapAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case SortingType.Top2Consecutive:
                    return PlanTypeHelper.IsSortingTypeTop2ConsecutiveAllowed() ? Visibility.Visible : Visibility.Collapsed;

                // AverageLap and Point skip the helper and are hidden under every helper result.
                case SortingType.AverageLap:
                    return Visibility.Collapsed;

                case SortingType.ResultAndSector:
                    return PlanTypeHelper.IsSortingTypeResultAndSectorAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case SortingType.ResultAndSplit:
                    return PlanTypeHelper.IsSortingTypeResultAndSplitAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case SortingType.Point:
                    return Visibility.Collapsed;

                case SortingType.DragRaceResult:
                    return PlanTypeHelper.IsSortingTypeDragRaceResultAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }

            // Any enum value not covered above ends up hidden.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
