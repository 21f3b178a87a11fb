using System;
using System.Text.RegularExpressions;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Provides utility methods for color conversion and manipulation, including conversion between color names,
    /// hexadecimal strings, and image formats suitable for WPF applications.
    /// </summary>
    /// <remarks>ColorHelper contains static methods for converting color values stored in XAML format to standard
    /// hexadecimal color strings for web use, handling color name conversions, and converting System.Drawing.Image
    /// objects to Base64-encoded strings. Intended primarily for situations where color data must be shared between
    /// WPF components, web applications, or serialized for storage or transmission.</remarks>
    public static class ColorHelper
    {

        /// <summary>
        /// Converts a color name to its hexadecimal representation.
        /// </summary>
        /// <param name="colorName">The name of the color to convert. Can be a valid hexadecimal string or a named color.</param>
        /// <returns>A string containing the hexadecimal representation of the color, or null if the conversion fails.</returns>
        public static string ColorNameToHexadecimal(string colorName)
        {
            try
            {
                // The pattern is anchored only at the end, so any string ending in six to nine hex
                // digits or '#' characters passes unchanged, including longer text.
                string hexadecimalRegex = "([#A-Fa-f0-9]){6,9}$";

                if (Regex.IsMatch(colorName, hexadecimalRegex))
                    return colorName;
                else
                {
                    // Color.FromName yields a zero-valued color for an unknown name rather than
                    // throwing, so an unrecognised name still produces a hex string.
                    int argb = Color.FromName(colorName).ToArgb();
                    // ToArgb includes the alpha byte, so a named color usually formats as eight
                    // lowercase hex digits, for example Red gives "#ffff0000"; {0:x6} only pads to
                    // a minimum of six.
                    return String.Format("#{0:x6}", argb);
                }
            }
            catch
            {
                // Any failure, such as a null name making Regex.IsMatch throw, is reported as null
                // rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// Converts the specified System.Drawing.Image to a Base64-encoded string using the given image format.
        /// </summary>
        /// <param name="image">The image to convert. Cannot be null.</param>
        /// <param name="format">The format to use when encoding the image. Specifies the output image format.</param>
        /// <returns>A Base64-encoded string representing the image data in the specified format.</returns>
        public static string ImageToBase64String(System.Drawing.Image image, ImageFormat format)
        {
            using (MemoryStream m = new MemoryStream())
            {
                // Save writes the whole encoded image into the stream, so ToArray captures the
                // complete file bytes in the requested format.
                image.Save(m, format);
                byte[] imageBytes = m.ToArray();

                // Convert byte[] to Base64 String
                return Convert.ToBase64String(imageBytes);
            }
        }
        /// <summary>
        /// Converts a color string from XAML format to a standard web hexadecimal color code.
        /// </summary>
        /// <remarks>This method extracts the last six characters of the input string, assuming they
        /// represent an RGB color value. If the input is null or shorter than six characters, it is
        /// returned unchanged.</remarks>
        /// <param name="color">The color string in XAML format. Must contain at least six characters representing an RGB value. If
        /// null or shorter than six characters, the input is returned unchanged.</param>
        /// <returns>A string containing the hexadecimal color code for use in web applications, prefixed with '#'. If the input
        /// is null or does not contain enough characters, the original input is returned.</returns>
        public static string ConvertFromXAMLToWebWithHash(string color)
        {
            if (color == null)
                return color;
            else
            {
                // Strings shorter than six characters cannot hold an RGB value and are passed back
                // as they are.
                if (color.Length < 6)
                    return color;
                else
                {
                    // Only the last six characters are kept, which drops a leading alpha pair:
                    // "#FF00FF00" becomes "#00FF00".
                    return "#" + color.Substring(color.Length - 6, 6);
                }
            }
        }

        /// <summary>
        /// Converts a color string from XAML format to its 6-character web hexadecimal representation.
        /// </summary>
        /// <param name="color">The color string in XAML format, typically including an optional alpha value (for example, "FF0000FF" for
        /// blue). If the input is shorter than 6 characters or is null, the original value is returned.</param>
        /// <returns>A string containing the last 6 characters of the input, representing the color in web hexadecimal format.
        /// If the input is null or shorter than 6 characters, the original input is returned.</returns>
        public static string ConvertFromXAMLToWeb(string color)
        {
            if (color == null)
                return color;
            else
            {
                if (color.Length < 6)
                    return color;
                else
                {
                    // Same trimming as the hash variant but without the '#', so "FF0000FF" becomes
                    // "0000FF".
                    return color.Substring(color.Length - 6, 6);
                }
            }
        }
    }
}
