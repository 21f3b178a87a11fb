/*
 * Picks black or white text for a hex background colour by weighting the squared RGB channels into
 * a perceived brightness and comparing it with a cutoff.
 */
using System;
using System.Windows.Media;

namespace TorteRex.RaceVision.View.Helpers
{
    public static class ColorHelper
    {
        public static string GetReadableForegroundColor(string hexadecimalRgb)
        {
            var color = (Color)ColorConverter.ConvertFromString(hexadecimalRgb);

            var perceivedBrightness = Math.Sqrt(
                color.R * color.R * 0.299 + 
                color.G * color.G * 0.587 + 
                color.B * color.B * 0.114
            );

            // Example: #FFFF00 gives sqrt(65025 × 0.886) ≈ 240, which is above 150, so the text is
            // black.
            return perceivedBrightness > 150 ? "#000000" : "#FFFFFF";
        }
    }
}
