/*
 * Renders small WPF user controls to PNG byte arrays for use as report images. Each method builds
 * its control and runs Measure and Arrange at a fixed pixel size. It then draws the control into a
 * 96-DPI Pbgra32 RenderTargetBitmap, freezes it and encodes a single PNG frame through a
 * MemoryStream. Any exception yields an empty array instead of propagating, so callers must treat
 * a zero-length result as no image. Creating WPF controls requires the calling thread to be STA.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TorteRex.Reporting.Rdlc.UserControls;

namespace TorteRex.Reporting.Rdlc.Helpers;

public static class ImageHelper
{
    [STAThread]
    public static byte[] RaceClassColorImageForReport(string color = "#01B2F0")
    {
        try
        {
            byte[]? final = null;

            // Only an explicit null reaches this point, because the parameter default applies when
            // the argument is omitted; null is mapped to white.
            if (color == null)
            {
                color = "#FFFFFF";
            }

            var userControl = new RoundedRectangle(color);

            // Without Measure and Arrange the detached control has no laid-out size to draw. Both
            // use the same 80x80 box as the bitmap, so the output is neither cropped nor padded.
            userControl.Measure(new Size(80, 80));
            userControl.Arrange(new Rect(new Size(80, 80)));

            // At 96 DPI one device-independent unit equals one pixel, so the 80x80 layout exactly
            // fills the 80x80 bitmap.
            var renderTargetBitmap = new RenderTargetBitmap(80, 80, 96d, 96d,
                System.Windows.Media.PixelFormats.Pbgra32);
            renderTargetBitmap.Render(userControl);
            renderTargetBitmap.Freeze();

            var encoder = new PngBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));

            using (var stream = new System.IO.MemoryStream())
            {
                encoder.Save(stream);
                // ToArray copies the encoded bytes out, so the returned array stays valid after
                // the stream is disposed.
                final = stream.ToArray();
            }

            return final;
        }
        catch (Exception)
        {
            // Any failure, such as a colour string BrushConverter cannot parse, produces an empty
            // array rather than an exception.
            return new byte[0];
        }
    }

    /// <summary>
    /// Uses the same pipeline at 80x80 to draw the number in primaryColor on a secondaryColor
    /// background. No null substitution happens here, so a null colour ends in the empty-array
    /// path.
    /// </summary>
    [STAThread]
    public static byte[] RaceNumberImageForReport(string number, string primaryColor = "#FFFFFF", string secondaryColor = "#1D8FB8")
    {
        try
        {
            byte[]? final = null;

            var userControl = new RaceNumber(number, primaryColor, secondaryColor);

            userControl.Measure(new Size(80, 80));
            userControl.Arrange(new Rect(new Size(80, 80)));

            var renderTargetBitmap = new RenderTargetBitmap(80, 80, 96d, 96d,
                System.Windows.Media.PixelFormats.Pbgra32);
            renderTargetBitmap.Render(userControl);
            renderTargetBitmap.Freeze();

            var encoder = new PngBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));

            using (var stream = new System.IO.MemoryStream())
            {
                encoder.Save(stream);
                final = stream.ToArray();
            }

            return final;
        }
        catch (Exception)
        {
            return new byte[0];
        }
    }
    
    /// <summary>
    /// Uses the same pipeline at 52x26 for a wide badge. Both colours are required because neither
    /// has a default.
    /// </summary>
    [STAThread]
    public static byte[] CarNumberImageForReport(string number, string primaryColor, string secondaryColor)
    {
        try
        {
            byte[]? final = null;

            var userControl = new CarNumber(number, primaryColor, secondaryColor);

            userControl.Measure(new Size(52, 26));
            userControl.Arrange(new Rect(new Size(52, 26)));

            var renderTargetBitmap = new RenderTargetBitmap(52, 26, 96d, 96d,
                System.Windows.Media.PixelFormats.Pbgra32);
            renderTargetBitmap.Render(userControl);
            renderTargetBitmap.Freeze();

            var encoder = new PngBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));

            using (var stream = new System.IO.MemoryStream())
            {
                encoder.Save(stream);
                final = stream.ToArray();
            }

            return final;
        }
        catch (Exception)
        {
            return new byte[0];
        }
    }
    
    /// <summary>
    /// Renders at 65x25. The flag is passed straight to the control, which decides whether its
    /// changed-frequency indicator is shown.
    /// </summary>
    [STAThread]
    public static byte[] FrequencyNumberImageForReport(bool isVideoFrequencyChanged, string number, string primaryColor, string secondaryColor)
    {
        try
        {
            byte[]? final = null;

            var userControl = new FrequencyNumber(isVideoFrequencyChanged, number, primaryColor, secondaryColor);

            userControl.Measure(new Size(65, 25));
            userControl.Arrange(new Rect(new Size(65, 25)));

            var renderTargetBitmap = new RenderTargetBitmap(65, 25, 96d, 96d,
                System.Windows.Media.PixelFormats.Pbgra32);
            renderTargetBitmap.Render(userControl);
            renderTargetBitmap.Freeze();

            var encoder = new PngBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));

            using (var stream = new System.IO.MemoryStream())
            {
                encoder.Save(stream);
                final = stream.ToArray();
            }

            return final;
        }
        catch (Exception)
        {
            return new byte[0];
        }
    }
}
