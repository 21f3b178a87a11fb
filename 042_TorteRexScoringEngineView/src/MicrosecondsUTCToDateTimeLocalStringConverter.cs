/*
 * Displays a UTC microsecond timestamp as local date text. TimeHelper first converts it to a
 * DateTime, then DisplayHelper formats it with all three flags false. ConvertBack accepts a
 * DateTime or null, not text, and returns microseconds through TimeHelper.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.View
{
    public class MicrosecondsUTCToDateTimeLocalStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long? val = (long?)value;
            // Unlike the two sibling converters that pass true flags, a missing value here gives
            // null rather than an empty string.
            if (!val.HasValue) return null;
            var dateTime = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(val.Value);
            return DisplayHelper.DateTimeDisplay(dateTime, false, false, false);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime? val = (DateTime?)value;
            if (!val.HasValue) return null;
            return TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(val.Value);
        }
    }
}
