// Part of the ReportViewer stand-in (Microsoft.Reporting.WinForms): the "IMAGE" rendering, one page of text lines drawn
// with GDI+ as PNG or EMF (for ReportPrintDocument). GDI+ exists only on Windows (LocalReport refuses IMAGE elsewhere).
#if WINDOWS
using System.Drawing;
using System.Drawing.Imaging;

namespace Microsoft.Reporting.WinForms
{
    internal static class PageImage
    {
        public static void Write(Stream stream, List<string> lines, double widthInches, double heightInches, string outputFormat, double fontSize, double lineHeight)
        {
            const float DPI = 96f;
            int width = (int)(widthInches * DPI);
            int height = (int)(heightInches * DPI);
            Image image;
            if (outputFormat == "EMF")
            {
                using (Graphics reference = Graphics.FromHwnd(IntPtr.Zero))
                {
                    IntPtr hdc = reference.GetHdc();
                    image = new Metafile(stream, hdc, new RectangleF(0, 0, width, height), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                    reference.ReleaseHdc(hdc);
                }
            }
            else
            {
                image = new Bitmap(width, height);
            }

            using (image)
            {
                using (Graphics graphics = Graphics.FromImage(image))
                using (var font = new Font("Courier New", (float)fontSize, GraphicsUnit.Point))
                {
                    graphics.PageUnit = GraphicsUnit.Pixel;
                    graphics.Clear(Color.White);
                    for (int i = 0; i < lines.Count; i++)
                    {
                        graphics.DrawString(lines[i], font, Brushes.Black, DPI / 2, DPI / 2 + (float)(i * lineHeight * DPI / 72));
                    }
                }

                if (outputFormat != "EMF")
                {
                    image.Save(stream, ImageFormat.Png);
                }
            }
        }
    }
}
#endif
