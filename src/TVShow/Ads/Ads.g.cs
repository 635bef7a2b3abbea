// Generated part of Ads, as the Windows Phone build makes it from Ads/Ads.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class Ads : System.Windows.Controls.UserControl
    {
        internal System.Windows.Controls.Image imageAd;
        internal Microsoft.Phone.Controls.WebBrowser webBrowserAdImage;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/Ads/Ads.xaml", UriKind.Relative));
            imageAd = (System.Windows.Controls.Image)FindName("imageAd");
            webBrowserAdImage = (Microsoft.Phone.Controls.WebBrowser)FindName("webBrowserAdImage");
        }
    }
}
