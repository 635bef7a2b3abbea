// Generated part of MoveTVShow, as the Windows Phone build makes it from MoveTVShow.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class MoveTVShow : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Media.Animation.Storyboard StoryboardTo;
        internal System.Windows.Media.Animation.Storyboard StoryboardFrom;
        internal System.Windows.Controls.Grid LayoutRoot;
        internal Dalvatia.ReorderListBox List;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/MoveTVShow.xaml", UriKind.Relative));
            StoryboardTo = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardTo");
            StoryboardFrom = (System.Windows.Media.Animation.Storyboard)FindName("StoryboardFrom");
            LayoutRoot = (System.Windows.Controls.Grid)FindName("LayoutRoot");
            List = (Dalvatia.ReorderListBox)FindName("List");
        }
    }
}
