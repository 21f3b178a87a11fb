/*
 * Renders a WPF element into a 96-DPI bitmap with premultiplied alpha and returns it as
 * PNG-encoded bytes. The in-memory stream is disposed before the byte array is returned.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace TorteRex.ScoringEngine.View.Helpers;

public static class ImageHelper
{
   [STAThread]
   public static byte[] ConvertUserControlToPng(FrameworkElement frameworkElement)
   {
      byte[] bytes;
      // The size is ActualWidth and ActualHeight truncated to int, so the element must already be
      // laid out; for example, 120.7 wide gives a 120-pixel bitmap.
      RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int) frameworkElement.ActualWidth, (int) frameworkElement.ActualHeight,
         96.0, 96.0, PixelFormats.Pbgra32);
      renderTargetBitmap.Render(frameworkElement);
      PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
      pngBitmapEncoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
      using (MemoryStream memoryStream = new MemoryStream())
      {
         pngBitmapEncoder.Save(memoryStream);
         bytes = memoryStream.ToArray();
      }
      return bytes;
   }
}
