// Generated part of SubtitlePage, as the Windows Phone build makes it from SubtitlePage.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class SubtitlePage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/SubtitlePage.xaml", UriKind.Relative));
        }
    }
}
