// Generated part of TraktAuthPage, as the Windows Phone build makes it from Trakt/TraktAuthPage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow.Trakt
{
    public partial class TraktAuthPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.TextBox UserName;
        internal System.Windows.Controls.PasswordBox Password;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/Trakt/TraktAuthPage.xaml", UriKind.Relative));
            UserName = (System.Windows.Controls.TextBox)FindName("UserName");
            Password = (System.Windows.Controls.PasswordBox)FindName("Password");
        }
    }
}
