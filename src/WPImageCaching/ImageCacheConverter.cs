/*
 * Value converter that turns an image address string into the result of ImageCache.GetImage for
 * data binding. Addresses ending in ".gif", in any case, are fetched through a separate conversion
 * URL with the original address URL-encoded as a parameter. Non-string values pass through
 * unchanged, null or empty strings give null, and ConvertBack is unsupported.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace WPImageCaching
{
    public class ImageCacheConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                string str = value as string;
                if (string.IsNullOrEmpty(str))
                    return null;

                string url;
                if (str.EndsWith(".gif", StringComparison.InvariantCultureIgnoreCase))
                {
                    url = "http://www.showhub.example/tvshow/giftojpg.php?u=" + System.Net.HttpUtility.UrlEncode(str);
                }
                else
                    url = str;
                // Passes both the original string and the URL actually fetched; for non-GIF
                // addresses the two are identical.
                return ImageCache.GetImage(str, url, null, false);
            }
            else
                return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
