/*
 * Lets the user choose an integer rating for an episode and then sends it, depending on which
 * check boxes are ticked, as a tweet, a Trakt rating and a Facebook post before leaving the page.
 * The constructor gives the looping selector its data source and finds the "Closed" storyboard in
 * the page's visual states. Every exit path (Done, Cancel, Back) goes through ClosePickerPage,
 * which plays that storyboard and navigates back when it completes. The chosen value is kept in
 * page state while the app is deactivated and restored when it returns.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Navigation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls.Primitives;
using Microsoft.Phone.Shell;

using TVShow.Resources;
using TVShow.ViewModels;
using TVShow.Models;

namespace TVShow
{
    public partial class NotePickerPage
    {
        #region Constants

        private const string VisibilityGroupName = "VisibilityStates";

        private const string OpenVisibilityStateName = "Open";

        private const string ClosedVisibilityStateName = "Closed";

        #endregion

        #region Fields

        private Storyboard _closedStoryboard;

        #endregion

        #region Properties

        /// <summary>
        /// Setting this also moves the selector's current item, so PrimarySelector.DataSource must
        /// already be assigned, as the constructor does before any navigation.
        /// </summary>
        public int? Value
        {
            get { return _value; }
            set
            {
                this._value = value;
                PrimarySelector.DataSource.SelectedItem = _value;
            }
        }
        #endregion

        #region Constructor

        public NotePickerPage()
        {
            InitializeComponent();
            // The data source has to exist before InitializeDateTimePickerPage, which subscribes
            // to its SelectionChanged event.
            PrimarySelector.DataSource = new NoteDataSource();
            this.InitializeDateTimePickerPage(PrimarySelector);
            Loaded += new RoutedEventHandler(NotePickerPage_Loaded);
        }

        /// <summary>
        /// Runs on every Loaded, including the return from an auth page, so a box ticked without
        /// finishing authorization is cleared again.
        /// </summary>
        void NotePickerPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModelLocator.MainStatic.TwitterAccess == null) TwitterCheck.IsChecked = false;
            if (ViewModelLocator.MainStatic.TraktAccess == null) TraktCheck.IsChecked = false;
        }

        protected void InitializeDateTimePickerPage(LoopingSelector primarySelector)
        {
            if (null == primarySelector)
            {
                throw new ArgumentNullException("primarySelector");
            }

            PrimarySelector.DataSource.SelectionChanged += this.HandleDataSourceSelectionChanged;
            PrimarySelector.IsExpandedChanged += this.HandleSelectorIsExpandedChanged;
            // Visual state groups are defined on the page's first visual child, not on the page
            // itself, so they are looked up there.
            var rootElement = VisualTreeHelper.GetChild(this, 0) as FrameworkElement;
            if (null != rootElement)
            {
                foreach (VisualStateGroup group in VisualStateManager.GetVisualStateGroups(rootElement))
                {
                    if (VisibilityGroupName == group.Name)
                    {
                        foreach (VisualState state in group.States)
                        {
                            // Only the Closed state's storyboard is hooked; if none is found,
                            // ClosePickerPage navigates back at once.
                            if (ClosedVisibilityStateName == state.Name && null != state.Storyboard)
                            {
                                this._closedStoryboard = state.Storyboard;
                                _closedStoryboard.Completed += this.HandleClosedStoryboardCompleted;
                            }
                        }
                    }
                }
            }
            // Ensure the open state has been entered
            VisualStateManager.GoToState(this, OpenVisibilityStateName, true);
        }

        #endregion

        private int? _value;

        #region Event handlers

        #region Selector event handlers

        private void HandleDataSourceSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectionDataSource = (ILoopingSelectorDataSource)sender;
            PrimarySelector.DataSource.SelectedItem = selectionDataSource.SelectedItem;
        }

        private void HandleSelectorIsExpandedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only reacts when a selector opens; PrimarySelector stays expanded when it is the
            // sender and collapses for any other sender.
            if ((bool)e.NewValue)
            {
                PrimarySelector.IsExpanded = sender == PrimarySelector;
            }
        }

        #endregion

        #region Button event handlers

        private void HandleDoneButtonClick(object sender, EventArgs e)
        {
            _value = (int)PrimarySelector.DataSource.SelectedItem;
            // The application bar is hidden while the page closes, which can take a while when the
            // Facebook post must finish first.
            this.ApplicationBar.IsVisible = false;

            Episode episode = ViewModelLocator.EpisodeStatic.Episode;
            if (episode == null)
                ClosePickerPage();
            else
            {
                // Both the box and existing Twitter credentials are required, so a ticked box
                // without access posts nothing.
                if (TwitterCheck.IsChecked.Value && ViewModelLocator.MainStatic.TwitterAccess != null)
                {
                    TwitterHelper th = new TwitterHelper(ViewModelLocator.MainStatic.TwitterAccess);
                    string newTweet = string.Format("#{0} S{1:00}E{2:00} : {3}", episode.TvShow.GetShortName(), episode.Season, episode.SeasonNum, string.Format(AppResources.MyRate, _value));
                    // A tweet is held to 140 characters: longer text is cut to 140, and text of
                    // 132 or fewer gets the 8-character " #TVShow" tag. For example, 130
                    // characters become 138, while 135 are left as they are.
                    if (newTweet.Length > 140) newTweet = newTweet.Substring(0, 140);
                    else if (newTweet.Length <= 132) newTweet += " #TVShow";
                    th.NewTweet(newTweet);
                }

                if (TraktCheck.IsChecked.Value && ViewModelLocator.MainStatic.TraktAccess != null)
                {
                    ViewModelLocator.MainStatic.TraktAccess.RateEpisode(episode, _value.Value);
                }

                // Only the Facebook branch waits: the page closes in the post's callback, whereas
                // the tweet and Trakt calls are started and the page closes without waiting for
                // them.
                if (FBCheck.IsChecked.Value)
                {
                    Dalvatia.FBHelper fb = new Dalvatia.FBHelper();
                    fb.SetBrowser(FacebookLoginBrowser);

                    fb.PostMessage(string.Format(AppResources.FBRateEpisode, episode.TvShow.Title), episode.VisibleThumb,
                        string.Format("épisode : {0} - {1}", episode.EpisodeNumLabel, episode.Title),
                        string.Format("ma note : {0}/10", _value), b => ClosePickerPage());
                }
                else ClosePickerPage();
            }
        }

        private void HandleCancelButtonClick(object sender, EventArgs e)
        {
            // A null value marks the picker as cancelled.
            this._value = null;
            ClosePickerPage();
        }

        #endregion

        #endregion

        #region Base class overrides

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (null == e)
            {
                throw new ArgumentNullException("e");
            }
            // The default back navigation is cancelled so the closing animation can play before
            // GoBack.
            e.Cancel = true;
            ClosePickerPage();
        }

        private void ClosePickerPage()
        {
            if (null != _closedStoryboard)
            {
                // Navigation happens later, in the storyboard's Completed handler.
                VisualStateManager.GoToState(this, ClosedVisibilityStateName, true);
            }
            else
            {
                HandleClosedStoryboardCompleted(null, null);
            }
        }

        private void HandleClosedStoryboardCompleted(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void TwitterCheck_Click(object sender, RoutedEventArgs e)
        {
            // Ticking a box with no stored credentials opens the matching authorization page.
            if (TwitterCheck.IsChecked.Value && ViewModelLocator.MainStatic.TwitterAccess == null)
                NavigationService.Navigate(new Uri("/Twitter/TwitterAuthPage.xaml", UriKind.Relative));
        }

        private void TraktCheck_Click(object sender, RoutedEventArgs e)
        {
            if (TraktCheck.IsChecked.Value && ViewModelLocator.MainStatic.TraktAccess == null)
                NavigationService.Navigate(new Uri("/Trakt/TraktAuthPage.xaml", UriKind.Relative));
        }

        #endregion

        #region State management

        /// <summary>
        /// Key under which the selected value survives deactivation in the page's State dictionary.
        /// </summary>
        private const string StateKey_Value = "DateTimePickerPageBase_State_Value";

        #region NavigationEvents

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (null == e)
            {
                throw new ArgumentNullException("e");
            }
            base.OnNavigatedFrom(e);
            // The value is saved only when the app leaves for an external destination, not on
            // ordinary in-app navigation.
            if ("app://external/" == e.Uri.ToString())
            {
                State[StateKey_Value] = this.Value;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (null == e)
            {
                throw new ArgumentNullException("e");
            }
            base.OnNavigatedTo(e);
            // A stored value means the page is being restored after deactivation, so the value is
            // put back and the page leaves at once instead of showing the picker again.
            if (State.ContainsKey(StateKey_Value))
            {
                Value = State[StateKey_Value] as int?;
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
        }

        #endregion

        #endregion
    }
}
