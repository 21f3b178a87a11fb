/*
 * Works as the counterpart of the cloud URL converter, making the file path element Visible only
 * for Local. Custom has no case of its own and reaches the final Collapsed, as do undefined values
 * and text that does not parse.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TorteRex.DeviceCenter.LorreFen.Objects.Enums;

namespace TorteRex.ScoringEngine.View
{
    public class LorreFenOutputLocationTypeToFilePathVisibilityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LorreFenOutputLocationType lorreFenOutputLocationType;

            if (!Enum.TryParse(value.ToString(), out lorreFenOutputLocationType))
            {
                return Visibility.Collapsed;
            }

            // For example, Custom skips both cases here and falls through to the return after the
            // switch.
            switch (lorreFenOutputLocationType)
            {
                case LorreFenOutputLocationType.Local:
                    return Visibility.Visible;

                case LorreFenOutputLocationType.Cloud:
                    return Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
