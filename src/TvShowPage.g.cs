// Generated part of TvShowPage, as the Windows Phone build makes it from TvShowPage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class TvShowPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Media.Animation.Storyboard StoryboardTo;
        internal System.Windows.Media.Animation.Storyboard StoryboardFrom;
        internal System.Windows.Media.Animation.Storyboard StoryboardSelectFirstUnseen;
        internal System.Windows.Media.Animation.Storyboard StoryboardBeginChangeBg;
        internal System.Windows.Media.Animation.Storyboard StoryboardChangeBg;
        internal System.Windows.Media.Animation.Storyboard StoryboardBackChangeBg;
        internal System.Windows.Media.Animation.Storyboard StoryboardBeginFacebook;
        internal System.Windows.Media.Animation.Storyboard StoryboardFacebook;
        internal System.Windows.Media.Animation.Storyboard StoryboardBackFacebook;
        internal System.Windows.Controls.Grid Princ;
        internal Microsoft.Phone.Controls.PerformanceProgressBar Progress;
        internal System.Windows.Controls.TextBlock Resume;
        internal Dalvatia.Jump.JumpList Jump;
        internal Dalvatia.NavigationList ListRSS;
        internal System.Windows.Controls.TextBox FacebookMsg;
        internal System.Windows.Controls.TextBlock MessageCounter;
        internal System.Windows.Controls.CheckBox FBCheck;
        internal System.Windows.Controls.CheckBox TwitterCheck;
        internal System.Windows.Controls.Button ButtonSendFacebook;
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
            Application.LoadComponent(this, new Uri("/TVShow;component/TvShowPage.xaml", UriKind.Relative));
            StoryboardTo = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardTo");
            StoryboardFrom = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardFrom");
            StoryboardSelectFirstUnseen = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardSelectFirstUnseen");
            StoryboardBeginChangeBg = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardBeginChangeBg");
            StoryboardChangeBg = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardChangeBg");
            StoryboardBackChangeBg = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardBackChangeBg");
            StoryboardBeginFacebook = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardBeginFacebook");
            StoryboardFacebook = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardFacebook");
            StoryboardBackFacebook = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardBackFacebook");
            Princ = (System.Windows.Controls.Grid)FindName("Princ");
            Progress = (Microsoft.Phone.Controls.PerformanceProgressBar)FindName("Progress");
            Resume = (System.Windows.Controls.TextBlock)FindName("Resume");
            Jump = (Dalvatia.Jump.JumpList)FindName("Jump");
            ListRSS = (Dalvatia.NavigationList)FindName("ListRSS");
            FacebookMsg = (System.Windows.Controls.TextBox)FindName("FacebookMsg");
            MessageCounter = (System.Windows.Controls.TextBlock)FindName("MessageCounter");
            FBCheck = (System.Windows.Controls.CheckBox)FindName("FBCheck");
            TwitterCheck = (System.Windows.Controls.CheckBox)FindName("TwitterCheck");
            ButtonSendFacebook = (System.Windows.Controls.Button)FindName("ButtonSendFacebook");
            FacebookLoginBrowser = (Microsoft.Phone.Controls.WebBrowser)FindName("FacebookLoginBrowser");
        }
    }
}
