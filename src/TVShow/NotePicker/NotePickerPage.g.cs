// Generated part of NotePickerPage, as the Windows Phone build makes it from NotePicker/NotePickerPage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class NotePickerPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal Microsoft.Phone.Controls.Primitives.LoopingSelector PrimarySelector;
        internal System.Windows.Controls.CheckBox FBCheck;
        internal System.Windows.Controls.CheckBox TwitterCheck;
        internal System.Windows.Controls.CheckBox TraktCheck;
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
            Application.LoadComponent(this, new Uri("/TVShow;component/NotePicker/NotePickerPage.xaml", UriKind.Relative));
            PrimarySelector = (Microsoft.Phone.Controls.Primitives.LoopingSelector)FindName("PrimarySelector");
            FBCheck = (System.Windows.Controls.CheckBox)FindName("FBCheck");
            TwitterCheck = (System.Windows.Controls.CheckBox)FindName("TwitterCheck");
            TraktCheck = (System.Windows.Controls.CheckBox)FindName("TraktCheck");
            FacebookLoginBrowser = (Microsoft.Phone.Controls.WebBrowser)FindName("FacebookLoginBrowser");
        }
    }
}
