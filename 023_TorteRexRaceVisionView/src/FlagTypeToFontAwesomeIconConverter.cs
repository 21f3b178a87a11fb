/*
 * Maps a FlagType to a single icon-font glyph character. Each glyph is written as a hex HTML
 * entity and decoded at runtime. The five race flags share one glyph and Finished has its own.
 * Null, unparsable input, None and unmatched values all share a fallback glyph.
 */
using TorteRex.TimingEngine.Enums;
using System;
using System.Globalization;
using System.Net;
using System.Windows.Data;

namespace TorteRex.RaceVision.View
{
    public class FlagTypeToFontAwesomeIconConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // HtmlDecode turns the entity into a one-character string, and [0] returns that
                // char, so the binding receives a char rather than a string.
                return WebUtility.HtmlDecode("&#xf05e;")[0];
            }

            if (!Enum.TryParse<FlagType>(value.ToString(), out var flagType))
            {
                return WebUtility.HtmlDecode("&#xf05e;")[0];
            }

            switch (flagType)
            {
                case FlagType.None:
                    return WebUtility.HtmlDecode("&#xf05e;")[0];
                case FlagType.GreenFlag:
                case FlagType.YellowFlag:
                case FlagType.RedFlag:
                case FlagType.BlueFlag:
                case FlagType.WhiteFlag:
                    // These five flags get the same glyph, so this converter alone does not tell
                    // them apart.
                    return WebUtility.HtmlDecode("&#xf024;")[0];
                case FlagType.Finished:
                    return WebUtility.HtmlDecode("&#xf11e;")[0];
                default:
                    return WebUtility.HtmlDecode("&#xf05e;")[0];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
