// Generated part of NewsPage, as the Windows Phone build makes it from NewsPage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class NewsPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.TextBlock TitleText;
        internal Microsoft.Phone.Controls.PerformanceProgressBar Progress;
        internal Microsoft.Phone.Controls.WebBrowser Browser;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/NewsPage.xaml", UriKind.Relative));
            TitleText = (System.Windows.Controls.TextBlock)FindName("TitleText");
            Progress = (Microsoft.Phone.Controls.PerformanceProgressBar)FindName("Progress");
            Browser = (Microsoft.Phone.Controls.WebBrowser)FindName("Browser");
        }
    }
}
