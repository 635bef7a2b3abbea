// Generated part of SettingPage, as the Windows Phone build makes it from SettingPage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class SettingPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Media.Animation.Storyboard StoryboardAnimNotif;
        internal Microsoft.Phone.Controls.Pivot Pivot;
        internal Microsoft.Phone.Controls.ListPicker TimerAjuster;
        internal Microsoft.Phone.Controls.ToggleSwitch LiveTileNotif;
        internal System.Windows.Controls.TextBlock NeedFullLiveTile;
        internal Microsoft.Phone.Controls.ListPicker LiveTileChoose;
        internal System.Windows.Controls.Grid PushCorner;
        internal System.Windows.Controls.Border ImgPushBorder;
        internal System.Windows.Controls.Image ImgPush;
        internal System.Windows.Controls.Border ImgPushBorder2;
        internal System.Windows.Controls.Image ImgPush2;
        internal Microsoft.Phone.Controls.ToggleSwitch ToastNotif;
        internal System.Windows.Controls.TextBlock NeedFullToast;
        internal Microsoft.Phone.Controls.ListPicker ToastList;
        internal Microsoft.Phone.Controls.ListPicker FollowingDisplay;
        internal Microsoft.Phone.Controls.ListPicker EpisodeLabel;
        internal Microsoft.Phone.Controls.ToggleSwitch AutoBackground;
        internal Microsoft.Phone.Controls.ToggleSwitch HomeBackground;
        internal System.Windows.Controls.TextBlock TwitterName;
        internal System.Windows.Controls.TextBlock FBName;
        internal System.Windows.Controls.TextBlock TraktName;
        internal Microsoft.Phone.Controls.WebBrowser FBWebBrowser;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/SettingPage.xaml", UriKind.Relative));
            StoryboardAnimNotif = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardAnimNotif");
            Pivot = (Microsoft.Phone.Controls.Pivot)FindName("Pivot");
            TimerAjuster = (Microsoft.Phone.Controls.ListPicker)FindName("TimerAjuster");
            LiveTileNotif = (Microsoft.Phone.Controls.ToggleSwitch)FindName("LiveTileNotif");
            NeedFullLiveTile = (System.Windows.Controls.TextBlock)FindName("NeedFullLiveTile");
            LiveTileChoose = (Microsoft.Phone.Controls.ListPicker)FindName("LiveTileChoose");
            PushCorner = (System.Windows.Controls.Grid)FindName("PushCorner");
            ImgPushBorder = (System.Windows.Controls.Border)FindName("ImgPushBorder");
            ImgPush = (System.Windows.Controls.Image)FindName("ImgPush");
            ImgPushBorder2 = (System.Windows.Controls.Border)FindName("ImgPushBorder2");
            ImgPush2 = (System.Windows.Controls.Image)FindName("ImgPush2");
            ToastNotif = (Microsoft.Phone.Controls.ToggleSwitch)FindName("ToastNotif");
            NeedFullToast = (System.Windows.Controls.TextBlock)FindName("NeedFullToast");
            ToastList = (Microsoft.Phone.Controls.ListPicker)FindName("ToastList");
            FollowingDisplay = (Microsoft.Phone.Controls.ListPicker)FindName("FollowingDisplay");
            EpisodeLabel = (Microsoft.Phone.Controls.ListPicker)FindName("EpisodeLabel");
            AutoBackground = (Microsoft.Phone.Controls.ToggleSwitch)FindName("AutoBackground");
            HomeBackground = (Microsoft.Phone.Controls.ToggleSwitch)FindName("HomeBackground");
            TwitterName = (System.Windows.Controls.TextBlock)FindName("TwitterName");
            FBName = (System.Windows.Controls.TextBlock)FindName("FBName");
            TraktName = (System.Windows.Controls.TextBlock)FindName("TraktName");
            FBWebBrowser = (Microsoft.Phone.Controls.WebBrowser)FindName("FBWebBrowser");
        }
    }
}
