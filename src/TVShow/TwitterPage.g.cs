// Generated part of TwitterPage, as the Windows Phone build makes it from TwitterPage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class TwitterPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Media.Animation.Storyboard StoryboardTo;
        internal System.Windows.Media.Animation.Storyboard StoryboardFrom;
        internal System.Windows.Controls.ListBox Scroll;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/TwitterPage.xaml", UriKind.Relative));
            StoryboardTo = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardTo");
            StoryboardFrom = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardFrom");
            Scroll = (System.Windows.Controls.ListBox)FindName("Scroll");
        }
    }
}
