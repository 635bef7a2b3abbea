/*
 * Tweet holds one search result. TwitterList fetches pages of the search for Search and appends
 * the parsed results to Tweets. LoadTweet(false), or Reload, clears the list and asks for page 1.
 * LoadTweet(true), or LoadExtraTweet, asks for the page after the last one that loaded. Loading is
 * true while a request runs, blocks overlapping calls, and is reset on the dispatcher when the
 * download completes.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using System.Text.Json;
using System.Windows;
using GalaSoft.MvvmLight;

namespace TVShow.Models
{
    public class Tweet
    {
        public string Id { get; set; }
        public string Author { get; set; }
        public string Text { get; set; }
        public string ImageUri { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>The tweets that answer Search, newest first, loaded a page at a time.</summary>
    public class TwitterList : ViewModelBase
    {
        private int page;
        private bool loading;

        public TwitterList()
        {
            Tweets = new ObservableCollection<Tweet>();
        }

        public string Search { get; set; }
        public ObservableCollection<Tweet> Tweets { get; private set; }

        public bool Loading
        {
            get { return loading; }
            private set
            {
                loading = value;
                RaisePropertyChanged("Loading");
            }
        }

        /// <summary>Loads the first page; with extra, the page after the last one loaded.</summary>
        public void LoadTweet(bool extra)
        {
            // A call made while a request is running is dropped, even a reload.
            if (Loading)
                return;
            if (!extra)
            {
                Tweets.Clear();
                page = 0;
            }
            Loading = true;
            // The page number is fixed before the request, but page advances only on success.
            // Example: with page 2 loaded, an extra load asks for 3; if it fails, page stays 2 and
            // the next extra load asks for 3 again.
            int wanted = page + 1;
            var client = new WebClient();
            client.DownloadStringCompleted += (sender, e) => Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Loading is cleared before the error check, so a failed download does not block
                // later loads.
                Loading = false;
                if (e.Error != null)
                    return;
                page = wanted;
                // If a result lacks any of these properties, GetProperty throws, and the tweets
                // already added from this page stay in the list.
                foreach (var result in JsonDocument.Parse(e.Result).RootElement.GetProperty("results").EnumerateArray())
                {
                    Tweets.Add(new Tweet
                    {
                        Id = result.GetProperty("id_str").GetString(),
                        Author = result.GetProperty("from_user").GetString(),
                        Text = WebUtility.HtmlDecode(result.GetProperty("text").GetString()),
                        ImageUri = result.GetProperty("profile_image_url").GetString(),
                        Date = DateTime.ParseExact(result.GetProperty("created_at").GetString(), "ddd, dd MMM yyyy HH:mm:ss zzzz", CultureInfo.InvariantCulture)
                    });
                }
            });
            // Search is URL-encoded into the query, and the page number counts from 1.
            client.DownloadStringAsync(new Uri(string.Format("http://search.twitter.com/search.json?q={0}&page={1}", HttpUtility.UrlEncode(Search), wanted)));
        }

        public void LoadExtraTweet()
        {
            LoadTweet(true);
        }

        public void Reload()
        {
            LoadTweet(false);
        }
    }
}
