/*
 * Shows one episode from the shared episode view model in a pivot with description, recap,
 * subtitles and comments, and lets the user mark it seen, rate it, search for videos, open the
 * calendar and post a comment. Posting slides in a message panel that sends the text by HTTP POST,
 * inserts it into the local comment list at once, and can also share it to Facebook, Twitter and
 * Trakt. Rating navigates the root frame to a note picker page and watches the frame's navigation
 * events until the user comes back. The fields `loading`, `isAddMessagePanel` and the picker
 * fields carry state between these event handlers.
 */
using Hammock;
using DalvatiaCal;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using SOMAWP7;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using TVShow.Models;
using TVShow.Resources;
using TVShow.ViewModels;

namespace TVShow {
    public class EpisodePage : PhoneApplicationPage {
        /// <summary>
        /// Count of translation requests still running. The progress bar turns on when this goes
        /// from 0 to 1 and off when it drops back to 0, so two overlapping requests keep the bar on
        /// until both have finished.
        /// </summary>
        private int loading;
        /// <summary>
        /// Captured on the first Navigated event into the picker. ClosePickerPage reads its Value
        /// and then clears it.
        /// </summary>
        private NotePickerPage _notePickerPage;
        /// <summary>
        /// Non-null only while a rating session is open. Rate does nothing while it is set, so a
        /// second rate request during a session is ignored.
        /// </summary>
        private PhoneApplicationFrame _frame;
        /// <summary>
        /// Page content at the moment Rate ran. A Navigated event carrying this same content means
        /// the user has come back from the picker.
        /// </summary>
        private object _frameContentWhenOpened;
        /// <summary>
        /// Transitions taken off the opened page for the picker session and put back by
        /// ClosePickerPage.
        /// </summary>
        private NavigationInTransition _savedNavigationInTransition;
        private NavigationOutTransition _savedNavigationOutTransition;
        internal Storyboard StoryboardTo;
        internal Storyboard StoryboardBeginFacebook;
        internal Storyboard StoryboardFacebook;
        internal Storyboard StoryboardBackFacebook;
        internal Storyboard StoryboardFrom;
        internal Grid LayoutRoot;
        internal Grid FacebookMessage;
        internal TextBlock textBlock2;
        internal TextBlock textBlock3;
        internal Grid grid2;
        internal TextBlock pseudoTxt;
        internal TextBox PseudoMsg;
        internal TextBlock messageTxt;
        internal TextBox FacebookMsg;
        internal TextBlock MessageCounter;
        internal CheckBox FBCheck;
        internal CheckBox TwitterCheck;
        internal CheckBox TraktCheck;
        internal Button ButtonSendFacebook;
        internal Grid Princ;
        internal TextBlock TitleElem;
        internal Pivot Pivot;
        internal TextBlock Resume;
        internal LongTextBlock Recap;
        internal Dalvatia.NavigationList ListComments;
        internal Grid SubtitleGrid;
        internal TextBlock SubtitleNeedFull;
        internal PerformanceProgressBar ProgressEpisode;
        internal WebBrowser FacebookLoginBrowser;
        private bool _contentLoaded;
        /// <summary>
        /// InitializeComponent must run first because every named element used below is null until
        /// it does.
        /// </summary>
        public EpisodePage() {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(this.EpisodePage_Loaded);
            ((TranslateTransform)this.Pivot.RenderTransform).Y = 170.0;
            ((TranslateTransform)this.TitleElem.RenderTransform).X = 550.0;
            ((TranslateTransform)this.TitleElem.RenderTransform).Y = -100.0;
            // The pivot starts hidden and the title is moved off its resting place, so the first
            // frame drawn does not show them before the entry animation runs.
            this.Pivot.Opacity = 0.0;
            ((ApplicationBarMenuItem)base.ApplicationBar.MenuItems[0]).Text = AppResources.SeeOnCalendar;
            ((ApplicationBarMenuItem)base.ApplicationBar.MenuItems[1]).Text = AppResources.RateThisEpisode;
            // Trial mode hides the subtitle list, shows the full-version notice, and adds an ad
            // control in grid row 0.
            if (AppVersion.IsTryout) {
                this.SubtitleGrid.Visibility = Visibility.Collapsed;
                this.SubtitleNeedFull.Visibility = Visibility.Visible;
                if (CultureInfo.CurrentCulture.Name == "en-US") {
                    // The en-US culture gets this ad control, and the return skips adding the
                    // second kind of ad. Every other culture gets the Ads control below.
                    AdControl adControl = new AdControl("YOUR_APPLICATION_ID", "YOUR_AD_UNIT_ID", true) {
                        IsAutoCollapseEnabled = true
                    };
                    Grid.SetRow(adControl, 0);
                    this.LayoutRoot.Children.Add(adControl);
                    return;
                }
                Ads ads = new Ads();
                Grid.SetRow(ads, 0);
                this.LayoutRoot.Children.Add(ads);
            }
        }

