/*
 * Converts both ways between a UTC microsecond count held as a long and a local DateTime, handing
 * each direction to TimeHelper. Null passes through as null in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.View
{
    public class MicrosecondsUTCToDateTimeLocalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Casting to long? accepts a boxed long or null, and other types, including a boxed
            // int, throw InvalidCastException.
            var val = (long?)value;
            if (!val.HasValue) return null;
            return TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(val.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime? val = (DateTime?)value;
            if (!val.HasValue) return null;
            return TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(val.Value);
        }
    }
}
