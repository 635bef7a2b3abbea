// Generated part of JumpList, as the Windows Phone build makes it from JumpList/JumpList.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace Dalvatia.Jump
{
    public partial class JumpList : System.Windows.Controls.ItemsControl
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
            Application.LoadComponent(this, new Uri("/TVShow;component/JumpList/JumpList.xaml", UriKind.Relative));
        }
    }
}
