/*
 * Code-behind for the settings page. It reads and changes options held by the shared main view
 * model and shows which Twitter, Trakt and Facebook accounts are linked. It also registers and
 * unregisters push notifications and exports or imports backups by email or through a web service.
 * The Facebook state comes from a hidden browser that loads the OAuth login page once the browser
 * loads. When the user leaves the page, the following and previous lists are refreshed if their
 * display settings changed. Callbacks from network and browser code return to the UI thread
 * through the dispatcher before they touch controls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Facebook;
using Hammock;
using DalvatiaCal;
using GalaSoft.MvvmLight;
using Dalvatia;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using TVShow.Models;
using TVShow.Resources;
using TVShow.ViewModels;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.IO;	
using System.Text;
using System.Xml.Serialization;
using System.Linq;
using System.Windows.Navigation;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Phone.Tasks;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;

namespace TVShow
{
    public partial class SettingPage : PhoneApplicationPage
    {
        /// <summary>
        /// Display settings read when the page is built. OnNavigatedFrom compares them with the
        /// current values to decide which lists to rebuild.
        /// </summary>
        private int previousFollowingDisplay;
        private int previousFollowingEpisodeDisplay;

        /// <summary>
        /// Facebook link state. It is 1 after "/me" returns a name, 2 once the browser lands on the
        /// login page, and 0 initially or after a disconnect. Facebook_Click only acts on 1 and 2.
        /// </summary>
        private int FBState;

        // Constructeur
        public SettingPage()
        {
            // Read before InitializeComponent, so the values are captured before any control on
            // the page can change them.
            previousFollowingDisplay = ViewModelLocator.MainStatic.FollowingDisplay;
            previousFollowingEpisodeDisplay = ViewModelLocator.MainStatic.EpisodeLabelType;

            InitializeComponent();

            // Maps the stored offset to a picker index: 3 gives index 1, 1 gives index 2, and any
            // other value keeps the default index.
            switch (ViewModelLocator.MainStatic.PersonalOffset)
            {
                case 3:
                    TimerAjuster.SelectedIndex = 1;
                    break;
                case 1:
                    TimerAjuster.SelectedIndex = 2;
                    break;
            }
            // Subscribed only after the initial index is set, so restoring the saved value does
            // not call ChangePersonalOffset again.
            TimerAjuster.SelectionChanged += ListPicker_SelectionChanged;

            Loaded += SettingPage_Loaded;

            // In the trial version, notices appear beside the live tile and toast switches, and
            // their click handlers turn those switches back off.
            if (AppVersion.IsTryout)
            {
                NeedFullLiveTile.Visibility = Visibility.Visible;
                NeedFullToast.Visibility = Visibility.Visible;
            }

            // Each page the hidden Facebook browser loads is checked for an OAuth token or for the
            // login page.
            FBWebBrowser.Navigated += new EventHandler<NavigationEventArgs>(Browser_Navigated); 
        }

        /// <summary>
        /// If the URI carries an access token, the profile is fetched asynchronously and its name
        /// is shown. If the browser is on the login page instead, the user has no session and is
        /// shown as not connected. Any other URI changes nothing.
        /// </summary>
        void Browser_Navigated(object sender, NavigationEventArgs e)
        {
            FacebookOAuthResult result;

            if (FacebookOAuthResult.TryParse(e.Uri, out result))
            {
                var fb = new FacebookClient(result.AccessToken);
            
                // The completion callback can run off the UI thread, so the TextBlock is updated
                // through the dispatcher. If the request fails, FBState and the label stay as they
                // were.
                fb.GetCompleted += (o, er) =>
                {
                    if (er.Error == null)
                    {
                        var result2 = (IDictionary<string, object>)er.GetResultData();

                        FBState = 1;
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                                                                    { FBName.Text = (string) result2["name"]; });
                    }
                };
                fb.GetAsync("/me");
            }
            else if (e.Uri.LocalPath.StartsWith("/login.php"))
            {
                // Being sent to the login page means no existing Facebook session could provide a
                // token.
                FBState = 2;
                Deployment.Current.Dispatcher.BeginInvoke(() => { FBName.Text = AppResources.NotConnected; });
            }
        }
        
        /// <summary>
        /// A Twitter access object with an empty screen name counts as not connected. Trakt shows
        /// whatever Username holds.
        /// </summary>
        private void SettingPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModelLocator.MainStatic.TwitterAccess != null)
            {
                var name = ViewModelLocator.MainStatic.TwitterAccess.ScreenName;

                if (String.IsNullOrEmpty(name))
                {
                    TwitterName.Text = AppResources.NotConnected;
                }
                else
                {
                    TwitterName.Text = name;
                }
            }
            else
            {
                TwitterName.Text = AppResources.NotConnected;
            }

            if (ViewModelLocator.MainStatic.TraktAccess != null)
            {
                TraktName.Text = ViewModelLocator.MainStatic.TraktAccess.Username;
            }
            else
            {
                TraktName.Text = AppResources.NotConnected;
            }
        }

        /// <summary>
        /// Starts the Facebook check by loading the token-flow login URL in the hidden browser.
        /// With an active session the browser is sent to a URI holding a token, and
        /// Browser_Navigated picks it up.
        /// </summary>
        private void TestFB()
        {
            string[] scope = new string[] { "user_about_me" };

            var parameters = new Dictionary<string, object>
            {
                {"response_type", "token"}
            };

            // The response_type "token" parameter asks for the access token directly in the
            // resulting URI, which TryParse then reads.
            var loginUrl = FacebookOAuthClient.GetLoginUrl(FBHelper.AppId, null, scope, parameters);

            FBWebBrowser.Navigate(loginUrl);
        }

        /// <summary>
        /// Saves the pivot position and refreshes the main lists only if a display setting changed
        /// while the page was open.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            // Only for navigation inside the app, so the pivot position is restored when the user
            // comes back to this page.
            if (e.Uri.OriginalString.StartsWith("app://"))
            {
                State["pivotIndex"] = Pivot.SelectedIndex;
            }

            // A new episode label type affects both lists, so both are rebuilt. A change to the
            // following display alone rebuilds only the following list.
            if (previousFollowingEpisodeDisplay != ViewModelLocator.MainStatic.EpisodeLabelType)
            {
                ViewModelLocator.MainStatic.UpdateFollowing();
                ViewModelLocator.MainStatic.UpdatePrevious();
            }
            else if (previousFollowingDisplay != ViewModelLocator.MainStatic.FollowingDisplay)
            {
                ViewModelLocator.MainStatic.UpdateFollowing();
            }
        }

        /// <summary>
        /// Restores the pivot item saved by OnNavigatedFrom, if one was saved.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (State.ContainsKey("pivotIndex"))
            {
                Pivot.SelectedIndex = (int)State["pivotIndex"];
            }
        }

        /// <summary>
        /// Toggling the live tile registers notifications when on. When off, it unregisters push
        /// only if toasts are also off, because both share one registration.
        /// </summary>
        private void LiveTile_Click(object sender, RoutedEventArgs e)
        {
            // Trial users cannot enable it, so the switch is turned back off and a message is
            // shown.
            if (AppVersion.IsTryout)
            {
                ((ToggleSwitch)sender).IsChecked = false;
                MessageBox.Show(AppResources.NeedFullVersion);
                return;
            }

            if (
                LiveTileNotif.IsChecked.Value)
            {
                ViewModelLocator.MainStatic.RegisterNotif();
            }
            else if (!ViewModelLocator.MainStatic.Toast)
            {
                // Toast is still on, so the push registration is kept.
                ViewModelLocator.MainStatic.UnregisterPush();
            }
        }

        /// <summary>
        /// Mirror of LiveTile_Click: push is removed only when neither toasts nor the live tile are
        /// enabled.
        /// </summary>
        private void Toast_Click(object sender, RoutedEventArgs e)
        {
            if (AppVersion.IsTryout)
            {
                ((ToggleSwitch)sender).IsChecked = false;
                MessageBox.Show(AppResources.NeedFullVersion);
                return;
            }

            if (
                ToastNotif.IsChecked.Value)
            {
                ViewModelLocator.MainStatic.RegisterNotif();
            }
            else if (!ViewModelLocator.MainStatic.LiveTile)
            {
                // Live tile is still on, so the push registration is kept.
                ViewModelLocator.MainStatic.UnregisterPush();
            }
        }

        /// <summary>
        /// Inverse of the mapping in the constructor. Index 1 gives offset 3, index 2 gives offset
        /// 1, and index 0 or any other index gives 0.
        /// </summary>
        private void ListPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var picker = (ListPicker) sender;
            var selected = picker.SelectedIndex;
            int offset = 0;

            switch (selected)
            {
                case 1:
                    offset = 3;
                    break;
                case 2:
                    offset = 1;
                    break;
            }
            
            // For example, choosing the third item (index 2) calls ChangePersonalOffset(1).
            ViewModelLocator.MainStatic.ChangePersonalOffset(offset);
        }

        private void ClearImageCacheButton_Click(object sender, RoutedEventArgs e)
        {
            WPImageCaching.ImageCache.CleanAll();
        }

        /// <summary>
        /// The notification preview animation runs only while the first pivot item is visible.
        /// </summary>
        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Pivot.SelectedIndex == 0)
            {
                StoryboardAnimNotif.Begin();
            }
            else
                StoryboardAnimNotif.Stop();
        }

        /// <summary>
        /// Previews the chosen live tile style. Index 0 shows the corner layout. Indexes 1 and 2
        /// show a random show thumbnail in one of two frames. If no show has a thumbnail, the
        /// visibility is left unchanged.
        /// </summary>
        private void LiveTileChoose_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (LiveTileChoose.SelectedIndex)
            {
                case 0:
                    ImgPushBorder.Visibility = Visibility.Collapsed;
                    ImgPushBorder2.Visibility = Visibility.Collapsed;
                    PushCorner.Visibility = Visibility.Visible;
                    break;
                case 1:
                    // Picks a random show from those whose thumbnail is neither null nor empty.
                    Random rand1 = new Random();
                    var tvs1 = ViewModelLocator.MainStatic.MyTVShows.Where(tv => !String.IsNullOrEmpty(tv.Thumb)).ToList();
                    // An empty list would make rand1.Next(0) return 0 and ElementAt fail, so the
                    // preview is skipped.
                    if (tvs1.Count == 0)
                        return;

                    string image1 = tvs1.ElementAt(rand1.Next(tvs1.Count)).Thumb;

                    ImgPush.Source = WPImageCaching.ImageCache.GetImage(image1, image1);

                    ImgPushBorder.Visibility = Visibility.Visible;
                    ImgPushBorder2.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    Random rand2 = new Random();
                    // This filter drops only null thumbnails, so an empty string can still be
                    // chosen.
                    var tvs2 = ViewModelLocator.MainStatic.MyTVShows.Where(tv => tv.Thumb != null).ToList();
                    if (tvs2.Count == 0)
                        return;

                    string image2 = tvs2.ElementAt(rand2.Next(tvs2.Count)).Thumb;

                    ImgPush2.Source = WPImageCaching.ImageCache.GetImage(image2, image2);

                    ImgPushBorder.Visibility = Visibility.Collapsed;
                    ImgPushBorder2.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void ExportBackupMail_Click(object sender, RoutedEventArgs e)
        {
            // The body holds the localized intro with literal "\n" sequences turned into real line
            // breaks, then the current date and time, then the saved data between dashed lines.
            var emailComposeTask = new EmailComposeTask
                                       {
                                           Subject = "TVShow backup", 
                                           Body = string.Format("{0}\n\n\n{1}\n--------------------------------------\n{2}\n--------------------------------------", AppResources.BackupMailTxt.Replace("\\n", "\n"), DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString(), ViewModelLocator.MainStatic.GetSaveString()),
                                       };

            emailComposeTask.Show();
        }
        
        private void ImportBackup_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/ImportBackup.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Converts each char to one byte: chars up to 0xFF keep their value and higher chars keep
        /// only their high byte. For example, 'é' (0xE9) gives 0xE9, while U+20AC gives 0x20. The
        /// output length always equals the string length.
        /// </summary>
        public static byte[] StringToAscii(string s)
        {
            byte[] retval = new byte[s.Length];
            for (int ix = 0; ix < s.Length; ++ix)
            {
                char ch = s[ix];
                if (ch <= 0xff) retval[ix] = (byte)ch;
                else retval[ix] = (byte)(ch >> 8);
            }
            return retval;
        }

        /// <summary>
        /// Uploads the save string to the backup service with the device id and a hash of both. A
        /// success toast appears once the response arrives. Any exception along the way ends the
        /// export without a message.
        /// </summary>
        private void ExportCloud_Click(object sender, RoutedEventArgs e)
        {
            if (AppVersion.IsTryout)
            {
                MessageBox.Show(AppResources.NeedFullVersion);
                return;
            }
            
            try
            {
                string deviceId = Utils.GetDeviceUniqueID();
                string savestr = ViewModelLocator.MainStatic.GetSaveString();

                SHA1Managed sm = new SHA1Managed();
                // The hash covers two fixed characters, the device id and the save string
                // together, converted by StringToAscii rather than UTF-8.
                var tHash = sm.ComputeHash(StringToAscii("ù" + deviceId + "£" + savestr));

                string tHashCodeStr = "";

                // Each byte becomes two lowercase hex digits, and values below 16 get a leading
                // zero. For example, 0x0A gives "0a" rather than "a", so the 20-byte SHA-1 always
                // yields 40 characters.
                foreach (var b in tHash)
                {
                    if (b < 16)
                    {
                        tHashCodeStr += "0" + b.ToString("x");
                    }
                    else
                        tHashCodeStr += b.ToString("x");
                }

                // All three form values are URL-encoded, because the save string and the hash must
                // survive the form encoding unchanged.
                var postData = string.Format("b={0}&d={1}&h={2}", System.Net.HttpUtility.UrlEncode(savestr), System.Net.HttpUtility.UrlEncode(deviceId), System.Net.HttpUtility.UrlEncode(tHashCodeStr));

                var req =
                    (HttpWebRequest)
                    HttpWebRequest.Create("http://backup.example/tvshow/savebackup.php");
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";

                // The body is written in the request-stream callback, and only after the stream is
                // closed is the response requested.
                req.BeginGetRequestStream(iar =>
                                               {
                                                   try
                                                   {
                                                       var reqstr = req.EndGetRequestStream(iar);
                                                       var bytes = System.Text.Encoding.UTF8.GetBytes(postData);
                                                       reqstr.Write(bytes, 0, bytes.Length);
                                                       reqstr.Close();

                                                       req.BeginGetResponse(iarResp =>
                                                       {
                                                           try
                                                           {
                                                               // The response text is read but not inspected. Any
                                                               // response without an exception counts as success.
                                                               using (HttpWebResponse response = req.EndGetResponse(iarResp) as HttpWebResponse)
                                                               using (TextReader reader = new StreamReader(response.GetResponseStream()))
                                                               {
                                                                   string res = reader.ReadToEnd();
                                                               }

                                                               // Network callbacks run off the UI thread, so the
                                                               // toast is created and shown through the dispatcher.
                                                               Dispatcher.BeginInvoke((Action)(() =>
                                                               {
                                                                   var toast = new ToastPrompt
                                                                   {
                                                                       Title = "TVShow",
                                                                       Message = AppResources.BackupCloudDone,
                                                                       ImageSource =
                                                                           new BitmapImage(
                                                                           new Uri("ApplicationIcon.png",
                                                                                   UriKind.RelativeOrAbsolute))
                                                                   };

                                                                   toast.Show(false);
                                                               }));
                                                           }
                                                           catch
                                                           {                             
                                                           }
                                                       }, null);
                                                   }
                                                   catch
                                                   {
                                                   }
                                               }, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fetches the backup stored for this device. An "error" child element means none exists.
        /// Otherwise the user confirms the backup date before it is imported. Any failure while
        /// reading or parsing shows a cannot-import message.
        /// </summary>
        private void ImportCloud_Click(object sender, RoutedEventArgs e)
        {
            if (AppVersion.IsTryout)
            {
                MessageBox.Show(AppResources.NeedFullVersion);
                return;
            }

            string deviceId = Utils.GetDeviceUniqueID();

            var req =
                    (HttpWebRequest)
                    HttpWebRequest.Create(String.Format("http://backup.example/tvshow/getbackup.php?d={0}", HttpUtility.UrlEncode(deviceId)));

                // Only a GET is sent here, with the device id in the query string.
                req.BeginGetResponse(iarResp =>
                {
                    try
                    {
                        XElement result;
                        using (HttpWebResponse response = req.EndGetResponse(iarResp) as HttpWebResponse)
                        using (TextReader reader = new StreamReader(response.GetResponseStream()))
                            result = XElement.Parse(reader.ReadToEnd());

                        // The reply is XML. An error child means the server has no backup for this
                        // device id.
                        if (result.Element("error") != null)
                        {
                            Dispatcher.BeginInvoke((Action) (() =>
                                                                 {
                                                                     MessageBox.Show(AppResources.CantFindBackup);
                                                                 }));
                        }
                        else
                        {
                            // The root carries the backup date in its "date" attribute, and its
                            // text content is the backup itself.
                            DateTime date = DateTime.Parse(result.Attribute("date").Value);
                            string backup = result.Value;

                            Dispatcher.BeginInvoke((Action)(() =>
                                                                {
                                                                    // Nothing is imported unless the user presses OK on
                                                                    // the dialog showing the backup date.
                                                                    if (MessageBox.Show(string.Format(AppResources.BackupValidation, date.ToShortDateString() + " - " + date.ToShortTimeString()), "warning", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                                                                    {
                                                                        ViewModelLocator.MainStatic.ImportBackup(backup);
                                                                    }
                                                                }));
                        }
                    }
                    catch
                    {
                        // Covers network errors, XML that fails to parse, a missing "date"
                        // attribute and an unparsable date.
                        Dispatcher.BeginInvoke((Action)(() => MessageBox.Show(AppResources.BackupCantImportData)));
                    }
                }, null);
        }

        private void ToggleSwitch_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.MainStatic.ChangeBackground();
        }

        /// <summary>
        /// While toasts are off, the toast option list is disabled and dimmed to half opacity.
        /// Checking the switch restores it.
        /// </summary>
        private void ToastNotif_Checked(object sender, RoutedEventArgs e)
        {
            ToastList.IsEnabled = true;
            ToastList.Opacity = 1;
        }

        private void ToastNotif_Unchecked(object sender, RoutedEventArgs e)
        {
            ToastList.IsEnabled = false;
            ToastList.Opacity = 0.5;
        }

        /// <summary>
        /// When linked, the button offers to unlink Twitter by clearing the stored access. When not
        /// linked, it opens the Twitter sign-in page.
        /// </summary>
        private void Twitter_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModelLocator.MainStatic.TwitterAccess != null)
            {
                if (MessageBox.Show(AppResources.WantDisconnect, "Twitter", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    ViewModelLocator.MainStatic.TwitterAccess = null;
                    TwitterName.Text = AppResources.NotConnected;
                }
            }
            else
            {
                NavigationService.Navigate(new Uri("/Twitter/TwitterAuthPage.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// The action depends on FBState. In state 1, the user confirms and the hidden browser is
        /// sent to the logout URL. In state 2, the sign-in page opens. In state 0, nothing happens.
        /// </summary>
        private void Facebook_Click(object sender, RoutedEventArgs e)
        {
            switch (FBState)
            {
                case 1:
                    if (MessageBox.Show(AppResources.WantDisconnect, "Facebook", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        var foac = new FacebookOAuthClient();
                        foac.GetLogoutUrl();
                        FBWebBrowser.Navigate(foac.GetLogoutUrl());

                        FBName.Text = AppResources.NotConnected;
                        // The state is reset right away, without waiting for the logout page to
                        // finish loading.
                        FBState = 0;
                    }
                    break;

                case 2:
                    NavigationService.Navigate(new Uri("/Facebook/FacebookAuthPage.xaml", UriKind.Relative));
                    break;
            }
        }

        /// <summary>
        /// The Facebook check can only start once the browser control is loaded and able to
        /// navigate.
        /// </summary>
        private void FBWebBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            TestFB();
        }

        /// <summary>
        /// Same pattern as Twitter_Click: unlink after confirmation, or open the Trakt sign-in
        /// page.
        /// </summary>
        private void Trakt_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModelLocator.MainStatic.TraktAccess != null)
            {
                if (MessageBox.Show(AppResources.WantDisconnect, "Trakt", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    ViewModelLocator.MainStatic.TraktAccess = null;
                    TraktName.Text = AppResources.NotConnected;
                }
            }
            else
            {
                NavigationService.Navigate(new Uri("/Trakt/TraktAuthPage.xaml", UriKind.Relative));
            }
        }
    }
}
