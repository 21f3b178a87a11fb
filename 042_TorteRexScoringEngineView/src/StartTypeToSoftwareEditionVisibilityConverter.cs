/*
 * Shows a start-type option only when PlanTypeHelper allows that start type. Each of Stagger,
 * HeadsUp, StartOnFirstPassing and DragRace is mapped to its own permission check. A null value
 * and any start type outside these four are Collapsed.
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
    public class StartTypeToSoftwareEditionVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            // A non-null value must be a boxed StartType, or this cast throws
            // InvalidCastException.
            StartType startType = (StartType)value;

            switch (startType)
            {
                case StartType.Stagger:
                    return PlanTypeHelper.IsStartTypeStaggerAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case StartType.HeadsUp:
                    return PlanTypeHelper.IsStartTypeHeadsUpAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case StartType.StartOnFirstPassing:
                    return PlanTypeHelper.IsStartTypeStartOnFirstPassingAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case StartType.DragRace:
                    return PlanTypeHelper.IsStartTypeDragRaceAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }

            // Reached only for start types the switch does not name; these are hidden without
            // consulting the helper.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