        /// <summary>
        /// Loaded can run again when the page comes back into view. The checkboxes are unticked
        /// when no Twitter or Trakt access is stored, and the start positions are reapplied before
        /// the animation replays.
        /// </summary>
        private void EpisodePage_Loaded(object sender, RoutedEventArgs e) {
            if (ViewModelLocator.MainStatic.TwitterAccess == null) {
                this.TwitterCheck.IsChecked = false;
            }
            if (ViewModelLocator.MainStatic.TraktAccess == null) {
                this.TraktCheck.IsChecked = false;
            }
            ((TranslateTransform)this.Pivot.RenderTransform).Y = 170.0;
            ((TranslateTransform)this.TitleElem.RenderTransform).X = 550.0;
            ((TranslateTransform)this.TitleElem.RenderTransform).Y = -100.0;
            this.Pivot.Opacity = 0.0;
            // An empty storyboard is begun only for its Completed event, so StoryboardTo starts
            // from that callback rather than directly inside Loaded.
            Storyboard storyboard = new Storyboard();
            storyboard.Completed += delegate(object senderr, EventArgs er) {
                this.StoryboardTo.Begin();
            };
            storyboard.Begin();
        }

        /// <summary>
        /// Button 0 shows the action the user can take next: an already-seen episode offers
        /// "unseen", and any other episode offers "seen".
        /// </summary>
        private void SetSeenIcon() {
            ApplicationBarIconButton button = base.ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            if (ViewModelLocator.EpisodeStatic.Episode.Seen) {
                button.IconUri = new Uri("/Icons/unseen.png", UriKind.Relative);
                button.Text = AppResources.Unseen;
            }
            else {
                button.IconUri = new Uri("/Icons/seen.png", UriKind.Relative);
                button.Text = AppResources.Seen;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e) {
            base.OnNavigatedTo(e);
            this.SetSeenIcon();
            if (base.State.ContainsKey("pivotIndex")) {
                this.Pivot.SelectedIndex = (int)base.State["pivotIndex"];
            }
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e) {
            if (e.Uri.OriginalString.StartsWith("app://")) {
                base.State["pivotIndex"] = this.Pivot.SelectedIndex;
                return;
            }
            if (e.Uri.OriginalString == "/Twitter/TwitterAuthPage.xaml") {
                return;
            }
            if (e.Uri.OriginalString == "/Trakt/TraktAuthPage.xaml") {
                return;
            }
            // On the light theme the background is made black before the exit animation starts.
            if ((Visibility)Application.Current.Resources["PhoneLightThemeVisibility"] == Visibility.Visible) {
                this.LayoutRoot.Background = new SolidColorBrush(Colors.Black);
            }
            this.StoryboardFrom.Begin();
        }

        private void Subtitle_Click(object sender, RoutedEventArgs e) {
            // The clicked element's data context is the Subtitle. Its URI is stored in the shared
            // subtitle view model before navigating, and SubtitlePage reads it from there.
            Subtitle data = (sender as FrameworkElement).DataContext as Subtitle;
            ViewModelLocator.SubtitleStatic.SetSubtitle(data.Uri);
            base.NavigationService.Navigate(new Uri("/SubtitlePage.xaml", UriKind.Relative));
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e) {
            // Post-increment compare: only the request that raises the count from 0 turns the bar
            // on.
            if (this.loading++ == 0) {
                this.ProgressEpisode.IsIndeterminate = true;
            }
            string resume = ViewModelLocator.EpisodeStatic.Episode.Description;
            // Translates from English into the UI culture's two-letter language code. Both
            // callbacks switch to the UI thread through the dispatcher before touching the counter
            // or any controls, and both decrement the counter, so a failure also ends the busy
            // state.
            GoogleTranslate.Translate(resume, "en", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, delegate(string res) {
                Deployment.Current.Dispatcher.BeginInvoke(delegate {
                    if (--this.loading == 0) {
                        this.ProgressEpisode.IsIndeterminate = false;
                    }
                    this.Resume.Text = res;
                });
            }, delegate {
                Deployment.Current.Dispatcher.BeginInvoke(delegate {
                    if (--this.loading == 0) {
                        this.ProgressEpisode.IsIndeterminate = false;
                    }
                    MessageBox.Show(AppResources.TranslateFailed);
                });
            });
        }

        /// <summary>
        /// Same flow as the description translation, but it reads the episode's recap and writes
        /// the result into the Recap block.
        /// </summary>
        private void HyperlinkButton_Click_1(object sender, RoutedEventArgs e) {
            if (this.loading++ == 0) {
                this.ProgressEpisode.IsIndeterminate = true;
            }
            string recap = ViewModelLocator.EpisodeStatic.Episode.Recap;
            GoogleTranslate.Translate(recap, "en", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, delegate(string res) {
                Deployment.Current.Dispatcher.BeginInvoke(delegate {
                    if (--this.loading == 0) {
                        this.ProgressEpisode.IsIndeterminate = false;
                    }
                    this.Recap.Text = res;
                });
            }, delegate {
                Deployment.Current.Dispatcher.BeginInvoke(delegate {
                    if (--this.loading == 0) {
                        this.ProgressEpisode.IsIndeterminate = false;
                    }
                    MessageBox.Show(AppResources.TranslateFailed);
                });
            });
        }

        private void Vote_Click(object sender, RoutedEventArgs e) {
            this.Rate();
        }

        /// <summary>
        /// Opens the note picker by navigating the root frame directly. Before navigating, it
        /// removes the current page's in and out transitions and subscribes to the frame's
        /// navigation events. If the root visual is not a PhoneApplicationFrame, nothing happens
        /// and _frame stays null.
        /// </summary>
        private void Rate() {
            if (this._frame == null) {
                this._frame = Application.Current.RootVisual as PhoneApplicationFrame;
                if (this._frame != null) {
                    this._frameContentWhenOpened = this._frame.Content;
                    UIElement openedContent = this._frameContentWhenOpened as UIElement;
                    if (openedContent != null) {
                        this._savedNavigationInTransition = TransitionService.GetNavigationInTransition(openedContent);
                        TransitionService.SetNavigationInTransition(openedContent, null);
                        this._savedNavigationOutTransition = TransitionService.GetNavigationOutTransition(openedContent);
                        TransitionService.SetNavigationOutTransition(openedContent, null);
                    }
                    this._frame.Navigated += new NavigatedEventHandler(this.HandleFrameNavigated);
                    this._frame.NavigationStopped += new NavigationStoppedEventHandler(this.HandleFrameNavigationStoppedOrFailed);
                    this._frame.NavigationFailed += new NavigationFailedEventHandler(this.HandleFrameNavigationStoppedOrFailed);
                    this._frame.Navigate(new Uri("/NotePicker/NotePickerPage.xaml", UriKind.Relative));
                }
            }
        }

        /// <summary>
        /// Ends a rating session whether the user came back, navigation stopped, or navigation
        /// failed. It unsubscribes from the frame, restores the saved transitions and clears the
        /// session fields, so Rate can open a new session afterwards.
        /// </summary>
        private void ClosePickerPage() {
            if (this._frame != null) {
                this._frame.Navigated -= new NavigatedEventHandler(this.HandleFrameNavigated);
                this._frame.NavigationStopped -= new NavigationStoppedEventHandler(this.HandleFrameNavigationStoppedOrFailed);
                this._frame.NavigationFailed -= new NavigationFailedEventHandler(this.HandleFrameNavigationStoppedOrFailed);
                UIElement openedContent = this._frameContentWhenOpened as UIElement;
                if (openedContent != null) {
                    TransitionService.SetNavigationInTransition(openedContent, this._savedNavigationInTransition);
                    this._savedNavigationInTransition = null;
                    TransitionService.SetNavigationOutTransition(openedContent, this._savedNavigationOutTransition);
                    this._savedNavigationOutTransition = null;
                }
                this._frame = null;
                this._frameContentWhenOpened = null;
            }
            // The picker is null if navigation failed before reaching it. A null Value means no
            // mark was chosen, and nothing is recorded; a chosen mark is sent as a vote and also
            // marks the episode seen.
            if (this._notePickerPage != null) {
                int? value = this._notePickerPage.Value;
                if (value.HasValue) {
                    ViewModelLocator.EpisodeStatic.Episode.Vote(value.Value);
                    ViewModelLocator.EpisodeStatic.Episode.Seen = true;
                }
                this._notePickerPage = null;
            }
        }

        /// <summary>
        /// Navigated fires when the picker opens and again when the user comes back. Content equal
        /// to the saved page ends the session. Otherwise the first arrival captures the picker and
        /// pre-fills the episode's current rating, where a negative MyRating leaves the picker
        /// empty.
        /// </summary>
        private void HandleFrameNavigated(object sender, NavigationEventArgs e) {
            if (e.Content == this._frameContentWhenOpened) {
                this.ClosePickerPage();
                return;
            }
            if (this._notePickerPage == null) {
                this._notePickerPage = (e.Content as NotePickerPage);
                int mark = ViewModelLocator.EpisodeStatic.Episode.MyRating;
                if (mark >= 0) {
                    this._notePickerPage.Value = mark;
                }
            }
        }

        private void HandleFrameNavigationStoppedOrFailed(object sender, EventArgs e) {
            this.ClosePickerPage();
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e) {
            Episode episode = ViewModelLocator.EpisodeStatic.Episode;
            // Flips the seen flag on the shared episode, then refreshes the button so its icon and
            // text show the opposite action.
            episode.Seen = !episode.Seen;
            this.SetSeenIcon();
        }

        private void StoryboardBeginFacebook_Completed(object sender, EventArgs e) {
            // The app bar is hidden only once the opening animation has finished, and then the
            // panel's main storyboard starts.
            base.ApplicationBar.IsVisible = false;
            this.StoryboardFacebook.Begin();
        }

        private void ApplicationBarLike_Click(object sender, EventArgs e) {
            this.ShowMessagePanel();
        }

        /// <summary>
        /// True while the message panel is open. OnBackKeyPress uses it so the back key closes the
        /// panel instead of leaving the page.
        /// </summary>
        private bool isAddMessagePanel;
        private void ShowMessagePanel() {
            this.isAddMessagePanel = true;
            // Send is enabled only when there is text, and a disabled button is drawn at half
            // opacity. FacebookMsg_TextChanged keeps this in step while the user types.
            if (this.FacebookMsg.Text != "") {
                this.ButtonSendFacebook.IsEnabled = true;
                this.ButtonSendFacebook.Opacity = 1.0;
            }
            else {
                this.ButtonSendFacebook.IsEnabled = false;
                this.ButtonSendFacebook.Opacity = 0.5;
            }
            this.StoryboardBeginFacebook.Begin();
        }

        private void ApplicationBarYoutube_Click(object sender, EventArgs e) {
            Episode episode = ViewModelLocator.EpisodeStatic.Episode;
            // The query is the title plus a zero-padded season and episode tag. For example,
            // season 1 episode 5 of "Lost" gives "Lost S01E05" before URL encoding.
            base.NavigationService.Navigate(new Uri(string.Format("/YoutubePage.xaml?q={0}", HttpUtility.UrlEncode((episode.Title + string.Format(" S{0:00}E{1:00}", episode.Season, episode.SeasonNum)))), UriKind.Relative));
        }

        protected override void OnBackKeyPress(CancelEventArgs e) {
            base.OnBackKeyPress(e);
            // While the panel is open, the back press is cancelled and the panel is closed
            // instead. The app bar is shown again.
            if (this.isAddMessagePanel) {
                e.Cancel = true;
                this.isAddMessagePanel = false;
                this.StoryboardBackFacebook.Begin();
                base.ApplicationBar.IsVisible = true;
            }
        }

        private void ButtonSendFacebook_Click(object sender, RoutedEventArgs e) {
            Episode episode = ViewModelLocator.EpisodeStatic.Episode;
            string message = this.FacebookMsg.Text;
            // The pseudonym is capped at 20 characters. A 24-character name keeps its first 20,
            // and a shorter name is left unchanged.
            string fbpseudo = this.PseudoMsg.Text.Substring(0, Math.Min(20, this.PseudoMsg.Text.Length));
            try {
                // The form body sends the URL-encoded message, the show id, the episode as "season
                // x number" (for example "3x7"), the device id and the pseudonym.
                string postdata = string.Format("msg={0}&tv={1}&ep={2}&dev={3}&p={4}",
                    HttpUtility.UrlEncode(message),
                    episode.TvShow.Id,
                    episode.Season + "x" + episode.SeasonNum,
                    Utils.GetDeviceUniqueID(),
                    HttpUtility.UrlEncode(fbpseudo));
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://www.tvcomments.example/tvshow/postmessage.php");
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                // The body is written inside the request-stream callback, and the response is then
                // closed without being read. All exceptions are swallowed, so the rest of this
                // method never waits on or learns of the server's result.
                req.BeginGetRequestStream(delegate(IAsyncResult iar) {
                    try {
                        Stream output = req.EndGetRequestStream(iar);
                        byte[] byteArray = Encoding.UTF8.GetBytes(postdata);
                        output.Write(byteArray, 0, byteArray.Length);
                        output.Close();
                        req.BeginGetResponse(delegate(IAsyncResult iarResp) {
                            try {
                                req.EndGetResponse(iarResp).Close();
                            }
                            catch {
                            }
                        }, null);
                    }
                    catch {
                    }
                }, null);
            }
            catch {
            }
            // The comment is shown locally at the top of the list straight away, whatever the POST
            // does, and the "no comments" state is recomputed.
            ViewModelLocator.EpisodeStatic.Comments.Insert(0, new Comment {
                Text = message,
                Date = DateTime.Now,
                Pseudo = fbpseudo
            });
            ViewModelLocator.EpisodeStatic.UpdateHasNoComment();
            // Facebook posting goes through a helper bound to the page's login browser. Its
            // callback shows the app bar, shows the "posted" toast only on success, and releases
            // the browser.
            if (this.FBCheck.IsChecked.Value) {
                Dalvatia.FBHelper fbHelp = new Dalvatia.FBHelper();
                fbHelp.SetBrowser(this.FacebookLoginBrowser);
                fbHelp.PostMessage(message, episode.VisibleThumb, string.Format("{0} - {1} {2}", episode.TvShow.Title, episode.EpisodeShortNumLabel, episode.Title), episode.Description, delegate(bool b) {
                    base.ApplicationBar.IsVisible = true;
                    if (b) {
                        Dalvatia.ToastPrompt toast = new Dalvatia.ToastPrompt {
                            Title = "TVShow",
                            Message = AppResources.MessagePosted,
                            TextOrientation = System.Windows.Controls.Orientation.Vertical,
                            ImageSource = new BitmapImage(new Uri("ApplicationIcon.png", UriKind.RelativeOrAbsolute))
                        };
                        toast.Show(false);
                    }
                    fbHelp.DisconnectBrowser();
                });
            }
            // The tweet is "message #shortname SxxEyy". Anything over 140 characters is cut to
            // 140. Up to 132 characters gets " #TVShow" (8 characters) appended, so it stays
            // within 140; lengths 133 to 140 are left unchanged. For example, a 130-character
            // status becomes 138.
            if (this.TwitterCheck.IsChecked.Value && ViewModelLocator.MainStatic.TwitterAccess != null) {
                TwitterHelper twitter = new TwitterHelper(ViewModelLocator.MainStatic.TwitterAccess);
                string status = string.Format("{0} #{1} S{2:00}E{3:00}",
                    message,
                    episode.TvShow.GetShortName(),
                    episode.Season,
                    episode.SeasonNum);
                if (status.Length > 140) {
                    status = status.Substring(0, 140);
                }
                else if (status.Length <= 132) {
                    status += " #TVShow";
                }
                twitter.NewTweet(status);
            }
            // The appended suffix is 21 characters, so it is added only when the message is 119
            // characters or fewer, which keeps the total within 140. For example, 119 becomes 140
            // and 120 stays 120.
            if (this.TraktCheck.IsChecked.Value && ViewModelLocator.MainStatic.TraktAccess != null) {
                string s = message;
                if (s.Length > 140) {
                    s = s.Substring(0, 140);
                }
                else if (s.Length <= 119) {
                    s += " (via TVShow for wp7)";
                }
                ViewModelLocator.MainStatic.TraktAccess.SendForEpisode(ViewModelLocator.EpisodeStatic.Episode, s);
            }
            // When Facebook is ticked, the toast comes from the Facebook callback instead, so the
            // user sees only one toast.
            if (!this.FBCheck.IsChecked.Value) {
                Dalvatia.ToastPrompt toast = new Dalvatia.ToastPrompt {
                    Title = "TVShow",
                    Message = AppResources.MessagePosted,
                    TextOrientation = System.Windows.Controls.Orientation.Vertical,
                    ImageSource = new BitmapImage(new Uri("ApplicationIcon.png", UriKind.RelativeOrAbsolute))
                };
                toast.Show(false);
            }
            // Closes the panel the same way the back key does.
            this.isAddMessagePanel = false;
            this.StoryboardBackFacebook.Begin();
            base.ApplicationBar.IsVisible = true;
        }

        /// <summary>
        /// A focused text box gets black text on the dark theme, and losing focus sets the text
        /// back to white.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e) {
            SolidColorBrush foreground = (sender as TextBox).Foreground as SolidColorBrush;
            if (foreground != null) {
                foreground.Color = Colors.White;
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e) {
            SolidColorBrush foreground = (sender as TextBox).Foreground as SolidColorBrush;
            // The dark theme is detected by a black phone background colour.
            if ((Color)Application.Current.Resources["PhoneBackgroundColor"] == Colors.Black) {
                foreground.Color = Colors.Black;
            }
        }

        private void MenuItemCalendar_Click(object sender, EventArgs e) {
            // The calendar date is passed in the current culture's short date format.
            base.NavigationService.Navigate(new Uri(string.Format("/CalendarPage.xaml?date={0}", ViewModelLocator.EpisodeStatic.Episode.DiffusionComputed.Date.ToShortDateString()), UriKind.Relative));
        }

        private void MenuItemRate_Click(object sender, EventArgs e) {
            this.Rate();
        }

        private void FacebookMsg_TextChanged(object sender, TextChangedEventArgs e) {
            if (this.FacebookMsg.Text != "") {
                this.ButtonSendFacebook.IsEnabled = true;
                this.ButtonSendFacebook.Opacity = 1.0;
            }
            else {
                this.ButtonSendFacebook.IsEnabled = false;
                this.ButtonSendFacebook.Opacity = 0.5;
            }
            // The counter only displays the length against 120. Nothing in this handler limits the
            // text.
            this.MessageCounter.Text = string.Format("{0}/120", this.FacebookMsg.Text.Length);
        }

        private void Return_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                // Enter moves focus to the page, which takes focus from the text box and closes
                // the on-screen keyboard.
                base.Focus();
            }
        }

