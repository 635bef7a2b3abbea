// Generated part of YoutubePage, as the Windows Phone build makes it from YoutubePage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class YoutubePage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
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
            Application.LoadComponent(this, new Uri("/TVShow;component/YoutubePage.xaml", UriKind.Relative));
            Browser = (Microsoft.Phone.Controls.WebBrowser)FindName("Browser");
        }
    }
}
