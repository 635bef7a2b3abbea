using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Media.Animation;
using System.Windows.Media;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using TVShow.Models;
using TVShow.ViewModels;
using TVShow.Resources;

using SOMAWP7;

namespace TVShow
{
    public partial class SearchTvShow : PhoneApplicationPage
    {
        /// <summary>
        /// Z-index for the next animated row; it is incremented after each use so the newest
        /// sliding row draws above earlier ones.
        /// </summary>
        int lastZindex = 25;

        public SearchTvShow()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The flag is written only in OnNavigatedFrom, so a page that has never saved state
            // skips the restore.
            if (State.ContainsKey("PreservingPageState"))
            {
                StateUtils.RestoreState(State, SearchTextBox, "");
                StateUtils.RestoreFocusState(State, this);
            }
            StoryboardTo.Begin();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            if (e.Uri.OriginalString.StartsWith("app://"))
            {
                StateUtils.PreserveState(State, SearchTextBox);
                StateUtils.PreserveFocusState(State, this);
                State["PreservingPageState"] = true;
            }
            ((SearchViewModel)DataContext).ReInit();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Moving focus from the TextBox to the page closes the on-screen keyboard before
                // the search runs.
                Focus();
                SearchViewModel sVM = (SearchViewModel)DataContext;
                sVM.Search(SearchTextBox.Text);
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            // With nothing selected the button does nothing.
            if (SearchList.SelectedItem == null) return;
            Models.Search search = (Models.Search)SearchList.SelectedItem;
            // The callback gets the created show and calls its Update; Update's callback wraps
            // that one show in a new list and passes it to GetDiffusionsDate to fetch air dates.
            Models.TVShow show = Models.TVShow.FromId(search.Id, search.Title, r =>
            {
                r.Update(() =>
                {
                    List<Models.TVShow> listTvShow = new List<Models.TVShow>();
                    listTvShow.Add(r);
                    ViewModelLocator.MainStatic.GetDiffusionsDate(listTvShow);
                });
            });
            // The show is added right away, without waiting for either callback.
            ViewModelLocator.MainStatic.AddTVShow(show);

            // The selected row's container gets a fresh TranslateTransform, so the X and Y
            // property paths below have a transform to animate.
            DependencyObject container = SearchList.ItemContainerGenerator.ContainerFromItem(SearchList.SelectedItem);
            ((FrameworkElement)container).RenderTransform = new TranslateTransform();
            // FillBehavior.Stop returns the animated values to their base values when the
            // storyboard ends.
            Storyboard storyBoard = new Storyboard { FillBehavior = System.Windows.Media.Animation.FillBehavior.Stop };

            Canvas.SetZIndex((FrameworkElement)container, lastZindex++);
            // Over 400 ms the row moves 480 units right, with a slight BackEase pull-back at the
            // start (Amplitude 0.2), while moving 100 units down.
            var slideX = new DoubleAnimation
            {
                To = 480,
                Duration = TimeSpan.FromMilliseconds(400),
                EasingFunction = new BackEase { EasingMode = EasingMode.EaseIn, Amplitude=0.2 }
            };
            Storyboard.SetTargetProperty(slideX, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            storyBoard.Children.Add(slideX);
            DoubleAnimation slideY = new DoubleAnimation
            {
                To = 100,
                Duration = TimeSpan.FromMilliseconds(400)
            };
            Storyboard.SetTargetProperty(slideY, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.Y)"));
            storyBoard.Children.Add(slideY);

            // The target is set on the storyboard, so both child animations act on the same
            // container.
            Storyboard.SetTarget(storyBoard, container);

            storyBoard.Begin();

            // The message puts search.Title into the TVShowAdded resource format string.
            Dalvatia.ToastPrompt toast = new Dalvatia.ToastPrompt
            {
                Title = "TVShow",
                Message = string.Format(AppResources.TVShowAdded, search.Title),
                TextOrientation = System.Windows.Controls.Orientation.Vertical,
                ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("ApplicationIcon.png", UriKind.Relative))
            };
            toast.Show(true);

            NavigationService.GoBack();
        }

        /// <summary>
        /// Enabled only while at least one result is selected, matching the null check in
        /// SearchButton_Click.
        /// </summary>
        private void SearchList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = SearchList.SelectedItems.Count != 0;
        }
    }
}
