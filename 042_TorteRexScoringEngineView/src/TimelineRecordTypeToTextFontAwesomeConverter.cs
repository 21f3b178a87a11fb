/*
 * Maps a timeline record type to a glyph string for a Font Awesome text element. It parses the
 * bound value's text as a TimelineRecordType, then picks a fixed private-use character per type,
 * with an empty string for any other type.
 */
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View;

public class TimelineRecordTypeToTextFontAwesomeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // https://fontawesome.com/cheatsheet

        if (!Enum.TryParse(value?.ToString(), out TimelineRecordType recordType))
        {
            // Null fails here because null?.ToString() gives null. A numeric string such as "999"
            // still parses, but then gets an empty string from the switch.
            return Visibility.Collapsed;
        }

        // SlowZoneCreated and SlowZoneRemoved share one glyph, so both look the same.
        return recordType switch
        {
            TimelineRecordType.GreenLightOn => "\uf0a0",
            TimelineRecordType.GreenLightOff => "\uf0a7",
            TimelineRecordType.CautionPeriodDeclared => "\uf89a",
            TimelineRecordType.SlowZoneCreated => "\uf024",    //fa-flag
            TimelineRecordType.SlowZoneRedeclared => "\uf0eb",    //fa-lightbulb
            TimelineRecordType.SlowZoneRemoved => "\uf024",    //fa-flag
            TimelineRecordType.RedFlagPeriodDeclared => "\uf0e2",    //fa-undo
            TimelineRecordType.LapsLeftCallAnnounce => "\uf308",
            _ => string.Empty,
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // This converter only works one way.
        throw new NotImplementedException();
    }
}
