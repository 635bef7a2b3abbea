/*
 * Backs the page for one TV show. It keeps the chosen show's Id and a Twitter list in the phone
 * application state so they survive the app being deactivated. The constructor finds the show
 * again by that Id in MyTVShows and takes back any saved Twitter list a single time. The
 * seen-marking methods set episodes through SetSeenWithoutTVUpdate and then recalculate the show's
 * unseen state once.
 */
using TVShow.Resources;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.Shell;
using GalaSoft.MvvmLight;
using TVShow.Models;
using SOMAWP7;

namespace TVShow.ViewModels
{
    public class TvShowViewModel : ViewModelBase
    {
        TVShow.Models.TVShow tvshow;
        public TVShow.Models.TwitterList Twitter { get; set; }

        public TVShow.Models.TVShow TVShow
        {
            get { return tvshow; }
            set {
                tvshow = value;
                // Only the Id is stored, so after reactivation the constructor looks the show
                // object up again.
                PhoneApplicationService.Current.State["tvshow"] = value.Id;
            }
        }

        public TvShowViewModel()
        {
            if (PhoneApplicationService.Current.State.ContainsKey("tvshow"))
            {
                string id = PhoneApplicationService.Current.State["tvshow"] as string;
                // If no show in MyTVShows has the saved Id, tvshow stays null.
                this.tvshow = ViewModelLocator.MainStatic.MyTVShows.FirstOrDefault(m => m.Id == id);
            }
            if (PhoneApplicationService.Current.State.ContainsKey("tvshow_twitter"))
            {
                this.Twitter = PhoneApplicationService.Current.State["tvshow_twitter"] as TVShow.Models.TwitterList;
                // Removing the entry means a later construction restores the list only if
                // SaveTwitter stored it again.
                PhoneApplicationService.Current.State.Remove("tvshow_twitter");
            }
        }

        internal void CheckPreviousEpisodes(Episode episode)
        {
            foreach (var e in TVShow.Episodes)
            {
                // For episode S2E5, all of season 1 and S2E1 to S2E5 are marked, the given episode
                // included.
                if (e.Season < episode.Season)
                    e.SetSeenWithoutTVUpdate(true);
                else if (e.Season == episode.Season && e.SeasonNum <= episode.SeasonNum)
                    e.SetSeenWithoutTVUpdate(true);
            }
            TVShow.UpdateUnSeen();
        }

        internal void SeasonSeen(int season)
        {
            // Only aired, still-unseen episodes of the given season are changed.
            foreach (var e in  TVShow.Episodes.Where(e=>e.Season == season && e.HasBeenDiffused && !e.Seen))
            {
                  e.SetSeenWithoutTVUpdate(true);
            }
            TVShow.UpdateUnSeen();
        }

        public string FacebookDefaultMessage
        {
            get
            {
                return string.Format(AppResources.LikeOneTvShow, tvshow.Title);
            }
        }
        public void SaveTwitter()
        {
            PhoneApplicationService.Current.State["tvshow_twitter"] = Twitter;
        }

        public void LoadTwitter()
        {
            if (TVShow != null)
            {
                // The search is the show's short name as a hashtag.
                Twitter = new TVShow.Models.TwitterList() { Search = "#" + TVShow.GetShortName() };
                Twitter.LoadTweet(false);
            }
        }

    }
}
