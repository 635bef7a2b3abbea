/*
 * Shows the TV shows held by the shared main view model in a list that can be sorted A–Z,
 * shuffled, or have its selected show removed. A "pos" query value read on navigation becomes the
 * list's selected index once the page has loaded, and storyboards play as the page is entered and
 * left.
 */
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using TVShow.Models;
using System;
using TVShow.ViewModels;
using System.Windows;
using System.Windows.Media.Animation;

namespace TVShow
{
    public partial class MoveTVShow : PhoneApplicationPage
    {
        /// <summary>
        /// Stays -1, which selects nothing, when no "pos" query value arrives.
        /// </summary>
        private int pos = -1;
        // Constructor
        public MoveTVShow()
        {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(MoveTVShow_Loaded);
        }

        void MoveTVShow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Any exception from setting the index is swallowed, so an unusable pos never
                // stops the page from loading.
                List.SelectedIndex = pos;
            } catch
            {

            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (NavigationContext.QueryString.ContainsKey("pos"))
            {
                this.pos = int.Parse(NavigationContext.QueryString["pos"]);
            }

            this.StoryboardFrom.Begin();

        }

        private void RemoveIconButton_Click(object sender, EventArgs e)
        {
            if (this.List.SelectedItem == null)
            {
                return;
            }
            ViewModelLocator.MainStatic.RemoveTVShow((TVShow.Models.TVShow)this.List.SelectedItem);
            
        }

        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            
            this.StoryboardTo.Begin();
        }

        private void sortButton_Click(object sender, EventArgs e)
        {
            TimeSpan span = TimeSpan.FromSeconds(0.6);
            // The view model's sort runs as the callback of AnimateRearrange with a 0.6-second
            // span; shuffle below follows the same pattern.
            List.AnimateRearrange(span, delegate() { ViewModelLocator.MainStatic.SortAZ(); });
        }

        private void shuffleButton_Click(object sender, EventArgs e)
        {
            TimeSpan span = TimeSpan.FromSeconds(0.6);
            List.AnimateRearrange(span, delegate() { ViewModelLocator.MainStatic.Shuffle(); });
        }
    }
}
