/*
 * Main panorama page of a TV-show tracker for Windows Phone. It shows trial-mode ads and the trial
 * ribbon, and sends taps on shows, episodes and news items to other pages by storing the chosen
 * object in static view models before navigating. It also subscribes and unsubscribes RSS feeds.
 * The AnimNeeded property carries state across navigation: handlers set it before leaving, and
 * OnNavigatedTo or a later Loaded event reads it on return, plays the matching animation and
 * resets it to NONE. Several size-changed handlers place elements off position and then start
 * their entry storyboards.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using TVShow.Models;
using TVShow.ViewModels;
using Dalvatia;
using TVShow.Resources;
using Microsoft.Advertising.Mobile.UI;

namespace TVShow
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Stays true until the first Loaded event has run, so the return-only work in
        /// MainPage_Loaded is skipped on the initial load and done on every later Loaded event.
        /// </summary>
        private bool firstload = true;
        /// <summary>
        /// Starting z-index for tapped RSS containers; it is incremented on each tap so the most
        /// recently tapped item draws above earlier ones.
        /// </summary>
        private int lastZindex = 999;

        // Constructor
        public MainPage()
        {
            InitializeComponent();
            // Cultures whose name starts with "es-" get a fixed font size of 52 on the four
            // no-show text blocks.
            if (System.Globalization.CultureInfo.CurrentUICulture.Name.StartsWith("es-"))
            {
                Notvshow1.FontSize = Notvshow2.FontSize = Notvshow3.FontSize = Notvshow4.FontSize = 52;
            }

            // Binds HackLongList to a single group holding the single value 1, so that list always
            // has exactly one item to render.
            List<List<int>> l = new List<List<int>>();
            List<int> ll = new List<int>();
            ll.Add(1);
            l.Add(ll);
            this.HackLongList.ItemsSource = l;

            this.Loaded += MainPage_Loaded;

			// In trial mode the ribbon and PanoLite are shown, but an ad is added only when the
			// user already follows at least one show.
			if (AppVersion.IsTryout)
			{
                LiteRibbon.Visibility = System.Windows.Visibility.Visible;
                PanoLite.Visibility = System.Windows.Visibility.Visible;

                if (ViewModelLocator.MainStatic.MyTVShows.Count > 0)
				{
                    // en-US uses an AdControl and every other culture uses the Ads control. Both
                    // branches put the ad in row 1 of LayoutRoot and apply the same margins: ToSee
                    // is pushed down 40 and GridToSee is pulled up 35.
                    if (System.Globalization.CultureInfo.CurrentCulture.Name == "en-US")
                    {
                        // Create a new ad control, attach it to LayoutRoot, and position it at the bottom.
                        AdControl adControl = new AdControl(
                            "00000000-0000-0000-0000-000000000000", // ApplicationId
                            "AD_UNIT_ID", // AdUnitId
                            true)
                        {
                            IsAutoCollapseEnabled = true
                        };
                        Grid.SetRow(adControl, 1);
                        LayoutRoot.Children.Add(adControl);
                        ToSee.Margin = new Thickness(0, 40, 0, 0);
                        GridToSee.Margin = new Thickness(12, -35, 0, 0);
                    }
                    else
                    {
                        // Create a new ad control, attach it to LayoutRoot, and position it at the bottom.
                        Ads adControl = new Ads();
                        Grid.SetRow(adControl, 1);
                        LayoutRoot.Children.Add(adControl);
                        ToSee.Margin = new Thickness(0, 40, 0, 0);
                        GridToSee.Margin = new Thickness(12, -35, 0, 0);
                    }
                }
			}

        }

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs only when the page is loaded again after the first time, for example after
            // coming back from another page.
            if (!this.firstload)
            {
                if (this.AnimNeeded == NeedAnimation.TVSHOW)
                {
                    // An empty storyboard is begun only so that its Completed event runs the tile
                    // animation later, instead of inside this handler.
                    Storyboard s = new Storyboard();
                    s.Completed += (senderr, er) => ListMyTVShow.GetItemsInView().ToList().AnimateTiles(EnterMode.Turn, YDirection.FORWARD, ZDirection.PULL, TimeSpan.FromMilliseconds(300), null, TimeSpan.FromMilliseconds(400));
                    s.Begin();
                    // Reset here so the turn animation plays once per return from the TV show
                    // page, which ListMyTVShow_Navigation requests by setting TVSHOW.
                    this.AnimNeeded = NeedAnimation.NONE;
                }

                // Unseen data is recomputed on every Loaded after the first one.
                ViewModelLocator.MainStatic.UpdateUnSeen();
            }
            this.firstload = false;
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the AddNewsGrid overlay is open, the back key only closes it. Otherwise the
            // default back navigation runs.
            if (AddNewsGrid.Visibility == System.Windows.Visibility.Visible)
            {
                e.Cancel = true;
                this.AddNewsGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #region Events

        /// <summary>
        /// Opens the overlay; OnBackKeyPress is what closes it.
        /// </summary>
        private void News_Click(object sender, RoutedEventArgs e)
        {
            AddNewsGrid.Visibility = System.Windows.Visibility.Visible;
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/SearchTvShow.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Removes the show bound to the context-menu item that raised the click.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement f = (FrameworkElement)sender;
            TVShow.Models.TVShow obj = (TVShow.Models.TVShow)f.DataContext;
            ViewModelLocator.MainStatic.RemoveTVShow(obj);
        }

        private void MenuItemMove_Click(object sender, RoutedEventArgs e)
        {
            // Set before navigating so that OnNavigatedTo plays StoryboardFromMove on return.
            AnimNeeded = NeedAnimation.FROMMOVE;
            // The show's position in MyTVShows is passed as the pos query value; IndexOf gives -1
            // if the show is not in the list, which yields pos=-1.
            int i = ViewModelLocator.MainStatic.MyTVShows.IndexOf((TVShow.Models.TVShow)((FrameworkElement)sender).DataContext);
            this.StoryboardToMove.Begin();
            this.NavigationService.Navigate(new Uri("/MoveTVShow.xaml?pos=" + i, UriKind.Relative));
        }

        private void MenuItemMoveAll_Click(object sender, RoutedEventArgs e)
        {
            // Same return animation as MenuItemMove_Click, but no pos value is passed.
            AnimNeeded = NeedAnimation.FROMMOVE;
            this.StoryboardToMove.Begin();
            this.NavigationService.Navigate(new Uri("/MoveTVShow.xaml", UriKind.Relative));
        }

        private void Panorama_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The merged news feed is loaded lazily, only when the news panorama item is selected
            // and the merged list is still empty.
            if (e.AddedItems.Count > 0 && e.AddedItems[0] == PanoNews)
            {
                var merge = ViewModelLocator.MainStatic.MergedRSS;
                if (merge.MergedRSSItem.Count == 0)
                    merge.Update();
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // On check, the feed id is added only if it is not already registered, so ids are
            // never duplicated. A feed with no items is fetched through MergedRSS.Update(r); a
            // feed that already has items triggers a "RegisterRSS" notification through the MVVM
            // Light Messenger.
            if (((CheckBox)sender).IsChecked.Value)
            {
                var r = (sender as FrameworkElement).DataContext as RSSManager.RSS;
                var l = ViewModelLocator.MainStatic.RSSRegistered;
                if (!l.Contains(r.Id))
                {
                    l.Add(r.Id);
                    if (r.Items.Count == 0)
                    {
                        ViewModelLocator.MainStatic.MergedRSS.Update(r);
                    }
                    else
                    {
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage("RegisterRSS"));
                    }
                }
            }
            else
            {
                // On uncheck, the id is removed and "RegisterRSS" is broadcast; any exception in
                // this branch is caught and ignored.
                try
                {
                    var r = (sender as FrameworkElement).DataContext as RSSManager.RSS;
                    ViewModelLocator.MainStatic.RSSRegistered.Remove(r.Id);
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage("RegisterRSS"));
                } catch { }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/SettingPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Opens the Marketplace details page for the application.
        /// </summary>
        private void Buy_Click(object sender, RoutedEventArgs e)
        {
            // Show the details for a specific app.
            var marketplaceDetailTask = new Microsoft.Phone.Tasks.MarketplaceDetailTask
            {
                ContentType = Microsoft.Phone.Tasks.MarketplaceContentType.Applications,
                ContentIdentifier = "00000000-0000-0000-0000-000000000000"
            };

            marketplaceDetailTask.Show();
        }

        private void MenuItemAllSeen_Click(object sender, RoutedEventArgs e)
        {
            TVShow.Models.TVShow t = (TVShow.Models.TVShow)((FrameworkElement)sender).DataContext;
            // Shows that are still being created ignore this command.
            if (t.IsCreatingObject)
                return;
            t.MarkAllSeen();
            // After every episode is marked seen, the previous and unseen lists are recomputed.
            ViewModelLocator.MainStatic.UpdatePrevious();
            ViewModelLocator.MainStatic.UpdateUnSeen();
        }

        private void MenuItemUpdate_Click(object sender, RoutedEventArgs e)
        {
            var tvshow = (sender as FrameworkElement).DataContext as TVShow.Models.TVShow;
            if (tvshow.IsCreatingObject)
                return;
            // The callback passed to Update recomputes air dates for this one show only.
            tvshow.Update(() => ViewModelLocator.MainStatic.GetDiffusionsDate(new TVShow.Models.TVShow[] { tvshow }));
        }

        private void MenuItemMarkAsSeen_Click(object sender, RoutedEventArgs e)
        {
            var ep = (sender as FrameworkElement).DataContext as TVShow.Models.Episode;
            // Does nothing when the data context is not an Episode.
            if (ep != null)
            {
                ep.Seen = true;
                ViewModelLocator.MainStatic.UpdatePrevious();
                ViewModelLocator.MainStatic.UpdateUnSeen();
            }
        }
        #endregion

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Only FROMMOVE is handled here, with a 500 ms delay before StoryboardFromMove starts.
            // The TVSHOW case is handled in MainPage_Loaded instead.
            switch (this.AnimNeeded)
            {
                case NeedAnimation.FROMMOVE:
                    this.StoryboardFromMove.BeginTime = TimeSpan.FromMilliseconds(500);
                    this.StoryboardFromMove.Begin();
                    this.AnimNeeded = NeedAnimation.NONE;
                    break;
                default:
                    break;
            }

        }


        /// <summary>
        /// The return animation still pending. The values used in this page are NONE, TVSHOW and
        /// FROMMOVE.
        /// </summary>
        protected NeedAnimation AnimNeeded { get; set; }

        private void Following_Click(object sender, RoutedEventArgs e)
        {
            this.StoryboardShowFollowing.Begin();
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            this.StoryboardShowPrevious.Begin();
        }

        private void TodayButton_Click(object sender, RoutedEventArgs e)
        {
            // Stores the episode for EpisodePage and starts its data download. It then animates
            // the visible tiles with the tapped container as the selected one, for 320 ms plus one
            // millisecond per item; with 5 items that is 325 ms.
            FrameworkElement f = (FrameworkElement)sender;
            var ep = f.DataContext as TVShow.Models.Episode;
            ViewModelLocator.EpisodeStatic.Episode = ep;
            ep.DownloadData();
            var sel = this.ToSee.ItemContainerGenerator.ContainerFromItem(ep) as FrameworkElement;
            this.ToSee.GetItemsInView().ToList().AnimateTiles(EnterMode.Show, YDirection.FORWARD, ZDirection.PULL, TimeSpan.FromMilliseconds(320 + this.ToSee.Items.Count), sel, null, false);
            this.NavigationService.Navigate(new Uri("/EpisodePage.xaml", UriKind.Relative));
        }

        private void Calendar_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/CalendarPage.xaml", UriKind.Relative));
        }

        private void Info_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/InfoPage.xaml", UriKind.Relative));
        }

        private void ListMyTVShow_Navigation(object sender, NavigationListEventArgs e)
        {
            TVShow.Models.TVShow t = (TVShow.Models.TVShow)e.Item;
            // Shows that are still being created cannot be opened.
            if (t.IsCreatingObject)
                return;
            var container = ((Dalvatia.NavigationList)sender).ItemContainerGenerator.ContainerFromItem(e.Item) as FrameworkElement;
            ViewModelLocator.TVShowStatic.TVShow = t;
            // Tells TvShowPage to play its from-main animation. AnimNeeded = TVSHOW makes the next
            // Loaded here play the turn animation.
            TvShowPage.Anim = TvShowPage.NeedAnimation.FROMMAIN;
            ListMyTVShow.GetItemsInView().ToList().AnimateTiles(EnterMode.Show, YDirection.FORWARD, ZDirection.PULL, TimeSpan.FromMilliseconds(300), container);
            this.AnimNeeded = NeedAnimation.TVSHOW;
            this.NavigationService.Navigate(new Uri("/TvShowPage.xaml", UriKind.Relative));
        }

        private void ListRSS_Navigation(object sender, NavigationListEventArgs e)
        {
            // NewsPage reads the tapped item from this static field.
            NewsPage.RSSItem = (RSSManager.RSSItem)e.Item;
            DependencyObject d = ListRSS.ItemContainerGenerator.ContainerFromItem(e.Item);
            ((FrameworkElement)d).RenderTransform = new TranslateTransform();
            FrameworkElement f = (FrameworkElement)d;
            Canvas.SetZIndex(f, this.lastZindex++);
            Storyboard b = new Storyboard();
            // With FillBehavior.Stop, opacity and Y go back to their base values when the
            // storyboard ends, so the item is visible again on return.
            b.FillBehavior = FillBehavior.Stop;
            // Fades the item to 0 and slides it 200 down over 500 ms with a circular ease, running
            // while navigation to NewsPage starts.
            DoubleAnimation d1 = new DoubleAnimation()
            {
                To = 0d,
                Duration = TimeSpan.FromMilliseconds(500),
            };
            Storyboard.SetTargetProperty(d1, new PropertyPath(UIElement.OpacityProperty));
            b.Children.Add(d1);
            DoubleAnimation d2 = new DoubleAnimation()
            {
                To = 200,
                Duration = TimeSpan.FromMilliseconds(500),
                EasingFunction = new CircleEase()
            };
            Storyboard.SetTargetProperty(d2, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.Y)"));
            b.Children.Add(d2);
            Storyboard.SetTarget(b, d);
            b.Begin();
            this.NavigationService.Navigate(new Uri("/NewsPage.xaml", UriKind.Relative));
        }

        private void Previous_Navigation(object sender, NavigationListEventArgs e)
        {
            // Same flow as TodayButton_Click, with a fixed 300 ms animation on the sending list
            // and no IsCreatingObject check.
            var ep = e.Item as TVShow.Models.Episode;
            ViewModelLocator.EpisodeStatic.Episode = ep;
            ep.DownloadData();
            var container = ((NavigationList)sender).ItemContainerGenerator.ContainerFromItem(e.Item) as FrameworkElement;
            (sender as NavigationList).GetItemsInView().ToList().AnimateTiles(EnterMode.Show, YDirection.FORWARD, ZDirection.PULL, TimeSpan.FromMilliseconds(300), container, null, false);
            this.NavigationService.Navigate(new Uri("/EpisodePage.xaml", UriKind.Relative));
        }

        private void Today_Navigation(object sender, NavigationListEventArgs e)
        {
            // Opens the episode without any tile animation.
            var ep = e.Item as TVShow.Models.Episode;
            ViewModelLocator.EpisodeStatic.Episode = ep;
            ep.DownloadData();
            this.NavigationService.Navigate(new Uri("/EpisodePage.xaml", UriKind.Relative));
        }

        private void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs only on the panel's first sizing (previous height 0) while the first panorama
            // item is selected, or none is.
            if ((this.Pano.SelectedIndex == 0 || this.Pano.SelectedIndex == -1) && e.PreviousSize.Height == 0)
            {
                StackPanel s = sender as StackPanel;
                // Hides the panel, moves children 0 and 2 100 right and child 1 100 left;
                // StoryboardTodayAppear then brings them in. This expects at least three children
                // whose RenderTransform is a TranslateTransform.
                s.Opacity = 0;
                ((TranslateTransform)(s.Children[0]).RenderTransform).X = ((TranslateTransform)(s.Children[2]).RenderTransform).X = 100;
                ((TranslateTransform)(s.Children[1]).RenderTransform).X = -100;

                // An empty storyboard defers the start of the appear storyboard to its Completed
                // event.
                Storyboard storyboardx = new Storyboard();
                storyboardx.Completed += (senderr, er) =>
                {
                    // The appear storyboard comes from the sending panel's own resources, not the
                    // page's.
                    Storyboard s2 = ((FrameworkElement)sender).Resources["StoryboardTodayAppear"] as Storyboard;
                    s2.Begin();
                };
                storyboardx.Begin();
            }
        }

        private void NoEpisodeToday_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Unlike StackPanel_SizeChanged there is no first-size check, so this setup repeats on
            // every size change while the first panorama item is selected.
            if (this.Pano.SelectedIndex == 0 || this.Pano.SelectedIndex == -1)
            {
                FrameworkElement f = sender as FrameworkElement;
                f.Opacity = 0;
                ((TranslateTransform)NoEpisodeToday1.RenderTransform).X = ((TranslateTransform)NoEpisodeToday3.RenderTransform).X = 100;
                ((TranslateTransform)NoEpisodeToday2.RenderTransform).X = -100;

                Storyboard storyboardx = new Storyboard();
                storyboardx.Completed += (senderr, er) =>
                {
                    this.StoryboardNoEpisodeToday.Begin();
                };
                storyboardx.Begin();
            }
        }

        private void NoTVShow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.Pano.SelectedIndex == 0 || this.Pano.SelectedIndex == -1)
            {
                ((TranslateTransform)Notvshow1.RenderTransform).X = ((TranslateTransform)Notvshow3.RenderTransform).X = 100;
                ((TranslateTransform)Notvshow2.RenderTransform).X = ((TranslateTransform)Notvshow4.RenderTransform).X = -100;
                ((TranslateTransform)NoTVShowButton.RenderTransform).X = -480;
                // Before StoryboardNoTVShow runs, the text blocks are offset 100 to either side
                // and the button starts 480 to the left and invisible.
                NoTVShowButton.Opacity = 0;

                Storyboard storyboardx = new Storyboard();
                storyboardx.Completed += (senderr, er) =>
                {
                    this.StoryboardNoTVShow.Begin();
                };
                storyboardx.Begin();
            }
        }

        private void LongList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores events with no added item, including the one raised when SelectedItem is set
            // to null at the end of this handler.
            if (e.AddedItems.Count == 0)
                return;
            // The selected episode is stored for EpisodePage and its data download started before
            // navigating.
            var ep = e.AddedItems[0] as TVShow.Models.Episode;
            ViewModelLocator.EpisodeStatic.Episode = ep;
            ep.DownloadData();
            this.NavigationService.Navigate(new Uri("/EpisodePage.xaml", UriKind.Relative));
            ((LongListSelector)sender).SelectedItem = null;
        }

        private void ChangeThumbMenuItem_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
