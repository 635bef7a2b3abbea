using System;
using System.Net;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace TVShow
{
    /// <summary>YouTube's videos for ?q= (a show's title, or an episode's title and number), in a browser on the mobile search.</summary>
    public partial class YoutubePage : PhoneApplicationPage
    {
        public YoutubePage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            string q;
            if (Browser.Source == null && NavigationContext.QueryString.TryGetValue("q", out q))
            {
                Browser.Navigate(new Uri("http://m.youtube.com/results?search_query=" + HttpUtility.UrlEncode(q), UriKind.Absolute));
            }
        }
    }
}
