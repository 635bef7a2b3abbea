using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using TVShow.Models;
using TVShow.ViewModels;
using TVShow.Resources;


namespace TVShow
{
    public partial class TwitterPage
    {
        public TwitterPage()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(TwitterPage_Loaded);
        }

        #region NavigationEvent

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            if (e.Uri.OriginalString.StartsWith("app://external/"))
            {
                ViewModelLocator.TVShowStatic.SaveTwitter();
            }
        }

        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            StoryboardFrom.Begin();
        }

        #endregion

        #region ScrollViewer

        /// <summary>
        /// A depth-first search that checks each child before descending into it and returns the
        /// first match of the requested type, or null if there is none.
        /// </summary>
        private ChildItem FindVisualChild<ChildItem>(DependencyObject obj) where ChildItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is ChildItem)
                    return (ChildItem)child;

                var childOfChild = FindVisualChild<ChildItem>(child);
                if (childOfChild != null)
                    return childOfChild;
            }

            return null;
        }

        /// <summary>
        /// Loaded can fire more than once for a page, so this flag keeps the ValueChanged handler
        /// from being attached twice.
        /// </summary>
        bool scrollSetted = false;
        ScrollViewer scrollViewer;
        void TwitterPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!scrollSetted)
            {
                scrollSetted = true;
                scrollViewer = FindVisualChild<ScrollViewer>(Scroll);
                ScrollBar scrollBar = FindVisualChild<ScrollBar>(Scroll);
                scrollBar.ValueChanged += new RoutedPropertyChangedEventHandler<double>(SearchResult_ValueChanged);
            }
            StoryboardTo.Begin();
        }
        /// <summary>
        /// ScrollableHeight at the last load request, so staying at the same bottom does not
        /// request more tweets again.
        /// </summary>
        double lastScrollableHeight = 0;
        void SearchResult_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Example: with ScrollableHeight 1000 and last 0, a value of 996 gives 1001 > 1000, so
            // tweets load and last becomes 1000; nothing more loads until the content grows, say
            // to 1600.
            if (e.NewValue + 5 > scrollViewer.ScrollableHeight && scrollViewer.ScrollableHeight > lastScrollableHeight)
            {
                lastScrollableHeight = scrollViewer.ScrollableHeight;
                ViewModelLocator.TVShowStatic.Twitter.LoadExtraTweet();
            }
        }

        private void TitlePanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Scroll.Items.Count > 0)
            {
                Scroll.ScrollIntoView(Scroll.Items[0]);
            }
        }
        #endregion

        private void Up_Click(object sender, EventArgs e)
        {
            if (Scroll.Items.Count > 0)
            {
                Scroll.ScrollIntoView(Scroll.Items[0]);
            }
        }

        private void Refresh_Click(object sender, EventArgs e)
        {
            // Reset so bottom detection works again after a reload shrinks the list.
            lastScrollableHeight = 0;
            ViewModelLocator.TVShowStatic.Twitter.Reload();
        }
    }
}
