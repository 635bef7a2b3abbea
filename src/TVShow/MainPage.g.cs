// Generated part of MainPage, as the Windows Phone build makes it from MainPage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Media.Animation.Storyboard StoryboardToMove;
        internal System.Windows.Media.Animation.Storyboard StoryboardFromMove;
        internal System.Windows.Media.Animation.Storyboard StoryboardShowFollowing;
        internal System.Windows.Media.Animation.Storyboard StoryboardShowPrevious;
        internal System.Windows.Media.Animation.Storyboard StoryboardNoTVShow;
        internal System.Windows.Media.Animation.Storyboard StoryboardNoEpisodeToday;
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.TextBlock LiteRibbon;
        internal Microsoft.Phone.Controls.Panorama Pano;
        internal Microsoft.Phone.Controls.PanoramaItem PanoLite;
        internal System.Windows.Controls.TextBlock Notvshow1;
        internal System.Windows.Controls.TextBlock Notvshow2;
        internal System.Windows.Controls.TextBlock Notvshow3;
        internal System.Windows.Controls.TextBlock Notvshow4;
        internal System.Windows.Controls.Button NoTVShowButton;
        internal System.Windows.Controls.TextBlock NoEpisodeToday1;
        internal System.Windows.Controls.TextBlock NoEpisodeToday2;
        internal System.Windows.Controls.TextBlock NoEpisodeToday3;
        internal Dalvatia.NavigationList TodayList;
        internal System.Windows.Controls.Grid GridToSee;
        internal System.Windows.Controls.TextBlock UnseenCount;
        internal Dalvatia.NavigationList ToSee;
        internal System.Windows.Controls.ItemsControl FollowingList;
        internal Dalvatia.NavigationList PreviousList;
        internal Dalvatia.NavigationList ListMyTVShow;
        internal Microsoft.Phone.Controls.PanoramaItem PanoNews;
        internal Dalvatia.NavigationList ListRSS;
        internal System.Windows.Controls.Grid AddNewsGrid;
        internal System.Windows.Controls.ListBox NewsSources;
        internal Microsoft.Phone.Controls.LongListSelector HackLongList;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/MainPage.xaml", UriKind.Relative));
            StoryboardToMove = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardToMove");
            StoryboardFromMove = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardFromMove");
            StoryboardShowFollowing = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardShowFollowing");
            StoryboardShowPrevious = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardShowPrevious");
            StoryboardNoTVShow = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardNoTVShow");
            StoryboardNoEpisodeToday = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardNoEpisodeToday");
            LayoutRoot = (System.Windows.Controls.Grid)FindName("LayoutRoot");
            LiteRibbon = (System.Windows.Controls.TextBlock)FindName("LiteRibbon");
            Pano = (Microsoft.Phone.Controls.Panorama)FindName("Pano");
            PanoLite = (Microsoft.Phone.Controls.PanoramaItem)FindName("PanoLite");
            Notvshow1 = (System.Windows.Controls.TextBlock)FindName("Notvshow1");
            Notvshow2 = (System.Windows.Controls.TextBlock)FindName("Notvshow2");
            Notvshow3 = (System.Windows.Controls.TextBlock)FindName("Notvshow3");
            Notvshow4 = (System.Windows.Controls.TextBlock)FindName("Notvshow4");
            NoTVShowButton = (System.Windows.Controls.Button)FindName("NoTVShowButton");
            NoEpisodeToday1 = (System.Windows.Controls.TextBlock)FindName("NoEpisodeToday1");
            NoEpisodeToday2 = (System.Windows.Controls.TextBlock)FindName("NoEpisodeToday2");
            NoEpisodeToday3 = (System.Windows.Controls.TextBlock)FindName("NoEpisodeToday3");
            TodayList = (Dalvatia.NavigationList)FindName("TodayList");
            GridToSee = (System.Windows.Controls.Grid)FindName("GridToSee");
            UnseenCount = (System.Windows.Controls.TextBlock)FindName("UnseenCount");
            ToSee = (Dalvatia.NavigationList)FindName("ToSee");
            FollowingList = (System.Windows.Controls.ItemsControl)FindName("FollowingList");
            PreviousList = (Dalvatia.NavigationList)FindName("PreviousList");
            ListMyTVShow = (Dalvatia.NavigationList)FindName("ListMyTVShow");
            PanoNews = (Microsoft.Phone.Controls.PanoramaItem)FindName("PanoNews");
            ListRSS = (Dalvatia.NavigationList)FindName("ListRSS");
            AddNewsGrid = (System.Windows.Controls.Grid)FindName("AddNewsGrid");
            NewsSources = (System.Windows.Controls.ListBox)FindName("NewsSources");
            HackLongList = (Microsoft.Phone.Controls.LongListSelector)FindName("HackLongList");
        }
    }
}
