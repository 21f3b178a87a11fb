/*
 * Gives the display name of an application type, which matches the enum name except for
 * StreamDeck, shown as "Stream Deck". Unparseable text and values outside the listed members come
 * back as "Unknown", so the label is never empty.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View
{
    internal class ApplicationTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// The input may be the enum or its exact name: "StreamDeck" parses and returns "Stream
        /// Deck", while "streamdeck" fails and returns "Unknown".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Try to parse the enum value
            if (!Enum.TryParse<ApplicationType>(value.ToString()!, out ApplicationType applicationTypeEnum))
                return "Unknown";

            return applicationTypeEnum switch
            {
                ApplicationType.Unknown => "Unknown",
                ApplicationType.RaceBoard => "RaceBoard",
                ApplicationType.RaceStation => "RaceStation",
                ApplicationType.RaceVision => "RaceVision",
                ApplicationType.ScoringEngine => "ScoringEngine",
                ApplicationType.Scoreboard => "Scoreboard",
                ApplicationType.StreamDeck => "Stream Deck",
                ApplicationType.Browser => "Browser",
                _ => "Unknown",
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
