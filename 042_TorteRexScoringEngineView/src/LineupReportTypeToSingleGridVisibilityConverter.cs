/*
 * Turns a LineupReportType into the Visibility of a single grid, and only ShowTwoGrids gives
 * Visible. Convert parses the text of the value, so a boxed enum and a matching name string both
 * work. Anything that does not parse gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TorteRex.Reporting.Objects.Enums;

namespace TorteRex.ScoringEngine.View
{
    public class LineupReportTypeToSingleGridVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LineupReportType reportType;

            // TryParse also accepts numeric text, so "99" parses to an undefined value and ends at
            // the final Collapsed.
            if (!Enum.TryParse(value.ToString(), out reportType))
            {
                return Visibility.Collapsed;
            }

            switch (reportType)
            {
                case LineupReportType.ShowFull:
                case LineupReportType.ShowReRunOnly:
                    return Visibility.Collapsed;
                case LineupReportType.ShowTwoGrids:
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
