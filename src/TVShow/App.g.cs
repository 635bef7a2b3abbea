// Generated part of App, as the Windows Phone build makes it from App.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class App : System.Windows.Application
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
            Application.LoadComponent(this, new Uri("/TVShow;component/App.xaml", UriKind.Relative));
        }
    }
}
