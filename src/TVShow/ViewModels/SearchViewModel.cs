/*
 * Runs one TVRage name search at a time for the view. Search empties Results, starts a WebClient
 * download and keeps that client in searching; the reply is moved onto the UI thread and fills
 * Results and Status only while its client is still the one in searching. A blank text and ReInit
 * both clear searching, so any reply still on its way is then dropped. Status and IsSearching
 * raise PropertyChanged so bound controls follow them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml.Linq;
using GalaSoft.MvvmLight;
using TVShow.Models;
using TVShow.Resources;

namespace TVShow.ViewModels
{
    /// <summary>Searches TVRage for the shows whose name holds the typed words.</summary>
    public class SearchViewModel : ViewModelBase
    {
        private string status;
        private bool isSearching;
        private WebClient searching;

        public SearchViewModel()
        {
            Results = new ObservableCollection<Search>();
        }

        public ObservableCollection<Search> Results { get; private set; }

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                RaisePropertyChanged("Status");
            }
        }

        public bool IsSearching
        {
            get { return isSearching; }
            set
            {
                isSearching = value;
                RaisePropertyChanged("IsSearching");
            }
        }

        public void Search(string text)
        {
            Results.Clear();
            // Cleared before the blank check, so even a blank text makes the pending reply of an
            // earlier search be ignored.
            searching = null;
            if (string.IsNullOrWhiteSpace(text))
            {
                Status = null;
                return;
            }

            Status = AppResources.Searching;
            IsSearching = true;
            WebClient client = new WebClient();
            searching = client;
            client.DownloadStringCompleted += (sender, e) =>
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    // the reply of an earlier search is not for the text searched now
                    if (searching != client)
                        return;
                    // Cleared only by the current client's reply; ReInit has already set it false
                    // for a dropped search.
                    IsSearching = false;
                    try
                    {
                        if (e.Error != null)
                            throw e.Error;
                        // Each show element needs showid and name children; a missing one throws
                        // inside the try and ends as SearchFailed. The query is lazy, so shows
                        // added before a failing element stay in Results.
                        var shows = XElement.Parse(e.Result).Elements("show")
                            .Select(s => new Search { Id = s.Element("showid").Value, Title = s.Element("name").Value });
                        foreach (var show in shows)
                            Results.Add(show);
                        // A null status hides the message once at least one show was found.
                        Status = Results.Count == 0 ? AppResources.SearchNoResult : null;
                    }
                    catch
                    {
                        Status = AppResources.SearchFailed;
                    }
                });
            };
            // The text is trimmed, then URL-encoded, so " lost " is sent as show=lost.
            client.DownloadStringAsync(new Uri("http://services.tvrage.com/myfeeds/search.php?key=YOUR_TVRAGE_API_KEY&show=" + HttpUtility.UrlEncode(text.Trim())));
        }

        public void ReInit()
        {
            searching = null;
            Results.Clear();
            Status = null;
            IsSearching = false;
        }
    }
}
