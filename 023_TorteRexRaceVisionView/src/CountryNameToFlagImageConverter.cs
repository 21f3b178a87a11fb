/*
 * One-way binding converter that turns a country name into a bitmap by finding the entry in
 * RaceVisionGlobal.CountryFlags whose Name matches exactly. It returns null for a null value, an
 * unknown name or a flag with no image bytes, so the bound image stays empty. ConvertBack is not
 * supported.
 */
using TorteRex.RaceVision.ViewModel;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace TorteRex.RaceVision.View
{
    public class CountryNameToFlagImageConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The comparison is ordinal and case-sensitive, and a non-string value would fail the
            // cast.
            var flag = RaceVisionGlobal.CountryFlags.Where(x => x.Name == (string)value).FirstOrDefault();
            if (flag == null)
            {
                return null;
            }

            if (flag.ImageBytes.Count() == 0)
            {
                return null;
            }

            using (MemoryStream ms = new MemoryStream(flag.ImageBytes))
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the image stays usable after
                // the using block disposes the MemoryStream.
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
