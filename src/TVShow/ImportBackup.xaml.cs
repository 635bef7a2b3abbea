/*
 * Handles the backup import page by reading the text the user typed into BackupCode and acting on
 * it when Import is tapped. A special keyword resets notifications and shows a toast. Any other
 * text is searched for an embedded code, which is passed to the main view model's ImportBackup,
 * and a toast reports the result. Both Import and Cancel leave the page through the navigation
 * back stack.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;
using Dalvatia;
using TVShow.Resources;
using TVShow.ViewModels;

namespace TVShow
{
    public partial class ImportBackup : PhoneApplicationPage
    {
        public ImportBackup()
        {
            InitializeComponent();
        }

        private void Import_Click(object sender, EventArgs e)
        {
            if (BackupCode.Text.Length > 0)
            {
                // An exact match on this keyword resets notifications instead of importing
                // anything.
                if (BackupCode.Text == "ForceNotifReset")
                {
                    Notif.Instance.ForceReset();
                    ToastPrompt t= new ToastPrompt { Title = "Notification Reset", Message = "Restart the app", TextOrientation = System.Windows.Controls.Orientation.Vertical, ImageSource = new BitmapImage(new Uri("ApplicationIcon.png", UriKind.RelativeOrAbsolute)) };
                    t.Show(false);
                }
                else
                {
                    // The code must start and end with Z or C and contain no whitespace. It must
                    // be bounded by the start or end of the text, a newline, or dashes followed by
                    // two whitespace characters. For example, "--  Cabc123Z  --" yields
                    // "Cabc123Z".
                    Regex reg = new Regex(@"(-+\s\s|\n|^)(?<code>(Z|C)[^\n\s]+(Z|C))(\s\s-+|\n|$)");
                    Match m = reg.Match(BackupCode.Text);
                    // When nothing matches, no toast is shown and the page simply closes.
                    if (m.Success)
                    {
                        var code = m.Groups["code"].Value;
                        // Only a return value of 0 counts as success; any other value shows the
                        // failure toast.
                        if (ViewModels.ViewModelLocator.MainStatic.ImportBackup(code) == 0)
                        {
                            var toast = new Dalvatia.ToastPrompt { Title = "TVShow", Message = AppResources.BackupImportOk, TextOrientation = System.Windows.Controls.Orientation.Vertical, ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("ApplicationIcon.png", UriKind.RelativeOrAbsolute)) };
                            toast.Show(false);
                        }
                        else
                        {
                            var toast = new Dalvatia.ToastPrompt { Title = "TVShow", Message = AppResources.BackupCantImportData, TextOrientation = System.Windows.Controls.Orientation.Vertical, ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("ApplicationIcon.png", UriKind.RelativeOrAbsolute)) };
                            toast.Show(false);
                        }
                    }
                }
            }
            // Runs on every path, including empty text, so Import always closes the page.
            NavigationService.GoBack();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }
    }
}
