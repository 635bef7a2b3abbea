// Generated part of InfoPage, as the Windows Phone build makes it from InfoPage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class InfoPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Media.Animation.Storyboard StoryboardBegin;
        internal System.Windows.Controls.TextBlock Version;
        internal Microsoft.Phone.Controls.WebBrowser FacebookLoginBrowser;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/InfoPage.xaml", UriKind.Relative));
            StoryboardBegin = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardBegin");
            Version = (System.Windows.Controls.TextBlock)FindName("Version");
            FacebookLoginBrowser = (Microsoft.Phone.Controls.WebBrowser)FindName("FacebookLoginBrowser");
        }
    }
}