        private void TwitterCheck_Click(object sender, RoutedEventArgs e) {
            // Ticking a service with no stored access opens its sign-in page. OnNavigatingFrom
            // lets that navigation through without running the exit animation.
            if (this.TwitterCheck.IsChecked.Value && ViewModelLocator.MainStatic.TwitterAccess == null) {
                base.NavigationService.Navigate(new Uri("/Twitter/TwitterAuthPage.xaml", UriKind.Relative));
            }
        }

        private void TraktCheck_Click(object sender, RoutedEventArgs e) {
            if (this.TraktCheck.IsChecked.Value && ViewModelLocator.MainStatic.TraktAccess == null) {
                base.NavigationService.Navigate(new Uri("/Trakt/TraktAuthPage.xaml", UriKind.Relative));
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            this.ShowMessagePanel();
        }

        /// <summary>
        /// The _contentLoaded guard makes repeat calls do nothing. A single call loads the page
        /// markup and then resolves each named element into its field by name.
        /// </summary>
        [DebuggerNonUserCode]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/EpisodePage.xaml", UriKind.Relative));
            this.StoryboardTo = (Storyboard)base.FindName("StoryboardTo");
            this.StoryboardBeginFacebook = (Storyboard)base.FindName("StoryboardBeginFacebook");
            this.StoryboardFacebook = (Storyboard)base.FindName("StoryboardFacebook");
            this.StoryboardBackFacebook = (Storyboard)base.FindName("StoryboardBackFacebook");
            this.StoryboardFrom = (Storyboard)base.FindName("StoryboardFrom");
            this.LayoutRoot = (Grid)base.FindName("LayoutRoot");
            this.FacebookMessage = (Grid)base.FindName("FacebookMessage");
            this.textBlock2 = (TextBlock)base.FindName("textBlock2");
            this.textBlock3 = (TextBlock)base.FindName("textBlock3");
            this.grid2 = (Grid)base.FindName("grid2");
            this.pseudoTxt = (TextBlock)base.FindName("pseudoTxt");
            this.PseudoMsg = (TextBox)base.FindName("PseudoMsg");
            this.messageTxt = (TextBlock)base.FindName("messageTxt");
            this.FacebookMsg = (TextBox)base.FindName("FacebookMsg");
            this.MessageCounter = (TextBlock)base.FindName("MessageCounter");
            this.FBCheck = (CheckBox)base.FindName("FBCheck");
            this.TwitterCheck = (CheckBox)base.FindName("TwitterCheck");
            this.TraktCheck = (CheckBox)base.FindName("TraktCheck");
            this.ButtonSendFacebook = (Button)base.FindName("ButtonSendFacebook");
            this.Princ = (Grid)base.FindName("Princ");
            this.TitleElem = (TextBlock)base.FindName("TitleElem");
            this.Pivot = (Pivot)base.FindName("Pivot");
            this.Resume = (TextBlock)base.FindName("Resume");
            this.Recap = (LongTextBlock)base.FindName("Recap");
            this.ListComments = (Dalvatia.NavigationList)base.FindName("ListComments");
            this.SubtitleGrid = (Grid)base.FindName("SubtitleGrid");
            this.SubtitleNeedFull = (TextBlock)base.FindName("SubtitleNeedFull");
            this.ProgressEpisode = (PerformanceProgressBar)base.FindName("ProgressEpisode");
            this.FacebookLoginBrowser = (WebBrowser)base.FindName("FacebookLoginBrowser");
        }
    }
}
