/*
 * One-way converter from a driver's picture bytes to a BitmapImage. When there are no bytes, it
 * returns the path string of a default user icon instead, which leaves the binding target to
 * resolve that path.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace TorteRex.RaceVision.View
{
	public class DriverPictureByteArrayToImageConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value passes this cast, but any value that is not a byte array throws
            // InvalidCastException.
            byte[] data = (byte[])value;

            if (data == null || data.Length == 0)
            {
                return "/Images/UserIcon.png";
            }

            using (MemoryStream ms = new MemoryStream(data))
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the bytes during EndInit, so disposing the stream afterwards does
                // not break the image.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();

                return image;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
