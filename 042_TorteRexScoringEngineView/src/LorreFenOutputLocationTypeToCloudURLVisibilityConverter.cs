/*
 * Shows the cloud URL element only for the Cloud output location. Custom, Local, unparsable text
 * and undefined values all collapse it. Convert works from value.ToString(), so it takes either a
 * boxed LorreFenOutputLocationType or its name as text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TorteRex.DeviceCenter.LorreFen.Objects.Enums;

namespace TorteRex.ScoringEngine.View
{
    public class LorreFenOutputLocationTypeToCloudURLVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LorreFenOutputLocationType lorreFenOutputLocationType;

            // The parse is case-sensitive: "Cloud" succeeds, while "cloud" fails and returns
            // Collapsed.
            if (!Enum.TryParse(value.ToString(), out lorreFenOutputLocationType))
            {
                return Visibility.Collapsed;
            }

            switch (lorreFenOutputLocationType)
            {
                case LorreFenOutputLocationType.Custom:
                case LorreFenOutputLocationType.Local:
                    return Visibility.Collapsed;

                case LorreFenOutputLocationType.Cloud:
                    return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
