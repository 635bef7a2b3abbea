// Generated part of SearchTvShow, as the Windows Phone build makes it from SearchTvShow.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class SearchTvShow : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Media.Animation.Storyboard StoryboardTo;
        internal System.Windows.Controls.TextBox SearchTextBox;
        internal System.Windows.Controls.ListBox SearchList;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/SearchTvShow.xaml", UriKind.Relative));
            StoryboardTo = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardTo");
            SearchTextBox = (System.Windows.Controls.TextBox)FindName("SearchTextBox");
            SearchList = (System.Windows.Controls.ListBox)FindName("SearchList");
        }
    }
}
