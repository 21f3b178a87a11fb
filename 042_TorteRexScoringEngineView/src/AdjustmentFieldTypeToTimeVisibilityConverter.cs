/*
 * Chooses the visibility of a time field from an adjustment field type. It is visible for the DNF,
 * penalty, component, start-time-added or removed, member, out-of-course time-applied, split and
 * tag decoder types, and collapsed for the rest. The input is parsed from its ToString text, so a
 * boxed enum or its exact name both work, and unparseable text collapses.
 */
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View
{
    public class AdjustmentFieldTypeToTimeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Try to parse the enum value
            if (!Enum.TryParse<AdjustmentFieldType>(value.ToString(), out AdjustmentFieldType dataTypeEnum))
                return Visibility.Collapsed;

            // Switch for enum values
#pragma warning disable IDE0010 // Do not complain that enum values are not mapped below
            switch (dataTypeEnum)
            {
                case AdjustmentFieldType.OutOfCourseEntries:
                case AdjustmentFieldType.OutOfCourseExits:
                    return Visibility.Collapsed;

                // Override, clock offset and start-to-finish types hide the time field, as do the
                // bib decoder types below.
                case AdjustmentFieldType.OverrideTime:
                case AdjustmentFieldType.ClockOffset:
                case AdjustmentFieldType.StartToFinish:
                    return Visibility.Collapsed;

                case AdjustmentFieldType.DNF_TimeApplied:
                case AdjustmentFieldType.Penalty_TimeApplied:
                case AdjustmentFieldType.ComponentTime:
                case AdjustmentFieldType.StartTimeAdded:
                case AdjustmentFieldType.StartTimeRemoved:
                case AdjustmentFieldType.MemberDNF:
                case AdjustmentFieldType.MemberPenalty:
                    return Visibility.Visible;

                case AdjustmentFieldType.BibDecoderMismatch:
                case AdjustmentFieldType.BibDecoderNoValue:
                case AdjustmentFieldType.BibDecoderNoDetectionReaderPosition:
                    return Visibility.Collapsed;

                case AdjustmentFieldType.OutOfCourse_TimeApplied:
                case AdjustmentFieldType.ComponentTimeSplit:
                case AdjustmentFieldType.TagDecoderMismatch:
                case AdjustmentFieldType.TagDecoderNoValue:
                case AdjustmentFieldType.Penalty:
                    return Visibility.Visible;
            }
#pragma warning restore IDE0010

            // Defined but unlisted members and undefined numeric values, such as "999", both end
            // here as Collapsed.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
