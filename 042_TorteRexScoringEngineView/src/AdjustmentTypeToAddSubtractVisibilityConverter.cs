/*
 * Shows the add/subtract input only when the bound value is AdjustmentType.AddSubtract, and
 * collapses it otherwise.
 */
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View
{
    public class AdjustmentTypeToAddSubtractVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// This converter pattern-matches on the type instead of parsing text, so a string
        /// "AddSubtract" or a null value collapses.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Handle empty value
            if (value is not AdjustmentType dataTypeEnum)
                return Visibility.Collapsed;

            // Switch for enum values
            switch (dataTypeEnum)
            {
                case AdjustmentType.Override:
                    return Visibility.Collapsed;
                case AdjustmentType.AddSubtract:
                    return Visibility.Visible;
                // Any other AdjustmentType member, including one added later, stays hidden.
                default:
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
