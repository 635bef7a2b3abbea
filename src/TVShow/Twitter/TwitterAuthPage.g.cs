// Generated part of TwitterAuthPage, as the Windows Phone build makes it from Twitter/TwitterAuthPage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class TwitterAuthPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal Microsoft.Phone.Controls.PerformanceProgressBar ProgressBar;
        internal System.Windows.Controls.StackPanel TitlePanel;
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        internal System.Windows.Controls.Grid ContentPanel;
        internal Microsoft.Phone.Controls.WebBrowser BrowserControl;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/Twitter/TwitterAuthPage.xaml", UriKind.Relative));
            LayoutRoot = (System.Windows.Controls.Grid)FindName("LayoutRoot");
            ProgressBar = (Microsoft.Phone.Controls.PerformanceProgressBar)FindName("ProgressBar");
            TitlePanel = (System.Windows.Controls.StackPanel)FindName("TitlePanel");
            ApplicationTitle = (System.Windows.Controls.TextBlock)FindName("ApplicationTitle");
            ContentPanel = (System.Windows.Controls.Grid)FindName("ContentPanel");
            BrowserControl = (Microsoft.Phone.Controls.WebBrowser)FindName("BrowserControl");
        }
    }
}
