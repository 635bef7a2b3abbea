/*
 * Shows the item that the opening page stored in the static RSSItem. The title appears at once,
 * and an indeterminate progress bar runs until the feed's LoadItem hands back HTML.
 */
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using RSSManager;

namespace TVShow
{
    public partial class NewsPage : PhoneApplicationPage
    {
        /// <summary>The item to show, set by the page that opens this one.</summary>
        public static RSSItem RSSItem { get; set; }

        public NewsPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            var item = RSSItem;
            TitleText.Text = item.Title;
            Progress.IsIndeterminate = true;
            // The callback is sent through the page's dispatcher before it touches any control. A
            // null html stops the progress bar and leaves the browser empty.
            item.Parent.LoadItem(item, html => Dispatcher.BeginInvoke(() =>
            {
                Progress.IsIndeterminate = false;
                if (html != null)
                    Browser.NavigateToString(Utils.WrapHtml(html, "body{font-size:18px}", Browser.ActualWidth));
            }));
        }
    }
}
