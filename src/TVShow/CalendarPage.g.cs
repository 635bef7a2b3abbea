// Generated part of CalendarPage, as the Windows Phone build makes it from CalendarPage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class CalendarPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Media.Animation.Storyboard StoryboardTo;
        internal System.Windows.Media.Animation.Storyboard StoryboardFrom;
        internal Dalvatia.Calendar.Calendar MyCalendar;
        internal Dalvatia.NavigationList ListEpisodes;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/CalendarPage.xaml", UriKind.Relative));
            StoryboardTo = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardTo");
            StoryboardFrom = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardFrom");
            MyCalendar = (Dalvatia.Calendar.Calendar)FindName("MyCalendar");
            ListEpisodes = (Dalvatia.NavigationList)FindName("ListEpisodes");
        }
    }
}
