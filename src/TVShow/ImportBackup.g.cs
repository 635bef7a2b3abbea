// Generated part of ImportBackup, as the Windows Phone build makes it from ImportBackup.xaml.
using System;
using System.Diagnostics;
using System.Windows;

namespace TVShow
{
    public partial class ImportBackup : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.TextBox BackupCode;
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/ImportBackup.xaml", UriKind.Relative));
            BackupCode = (System.Windows.Controls.TextBox)FindName("BackupCode");
        }
    }
}
