/*
 * Formats UTC microseconds as local date text with the DisplayHelper flags true, true, false. The
 * plain string converter passes three false values, and the microseconds variant passes three
 * true. Null becomes an empty string, and ConvertBack takes a DateTime? and returns microseconds
 * through TimeHelper.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.View
{
    public class MicrosecondsUTCToDateTimeLocalStringWithMillisecondsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long? val = (long?)value;
            if (!val.HasValue) return string.Empty;
            var dateTime = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(val.Value);
            return DisplayHelper.DateTimeDisplay(dateTime, true, true, false);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime? val = (DateTime?)value;
            if (!val.HasValue) return null;
            return TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(val.Value);
        }
    }
}
