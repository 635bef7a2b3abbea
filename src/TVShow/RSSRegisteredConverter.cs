using System;
using System.Globalization;
using System.Windows.Data;
using TVShow.ViewModels;

namespace TVShow
{
    /// <summary>True when the feed id is one of MainViewModel.RSSRegistered: the check of the news sources panel.</summary>
    public class RSSRegisteredConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int && ViewModelLocator.MainStatic.RSSRegistered.Contains((int)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
