/*
 * Maps a FlagType to the name of a color for an icon. The value goes through ToString and
 * Enum.TryParse, so either an enum value or its name string is accepted. Null, unparsable input,
 * None and any unmatched value all give "Red". WhiteFlag and Finished share "White", so the two
 * can't be told apart by this color alone.
 */
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace TorteRex.RaceVision.View
{
    public class FlagTypeToFontAwesomeIconColorConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "Red";
            }

            // TryParse also accepts numeric text. An undefined number such as "99" parses
            // successfully and ends up in the default branch.
            if (!Enum.TryParse<FlagType>(value.ToString(), out var flagType))
            {
                return "Red";
            }

            switch (flagType)
            {
                case FlagType.None:
                    return "Red";
                case FlagType.GreenFlag:
                    return "Green";
                case FlagType.YellowFlag:
                    return "Yellow";
                case FlagType.RedFlag:
                    return "Red";
                case FlagType.BlueFlag:
                    // BlueFlag is shown as Purple rather than blue.
                    return "Purple";
                case FlagType.WhiteFlag:
                    return "White";
                case FlagType.Finished:
                    return "White";
                default:
                    return "Red";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
