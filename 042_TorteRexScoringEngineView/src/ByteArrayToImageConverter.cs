/*
 * Decodes raw image bytes into a BitmapImage for display; a null or empty array gives null, so no
 * image shows.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace TorteRex.ScoringEngine.View
{
    public class ByteArrayToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a byte array makes this cast throw, while null passes through to
            // the check below.
            byte[] imageData = (byte[])value;

            if (imageData == null || imageData.Length == 0)
                return null!;


            using (MemoryStream memoryStream = new(imageData))
            {
                BitmapImage bitmapImage = new();
                bitmapImage.BeginInit();
                // OnLoad decodes the whole image during EndInit. This is needed because the stream
                // is disposed when the using block ends, right after the return.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad; // Load the image immediately
                bitmapImage.StreamSource = memoryStream; // Set the stream as the source
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
