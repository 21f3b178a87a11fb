/*
 * Turns flag states and manufacturer names into values a WPF binding can show: an icon glyph
 * character, color name strings, ARGB hex color strings and logo bitmaps. The four flag converters
 * each parse the bound value as a FlagType through its string form and pick a result per flag.
 * They fall back to the NONE result for null, unparsable or unlisted values. The two logo
 * converters look a name up in a list held on ScoringEngineGlobal and decode the stored bytes into
 * a BitmapImage. Every ConvertBack throws NotImplementedException, so these converters only work
 * in one-way bindings.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.View
{
    public class FlagTypeToFontAwesomeIconConverter : IValueConverter
    {
        /// <summary>
        /// Returns a single char, not a string, indexed out of the decoded HTML character
        /// reference, so the target must render it in an icon font. Parsing goes through ToString,
        /// so both a FlagType value and its name string such as "GREENFLAG" are accepted. A numeric
        /// string like "99" also parses, but it matches no case and lands in default.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return WebUtility.HtmlDecode("&#xf05e;")[0];
            if (!Enum.TryParse(value.ToString(), out FlagType flagType)) return WebUtility.HtmlDecode("&#xf05e;")[0];

            switch (flagType)
            {
                case FlagType.NONE:
                    return WebUtility.HtmlDecode("&#xf05e;")[0]; // Ban (circle-slash)
                // These five states share one glyph; on screen they are told apart only by the
                // color converter below.
                case FlagType.GREENFLAG:
                case FlagType.YELLOWFLAG:
                case FlagType.CAUTION:
                case FlagType.RESTARTINGSOON:
                case FlagType.SLOWASPOSSIBLE:
                    return WebUtility.HtmlDecode("&#xf024;")[0]; // Flag
                case FlagType.FULLCOURSEYELLOW:
                    return WebUtility.HtmlDecode("&#xf11e;")[0];
                default:
                    return WebUtility.HtmlDecode("&#xf05e;")[0]; // Ban
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class FlagTypeToFontAwesomeIconColorConverter : IValueConverter
    {
        /// <summary>
        /// Returns a color name string rather than a Brush, leaving any further conversion to the
        /// binding. NONE, CAUTION, null and unknown input all give "Red", and SLOWASPOSSIBLE and
        /// FULLCOURSEYELLOW both give "White".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return "Red"; // Default fallback
            if (!Enum.TryParse(value.ToString(), out FlagType flagType)) return "Red";

            switch (flagType)
            {
                case FlagType.NONE:
                    return "Red";
                case FlagType.GREENFLAG:
                    return "Green";
                case FlagType.YELLOWFLAG:
                    return "Yellow";
                case FlagType.CAUTION:
                    return "Red";
                case FlagType.RESTARTINGSOON:
                    return "Purple";
                case FlagType.SLOWASPOSSIBLE:
                    return "White";
                case FlagType.FULLCOURSEYELLOW:
                    return "White";
                default:
                    return "Red";
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class FlagTypeToRaceMessageBackgroundColorConverter : IValueConverter
    {
        /// <summary>
        /// Each case returns an #AARRGGBB hex string with full alpha. Null, unparsable and unlisted
        /// values share the NONE color.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return "#FF01B2F0"; // Default fallback
            if (!Enum.TryParse(value.ToString(), out FlagType flagType)) return "#FF01B2F0";

            switch (flagType)
            {
                case FlagType.NONE:
                    return "#FF01B2F0";
                case FlagType.GREENFLAG:
                    return "#FF07A728";
                case FlagType.YELLOWFLAG:
                    return "#FF8FA728";
                case FlagType.CAUTION:
                    return "#FFAA0000";
                case FlagType.RESTARTINGSOON:
                    return "#FFB19CD9";
                case FlagType.SLOWASPOSSIBLE:
                    return "#FFBBBBBB";
                case FlagType.FULLCOURSEYELLOW:
                    return "#FF777777";
                default:
                    return "#FF01B2F0";
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class FlagTypeToRaceMessageForegroundColorConverter : IValueConverter
    {
        /// <summary>
        /// Follows the background converter case by case, passing a hex color to
        /// DisplayHelper.GetReadableForegroundColor and returning whatever it gives. Nothing links
        /// these hex values to the background converter's, so a color changed there is not picked
        /// up here.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return DisplayHelper.GetReadableForegroundColor("#FF01B2F0"); // Default fallback
            if (!Enum.TryParse(value.ToString(), out FlagType flagType)) return DisplayHelper.GetReadableForegroundColor("#FF01B2F0");

            switch (flagType)
            {
                case FlagType.NONE:
                    return DisplayHelper.GetReadableForegroundColor("#FF01B2F0");
                case FlagType.GREENFLAG:
                    return DisplayHelper.GetReadableForegroundColor("#FF07A728");
                case FlagType.YELLOWFLAG:
                    return DisplayHelper.GetReadableForegroundColor("#FF8FA728");
                case FlagType.CAUTION:
                    return DisplayHelper.GetReadableForegroundColor("#FFFF0000");
                case FlagType.RESTARTINGSOON:
                    return DisplayHelper.GetReadableForegroundColor("#FFB19CD9");
                case FlagType.SLOWASPOSSIBLE:
                    return DisplayHelper.GetReadableForegroundColor("#FFBBBBBB");
                case FlagType.FULLCOURSEYELLOW:
                    return DisplayHelper.GetReadableForegroundColor("#FF777777");
                default:
                    return DisplayHelper.GetReadableForegroundColor("#FF01B2F0");
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class GlobalChassisManufacturerNameToGlobalChassisManufacturerLogoImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null name gives no image.
            if (value == null) return null;

            // String == is an exact, case-sensitive comparison, and if names repeat, the first
            // matching entry in list order wins. The cast requires the bound value to be a string.
            var chassisManufacturerLogo = ScoringEngineGlobal.GlobalChassisManufacturerLogos.Where(x => x.Name == (string)value).FirstOrDefault();
            if (chassisManufacturerLogo == null) return null;
            // An entry with no bytes yields no image instead of a decode attempt.
            if (chassisManufacturerLogo.ImageBytes.Length == 0) return null;

            using (MemoryStream stream = new MemoryStream(chassisManufacturerLogo.ImageBytes))
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad makes EndInit read the whole stream into the bitmap. That is what lets
                // the using block dispose the MemoryStream as soon as the bitmap is returned; with
                // deferred loading, the image would later read from a closed stream.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                return bitmap;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class GlobalManufacturerNameToGlobalManufacturerLogoImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;

            // Same lookup, empty-byte check and OnLoad decode as the chassis converter, but
            // against GlobalManufacturerLogos.
            var manufacturerLogo = ScoringEngineGlobal.GlobalManufacturerLogos.Where(x => x.Name == (string)value).FirstOrDefault();
            if (manufacturerLogo == null) return null;
            if (manufacturerLogo.ImageBytes.Length == 0) return null;

            using (MemoryStream stream = new MemoryStream(manufacturerLogo.ImageBytes))
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                return bitmap;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
