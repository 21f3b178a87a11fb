/*
 * Turns a SortingType into a boolean for an IsEnabled binding. Each sorting type is checked
 * against its own PlanTypeHelper permission method, so an option's enabled state follows what the
 * helper reports. Null input, AverageLap, Point and any unlisted value are disabled outright
 * without asking the helper. SortingTypeToSoftwareEditionVisibilityConverter applies the same
 * per-type checks but returns a Visibility, so keeping the two in step means editing both.
 */
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View
{
    public class SortingTypeToSoftwareEditionIsEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            // A non-null value must be a boxed SortingType, or this unboxing throws
            // InvalidCastException.
            SortingType sortingType = (SortingType)value;

            switch (sortingType)
            {
                case SortingType.Result:
                    return PlanTypeHelper.IsSortingTypeResultAllowed();

                case SortingType.Top3Consecutive:
                    return PlanTypeHelper.IsSortingTypeTop3ConsecutiveAllowed();

                case SortingType.Top5Average:
                    return PlanTypeHelper.IsSortingTypeTop5AverageAllowed();

                case SortingType.FastestLap:
                    return PlanTypeHelper.IsSortingTypeFastestLapAllowed();

                case SortingType.Top2Consecutive:
                    return PlanTypeHelper.IsSortingTypeTop2ConsecutiveAllowed();

                // AverageLap and Point never consult the helper, so they stay disabled whatever it
                // would report.
                case SortingType.AverageLap:
                    return false;

                case SortingType.ResultAndSector:
                    return PlanTypeHelper.IsSortingTypeResultAndSectorAllowed();

                case SortingType.ResultAndSplit:
                    return PlanTypeHelper.IsSortingTypeResultAndSplitAllowed();

                case SortingType.Point:
                    return false;

                case SortingType.DragRaceResult:
                    return PlanTypeHelper.IsSortingTypeDragRaceResultAllowed();
            }

            // Values outside the listed cases, such as a newly added enum member, default to
            // disabled.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
