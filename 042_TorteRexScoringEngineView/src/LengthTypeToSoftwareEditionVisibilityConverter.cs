/*
 * Maps a LengthType to a Visibility so that each length option shows only when PlanTypeHelper
 * reports it allowed. Convert asks the helper about the one value it receives, at the time of the
 * call. Null, and any value outside the three handled cases, gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.View
{
    public class LengthTypeToSoftwareEditionVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;

            // Unboxing needs a boxed LengthType, and a value of another type such as a string
            // throws InvalidCastException here.
            var v = (LengthType)value;

            switch (v)
            {
                case LengthType.Time:
                    return PlanTypeHelper.IsLengthTypeTimeAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case LengthType.Laps:
                    return PlanTypeHelper.IsLengthTypeLapsAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case LengthType.None:
                    return PlanTypeHelper.IsLengthTypeNoneAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
