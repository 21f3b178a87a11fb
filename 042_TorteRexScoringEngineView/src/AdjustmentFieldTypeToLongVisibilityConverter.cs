/*
 * Maps an adjustment field type to the visibility of a field bound in XAML. The field is shown
 * only for the bib decoder mismatch and no-value types and the out-of-course entry and exit types.
 * The input is parsed from its ToString text, so it may be the enum itself or its exact name.
 * Every other case, including unparseable input, is collapsed, and none of the types shown here
 * are also shown by the time visibility converter.
 */
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View
{
    public class AdjustmentFieldTypeToLongVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// TryParse is case-sensitive here, so "bibDecoderMismatch" fails and collapses. A numeric
        /// string such as "999" parses even with no matching member and then reaches the fallback
        /// below.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Try to parse the enum value
            if (!Enum.TryParse<AdjustmentFieldType>(value.ToString(), out AdjustmentFieldType dataTypeEnum))
                return Visibility.Collapsed;

            // Switch for enum values
#pragma warning disable IDE0010 // Do not complain that enum values are not mapped below
            switch (dataTypeEnum)
            {
                case AdjustmentFieldType.OverrideTime:
                case AdjustmentFieldType.ClockOffset:
                case AdjustmentFieldType.StartToFinish:
                case AdjustmentFieldType.DNF_TimeApplied:
                case AdjustmentFieldType.Penalty_TimeApplied:
                case AdjustmentFieldType.ComponentTime:
                case AdjustmentFieldType.StartTimeAdded:
                case AdjustmentFieldType.StartTimeRemoved:
                case AdjustmentFieldType.MemberDNF:
                case AdjustmentFieldType.MemberPenalty:
                    return Visibility.Collapsed;

                // Only these two bib decoder types and the two out-of-course types below return
                // Visible.
                case AdjustmentFieldType.BibDecoderMismatch:
                case AdjustmentFieldType.BibDecoderNoValue:
                    return Visibility.Visible;

                case AdjustmentFieldType.BibDecoderNoDetectionReaderPosition:
                case AdjustmentFieldType.OutOfCourse_TimeApplied:
                case AdjustmentFieldType.ComponentTimeSplit:
                case AdjustmentFieldType.TagDecoderMismatch:
                case AdjustmentFieldType.TagDecoderNoValue:
                case AdjustmentFieldType.Penalty:
                    return Visibility.Collapsed;

                case AdjustmentFieldType.OutOfCourseEntries:
                case AdjustmentFieldType.OutOfCourseExits:
                    return Visibility.Visible;
            }
#pragma warning restore IDE0010

            // Reached by any parsed value not listed above, so a newly added enum member stays
            // hidden until it is given a case.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; writing a value back raises.
            throw new NotImplementedException();
        }
    }
}
