/*
 * Turns an application type, given as the enum or its name, into a relative path to its logo
 * image; the StreamDeck type uses the Elgato image. Unparseable input and types without a logo,
 * such as Unknown, yield null, so the bound image shows nothing.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View
{
    internal class ApplicationTypeToLogoImageConverter : IValueConverter
    {
        /// <summary>
        /// Text is parsed case-sensitively from ToString, so "raceBoard" yields null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Try to parse the enum value
            if (!Enum.TryParse<ApplicationType>(value.ToString()!, out ApplicationType applicationTypeEnum))
                return null!;

            return applicationTypeEnum switch
            {
                ApplicationType.RaceBoard         => "../Images/RaceBoard.png",
                ApplicationType.RaceStation       => "../Images/RaceStation.png",
                ApplicationType.RaceVision        => "../Images/RaceVision.png",
                ApplicationType.ScoringEngine     => "../Images/ScoringEngine.png",
                ApplicationType.Scoreboard        => "../Images/Scoreboard.png",
                ApplicationType.StreamDeck        => "../Images/Elgato.png",
                ApplicationType.Browser           => "../Images/Browser.png",
                _                                 => null!,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
