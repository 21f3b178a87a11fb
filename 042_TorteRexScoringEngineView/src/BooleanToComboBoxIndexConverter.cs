using System;
using System.Globalization;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Maps false to index 0 and true to index 1, so the combo box items must be ordered No then
    /// Yes.
    /// </summary>
    public class BooleanToComboBoxIndexConverter : IValueConverter
    {
        /// <summary>
        /// Throws if the value is null or not a bool.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool)value) == true ? 1 : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value coming back may be a string or a boxed int index.
            // Anything other than "1" becomes false.
            return value?.ToString() switch
            {
                "0" => false,
                "1" => true,
                _ => false,
            };
        }
    }
}
