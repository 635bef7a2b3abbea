/*
 * Code-behind for a phone panorama page about one TV show: its episode jump list, description
 * translation, custom background, RSS news and sharing to Facebook and Twitter. Data is shared
 * through the ViewModelLocator statics: TVShowStatic.TVShow is the show shown,
 * EpisodeStatic.Episode is set before going to the episode page, and MainStatic.TwitterAccess
 * gates tweeting. Two flags record which overlay (background picker or Facebook message) is open,
 * and OnBackKeyPress closes them one at a time before it lets the page go. The public static Anim
 * is consumed on Loaded: FROMMAIN plays the entrance storyboard once and is reset to NONE.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dalvatia;
using GalaSoft.MvvmLight.Messaging;
using System.IO;
using TVShow.ViewModels;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Linq;
using System.Windows.Input;

using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Dalvatia.Jump;
using System.ComponentModel;

namespace TVShow
{
    public partial class TvShowPage : PhoneApplicationPage
    {
        /// <summary>
        /// Helper for Facebook posting, tied in the constructor to the FacebookLoginBrowser control
        /// that the back key collapses.
        /// </summary>
        FBHelper FBHelper;
        /// <summary>
        /// True while the background picker overlay is open; set by ChangeBg_Click, cleared by the
        /// back key or by picking an image.
        /// </summary>
        private bool isChangeBackground = false;
        /// <summary>
        /// True while the Facebook message overlay is open; set by FacebookShow_Click, cleared by
        /// the back key or after sending.
        /// </summary>
        private bool isFacebookMessage = false;
        /// <summary>
        /// Grows by one on each RSS item tap, so the item being animated away is drawn above items
        /// animated earlier.
        /// </summary>
        private int lastZindex = 0;
        public enum NeedAnimation { NONE, FROMMAIN };
        public static NeedAnimation Anim=NeedAnimation.NONE;

        // Constructeur
        public TvShowPage()
        {
            InitializeComponent();
            Loaded += TvShowPage_Loaded;

            FBHelper = new FBHelper();
            FBHelper.SetBrowser(FacebookLoginBrowser);

            // Trial builds add an ad in row 1 of Princ: an AdControl for the en-US culture, the
            // Ads control for every other culture.
            if (AppVersion.IsTryout)
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "en-US")
                {
                    var ad = new Microsoft.Advertising.Mobile.UI.AdControl("YOUR_APPLICATION_ID","YOUR_AD_UNIT_ID",true);
                    ad.IsAutoCollapseEnabled = true;
                    Grid.SetRow(ad, 1);
                    this.Princ.Children.Add(ad);
                }
                else
                {
                    var ad = new Ads();
                    Grid.SetRow(ad, 1);
                    this.Princ.Children.Add(ad);
                }
            }
        }

        void TvShowPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded also runs on returning from the Twitter auth page, so a box that is still
            // checked without granted access is unchecked here.
            if (ViewModelLocator.MainStatic.TwitterAccess == null)
                TwitterCheck.IsChecked = false;
            // Anim is reset before the storyboard starts, so later Loaded events (for example
            // after going back to this page) don't replay the entrance.
            if (Anim == NeedAnimation.FROMMAIN)
            {
                Anim = NeedAnimation.NONE;
                StoryboardTo.Begin();
            }
                
        }

        /// <summary>
        /// Back presses are taken in order: the jump list letter grid, then the background overlay,
        /// then the Facebook overlay. Setting e.Cancel keeps the page, and only when none is open
        /// does the exit storyboard play and navigation go ahead.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            if (Jump.LettersGridIsVisible)
            {
                e.Cancel = true;
                Jump.CloseLettersGrid();
            }
            else if (isChangeBackground)
            {
                e.Cancel = true;
                isChangeBackground = false;
                StoryboardBackChangeBg.Begin();
            }
            else if (isFacebookMessage)
            {
                e.Cancel = true;
                isFacebookMessage = false;
                StoryboardBackFacebook.Begin();
                FacebookLoginBrowser.Visibility = Visibility.Collapsed;
            }
            else
            {
                // A collapsed PhoneDarkThemeVisibility resource means a light theme; Princ is
                // painted black before the exit storyboard in that case.
                if ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Collapsed)
                {
                    Princ.Background = new SolidColorBrush(Colors.Black);
                }
                StoryboardFrom.Begin();
            }
        }

        private void FirstUnseen_Click(object sender, RoutedEventArgs e)
        {
            // FirstUnSeenEpisode is used without a null check, so this handler relies on the show
            // having one.
            var episode = ViewModelLocator.TVShowStatic.TVShow.FirstUnSeenEpisode;
            var item = sender as FrameworkElement;
            ViewModelLocator.EpisodeStatic.Episode = episode;
            episode.DownloadData();
            // A fresh TranslateTransform replaces any existing render transform so the X and Y
            // property paths below resolve.
            item.RenderTransform = new TranslateTransform();

            // FillBehavior.Stop returns the button to its place once the 400 ms slide (450 left,
            // 100 down) ends, so it looks normal on coming back. Navigation starts right away
            // without waiting for it.
            var animation = new Storyboard() { FillBehavior = FillBehavior.Stop };

            var Translate = new DoubleAnimation()
            {
                To = -450,
                Duration = TimeSpan.FromMilliseconds(400),
                EasingFunction = new BackEase() { EasingMode = EasingMode.EaseIn, Amplitude = 0.2 }
            };

            Storyboard.SetTargetProperty(Translate, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            animation.Children.Add(Translate);

            var animTranslate = new DoubleAnimation()
            {
                To = 100,
                Duration = TimeSpan.FromMilliseconds(400),

            };
            Storyboard.SetTargetProperty(animTranslate, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.Y)"));
            animation.Children.Add(animTranslate);


            // The target set on the storyboard is inherited by both child animations.
            Storyboard.SetTarget(animation, item);

            animation.Begin();

            NavigationService.Navigate(new Uri("/EpisodePage.xaml", UriKind.Relative));
        }

        private void GoFirstUnseen_Click(object sender, RoutedEventArgs e)
        {
            var firstunseen = ViewModelLocator.TVShowStatic.TVShow.FirstUnSeenEpisode;
            // The jump list item is matched by reference on RefData; when none matches, the
            // highlight storyboard still plays without scrolling.
            var episodeinlist = Jump.Items.Where(item => ((JumpListItem)item).RefData == firstunseen).FirstOrDefault();
            if (episodeinlist != null)
            {
                Jump.ScrollIntoView(episodeinlist);
            }
            StoryboardSelectFirstUnseen.Begin();
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            // The progress bar spins until either callback runs; both clear it.
            Progress.IsIndeterminate = true;
            var text = ViewModelLocator.TVShowStatic.TVShow.Description;
            // Translates from English into the two-letter code of the current UI culture, e.g.
            // "fr" for fr-FR.
            GoogleTranslate.Translate(text, "en", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName,
                (string res) =>
            {
                // Callbacks go through the dispatcher because they set control properties, which
                // must be done on the UI thread.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    Resume.Text = res;
                    Progress.IsIndeterminate = false;
                });
            },
            () =>
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    Progress.IsIndeterminate = false;
                    MessageBox.Show(TVShow.Resources.AppResources.TranslateFailed);
                });
            });
        }

        private void ChangeBg_Click(object sender, RoutedEventArgs e)
        {
            isChangeBackground = true;
            StoryboardBeginChangeBg.Begin();

        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.TVShowStatic.TVShow.ChangeBackground("");
        }

        /// <summary>
        /// The chosen photo comes back in task_Completed.
        /// </summary>
        private void Import_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Phone.Tasks.PhotoChooserTask task = new Microsoft.Phone.Tasks.PhotoChooserTask();
            task.Completed += new EventHandler<Microsoft.Phone.Tasks.PhotoResult>(task_Completed);
            task.Show();
        }

        /// <summary>
        /// Only an OK result is handled. The photo is decoded on the calling thread, darkened and
        /// saved as JPEG on a BackgroundWorker, and the saved path is then handed to
        /// ChangeBackground on the UI thread.
        /// </summary>
        void task_Completed(object sender, Microsoft.Phone.Tasks.PhotoResult e)
        {
            if (e.TaskResult == Microsoft.Phone.Tasks.TaskResult.OK)
            {
                try
                {
                    var bitmap = new BitmapImage();
                    bitmap.SetSource(e.ChosenPhoto);

                    var bitm = new WriteableBitmap(bitmap);

                    BackgroundWorker w = new BackgroundWorker();
                    w.DoWork += new DoWorkEventHandler(
                        (s, er) =>
                        {
                            int x;
                            for (int i = 0; i < bitm.PixelHeight * bitm.PixelWidth; i++)
                            {
                                x = bitm.Pixels[i];
                                // Shifting the whole pixel right by 2 lets bits spill from one
                                // channel into the next; the 0x3f3f3f mask drops them, leaving
                                // each colour byte at a quarter, and alpha is forced to 0xFF.
                                // Example: 0xFFC08040 becomes 0xFF302010.
                                bitm.Pixels[i] = (int)(0xFF000000 + ((x >> 2) & 0x3f3f3f));
                            }

                            // A new GUID per import gives every imported background its own file.
                            var filepath = "/localcache/" + Guid.NewGuid().ToString();
                            using (var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                if (!store.DirectoryExists("localcache"))
                                {
                                    store.CreateDirectory("localcache");
                                }
                                using (var file = store.CreateFile(filepath))
                                {
                                    // Saved at the bitmap's own size, orientation 0, JPEG quality
                                    // 80.
                                    bitm.SaveJpeg(file, bitm.PixelWidth, bitm.PixelHeight, 0, 80);
                                }
                            }

                            // ChangeBackground is sent back to the UI thread because it updates
                            // the shown show.
                            Deployment.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    ViewModelLocator.TVShowStatic.TVShow.ChangeBackground(filepath);
                                });
                        }
                        );
                    // Exceptions thrown in DoWork arrive here as er.Error; the surrounding catch
                    // only covers the decoding and setup done before RunWorkerAsync.
                    w.RunWorkerCompleted += (s, er) =>
                        {
                            if (er.Error != null)
                                MessageBox.Show("failed");
                        };
                    w.RunWorkerAsync(); 
                }
                catch
                {
                    MessageBox.Show("failed");
                    // some error happened
                }
            }
        }

        /// <summary>
        /// The tapped element's DataContext is an ImageLink; the overlay closes first, a toast says
        /// the download started, then its Image is passed to ChangeBackground.
        /// </summary>
        private void textBlock_Click(object sender, RoutedEventArgs e)
        {
            var tag = ((FrameworkElement)sender).DataContext as Models.ImageLink;

            isChangeBackground = false;
            StoryboardBackChangeBg.Begin();

            var prompt = new ToastPrompt()
            {
                TextOrientation = System.Windows.Controls.Orientation.Vertical,
                Title = "TVShow",
                Message = TVShow.Resources.AppResources.BackgroundDownloading,
                ImageSource = new BitmapImage(new Uri("ApplicationIcon.png", UriKind.RelativeOrAbsolute))
            };
            prompt.Show(false);

            ViewModelLocator.TVShowStatic.TVShow.ChangeBackground(tag.Image);
        }


        /// <summary>
        /// The text box content is used as a format string with the show title as {0}. Facebook
        /// posting reports success through the callback, which alone shows the toast for that path.
        /// </summary>
        public void LikeTVShow_Click(object sender, RoutedEventArgs e)
        {
            TVShow.Models.TVShow serie = ViewModelLocator.TVShowStatic.TVShow;
            string msg = FacebookMsg.Text;

            if (FBCheck.IsChecked == true)
            {
                FBHelper.PostMessage(String.Format(msg, serie.Title),
                    serie.Thumb,
                    serie.Title,
                    serie.Description
                    , delegate(bool b)
                    {
                        if (b)
                        {
                            var prompt = new ToastPrompt()
                            {
                                TextOrientation = System.Windows.Controls.Orientation.Vertical,
                                Title = "TVShow",
                                Message = TVShow.Resources.AppResources.MessagePosted,
                                ImageSource = new BitmapImage(new Uri("ApplicationIcon.png", UriKind.RelativeOrAbsolute))
                            };
                            prompt.Show(false);
                        }
                    });
            }

            // Tweeting needs both the checked box and a stored Twitter access.
            if (TwitterCheck.IsChecked==true && ViewModelLocator.MainStatic.TwitterAccess!=null)
            {
                var twi = new TwitterHelper(ViewModelLocator.MainStatic.TwitterAccess);

                // The tweet is the raw message plus a hashtag of the short name. Over 140
                // characters it is cut to 140; at 132 or fewer " #TVShow" (8 characters) is
                // appended, so a 130-character tweet becomes 138; lengths 133 to 140 stay as they
                // are.
                string tweet = String.Format("{0} #{1}", msg, serie.GetShortName());
                if (tweet.Length > 140)
                    tweet = tweet.Substring(0, 140);
                else if (tweet.Length <= 132)
                    tweet += " #TVShow";

                twi.NewTweet(tweet);

                // When Facebook is also checked, its own success callback shows the toast, so this
                // one is shown only for Twitter alone.
                if (FBCheck.IsChecked != true)
                {
                    var prompt = new ToastPrompt()
                    {
                        Title = "TVShow",
                        Message = TVShow.Resources.AppResources.MessagePosted,
                        TextOrientation = System.Windows.Controls.Orientation.Vertical,
                        ImageSource = new BitmapImage(new Uri("ApplicationIcon.png", UriKind.RelativeOrAbsolute))
                    };
                    prompt.Show(false);
                }
            }

            // The overlay closes right after the posts are started, whatever their outcome.
            isFacebookMessage = false;
            StoryboardBackFacebook.Begin();

        }

        private void Return_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the page, taking it from the text box so the on-screen keyboard
            // closes.
            if (e.Key == Key.Enter)
            {
                this.Focus();
            }
        }

        private void Panorama_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Only panorama item 3 triggers the RSS load; any other selection returns at once.
            int index = ((Panorama)sender).SelectedIndex;
            if (index != 3)
                return;
            if (ViewModelLocator.TVShowStatic.TVShow.LoadRSS())
            {
                // When LoadRSS returns true, the progress bar follows TVShow.Actus.IsLoading
                // through a binding resolved against its DataContext.
                var binding = new System.Windows.Data.Binding("TVShow.Actus.IsLoading");
                Progress.SetBinding(PerformanceProgressBar.IsIndeterminateProperty, binding);
            }
        }

        private void ListRSS_Navigation(object sender, NavigationListEventArgs e)
        {
            // NewsPage reads the chosen item from this static after navigation.
            NewsPage.RSSItem = (RSSManager.RSSItem)e.Item;


            // Animation
            var container = ListRSS.ItemContainerGenerator.ContainerFromItem(e.Item);
            (container as FrameworkElement).RenderTransform = new TranslateTransform();
            var item = container as FrameworkElement;

            // The tapped container fades to 0 and drops 200 over 500 ms; FillBehavior.Stop
            // restores it after the animation, and navigation starts at once.
            var animation = new Storyboard() { FillBehavior = FillBehavior.Stop };

            var fade = new DoubleAnimation()
            {
                To = 0,
                Duration = TimeSpan.FromMilliseconds(500)
            };


            Storyboard.SetTargetProperty(fade, new PropertyPath(UIElement.OpacityProperty));
            animation.Children.Add(fade);

            var Translate = new DoubleAnimation()
            {
                To = 200,
                Duration = TimeSpan.FromMilliseconds(500),
                EasingFunction = new CircleEase()
            };

            Storyboard.SetTargetProperty(Translate, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.Y)"));
            animation.Children.Add(Translate);

            // Post-increment: the first tapped item gets z-index 0, the next 1, and so on.
            Canvas.SetZIndex(item, lastZindex++);


            Storyboard.SetTarget(animation, container);

            animation.Begin();

            NavigationService.Navigate(new Uri("/NewsPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The opening storyboards are chained: when the first part finishes, its Completed handler
        /// starts the second.
        /// </summary>
        private void StoryboardFacebook_Completed(object sender, EventArgs e)
        {
            StoryboardFacebook.Begin();
        }

        private void StoryboardBeginChangeBg_Completed(object sender, EventArgs e)
        {
            StoryboardChangeBg.Begin();
        }

        private void Jump_SelectedItemChanged(object sender, Dalvatia.Jump.JumpSelectEventArgs e)
        {
            // The selected item is cast to Episode, stored for the episode page and its data
            // download started before the tiles animate out.
            var item = e.SelectedItem as Models.Episode;
            var container = e.Container;
            ViewModelLocator.EpisodeStatic.Episode = item;
            item.DownloadData();

            // All items in view run the exit tile animation over 300 ms, with the tapped container
            // passed apart from the rest.
            Jump.GetItemsInView().ToList().AnimateTiles(EnterMode.Exit, YDirection.TopToBottom, ZDirection.FrontToBack, TimeSpan.FromMilliseconds(300), (FrameworkElement)container, null, false);
            NavigationService.Navigate(new Uri("/EpisodePage.xaml", UriKind.Relative));

        }

        private void MarkPreviousSeen_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is a jump list item whose RefData is the episode.
            var item = ((FrameworkElement)sender).DataContext as JumpListItem;
            ViewModelLocator.TVShowStatic.CheckPreviousEpisodes((Models.Episode)item.RefData);
        }

        private void SeasonSeen_Click(object sender, RoutedEventArgs e)
        {
            var item = ((FrameworkElement)sender).DataContext as JumpListItem;
            // The item's Group is unboxed to an int and passed as the season.
            ViewModelLocator.TVShowStatic.SeasonSeen((int)item.Group);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var t = (sender as TextBox).Foreground as SolidColorBrush;
            if (t != null)
            {
                // Leaving the box resets its foreground brush to opaque white.
                t.Color = Color.FromArgb(0XFF, 0XFF, 0XFF, 0XFF);
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var t = (sender as TextBox).Foreground as SolidColorBrush;
            // On a black theme background the focused box's text brush turns black; on other
            // themes it is left as is.
            if ((System.Windows.Media.Color)Application.Current.Resources["PhoneBackgroundColor"] == Colors.Black)
            {
                t.Color = Color.FromArgb(0xFF, 0, 0, 0);
            }
        }

        private void TwitterCheck_Click(object sender, RoutedEventArgs e)
        {
            // Checking the box without stored access opens the auth page; Loaded unchecks it on
            // return if access is still missing.
            if (TwitterCheck.IsChecked == true && ViewModelLocator.MainStatic.TwitterAccess == null)
            {
                NavigationService.Navigate(new Uri("/Twitter/TwitterAuthPage.xaml", UriKind.Relative));
            }
        }

        private void FacebookShow_Click(object sender, RoutedEventArgs e)
        {
            isFacebookMessage = true;
            StoryboardBeginFacebook.Begin();
        }

        private void TwitterShow_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.TVShowStatic.LoadTwitter();
            NavigationService.Navigate(new Uri("/TwitterPage.xaml", UriKind.Relative));
        }

        private void YoutubeShow_Click(object sender, RoutedEventArgs e)
        {
            // The show title is URL-encoded into the q query value for the YouTube page.
            NavigationService.Navigate(new Uri(String.Format("/YoutubePage.xaml?q={0}", System.Net.HttpUtility.UrlEncode(ViewModelLocator.TVShowStatic.TVShow.Title)), UriKind.Relative));
        }

        private void Calendar_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/CalendarPage.xaml", UriKind.Relative));
        }

        private void FacebookMsg_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Sending is enabled only for non-empty text; the counter shows the length out of 120
            // but does not limit input.
            if (FacebookMsg.Text != "")
            {
                ButtonSendFacebook.IsEnabled = true;
                ButtonSendFacebook.Opacity = 1;
            }
            else
            {
                ButtonSendFacebook.IsEnabled = false;
                ButtonSendFacebook.Opacity = 0.5;
            }
            MessageCounter.Text = String.Format("{0}/120", FacebookMsg.Text.Length);
        }
    }

    
}
