/*
 * Maps a FlagType to a background color string in #AARRGGBB form for race messages. Every entry
 * uses FF alpha, so each color is fully opaque. Input is parsed through ToString and
 * Enum.TryParse, and null, unparsable input, None and unmatched values fall back to the standard
 * blue.
 */
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace TorteRex.RaceVision.View
{
    public class FlagTypeToRaceMessageBackgroundColorConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "#FF01B2F0"; // Standard blue
            }

            // Numeric text also parses here, and an undefined number falls through to the default
            // blue.
            if (!Enum.TryParse<FlagType>(value.ToString(), out var flagType))
            {
                return "#FF01B2F0"; // Standard blue
            }

            switch (flagType)
            {
                case FlagType.None:
                    return "#FF01B2F0"; // Standard blue
                case FlagType.BlueFlag:
                    // Light soft purple
                    return "#FFB19CD9";
                case FlagType.GreenFlag:
                    return "#FF07A728";
                case FlagType.YellowFlag:
                    // This yellow is muted: red 0x8F is 143, green 0xA7 is 167 and blue 0x28 is
                    // 40, which gives a darker olive tone.
                    return "#FF8FA728";
                case FlagType.RedFlag:
                    return "#FFAA0000";
                case FlagType.WhiteFlag:
                    // Light soft white
                    return "#FFBBBBBB";
                // Finished uses a darker grey than WhiteFlag's #FFBBBBBB, so the two messages
                // differ in background.
                case FlagType.Finished:
                    return "#FF777777";
                default:
                    return "#FF01B2F0"; // Standard blue
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
