using TVShow.Resources;
using System.Collections.Generic;
using System;
using System.Linq;
using Microsoft.Phone.Shell;
using System.Windows.Media;
using System.Xml.Linq;
using TVShow.Models;
using GalaSoft.MvvmLight;
using System.Windows;
using System.Net;
using System.Collections.ObjectModel;


namespace TVShow.ViewModels
{
    public class EpisodeViewModel : ViewModelBase
    {
        private Episode episode;
        public EpisodeViewModel()
        {
            // Restores the episode from keys the Episode setter stored. If the show or episode is
            // no longer found, Episode stays null.
            if (PhoneApplicationService.Current.State.ContainsKey("episode"))
            {
                var id = PhoneApplicationService.Current.State["episode"] as int?;
                var tvshowid = PhoneApplicationService.Current.State["tvshow"] as string;

                var tvshow = ViewModelLocator.MainStatic.MyTVShows.FirstOrDefault(m => m.Id == tvshowid);


                if (tvshow != null && tvshow.Episodes.Any(m => m.EpisodeNbr == id.Value))
                {
                    Episode = tvshow.Episodes.FirstOrDefault(m => m.EpisodeNbr == id.Value);
                }
            }
        }

        public Episode Episode
        {
            get { return episode; }
            // value must not be null. Setting it starts both comment downloads and records the
            // state keys.
            set {
                episode = value;
                LoadComments();
                PhoneApplicationService.Current.State["episode"] = value.EpisodeNbr;
                PhoneApplicationService.Current.State["tvshow"] = value.TvShow.Id;
                
            }
        }


        void LoadComments()
        {
            List<Comment> comments = new List<Comment>();
            // Captured so replies that arrive after another episode is set are dropped in
            // ShowComments.
            Episode loaded = episode;
            // ep is season and number, e.g. season 2 episode 5 gives "2x5". filtertrakt is "1"
            // only when a TvDbId exists.
            string commentsUri = string.Format("http://www.showhub.example/tvshow/messages.php?tv={0}&ep={1}&dev={2}&filtertrakt={3}",
                episode.TvShow.Id, episode.Season + "x" + episode.SeasonNum, Utils.GetDeviceUniqueID(),
                string.IsNullOrEmpty(episode.TvShow.TvDbId) ? "0" : "1");

            var wc = WebRequest.Create(commentsUri) as System.Net.HttpWebRequest;
            wc.BeginGetResponse((iar) =>
            {
                try
                {
                    var received = new List<Comment>();
                    using (WebResponse res = wc.EndGetResponse(iar))
                    {
                        var root = XElement.Load(res.GetResponseStream());
                        foreach (var x in root.Elements("c"))
                        {
                            // A missing attribute or bad date throws, and the catch drops this
                            // whole reply.
                            Comment c = new Comment() { Pseudo = x.Attribute("pseudo").Value, Text = x.Value, Date = DateTime.Parse(x.Attribute("date").Value)};
                            received.Add(c);
                        }
                    }

                    ShowComments(loaded, comments, received);
                }
                catch (Exception)
                {
                }

            }, null);

            // on charge les messages de trakt.tv
            // pour détecter si on a un nom de série officiel, on check du trakt id
            // s'il n'y en a pas, le titre sera en arabica style
            string traktShow;
            if (!string.IsNullOrEmpty(episode.TvShow.TvDbId))
                traktShow = episode.TvShow.TvDbId;
            else
                traktShow = episode.TvShow.Title.ToLower().Replace(' ', '-');

            string traktUri = string.Format("http://api.trakt.tv/show/episode/shouts.json/YOUR_TRAKT_API_KEY/{0}/{1}/{2}",
                traktShow, episode.Season, episode.SeasonNum);

            var wcTrakt = WebRequest.Create(traktUri) as System.Net.HttpWebRequest;
            wcTrakt.BeginGetResponse((iar) =>
            {
                try
                {
                    var received = new List<Comment>();
                    List<object> result;
                    using (WebResponse res = wcTrakt.EndGetResponse(iar))
                    using (System.IO.TextReader sr = new System.IO.StreamReader(res.GetResponseStream()))
                        result = Facebook.JsonSerializer.Current.DeserializeObject(sr.ReadToEnd()) as System.Collections.Generic.List<object>;
                    // If the reply is not a JSON array, result is null. The loop then throws and
                    // the trakt comments are skipped.
                    foreach (var o in result)
                    {
                        var jo = o as Facebook.JsonObject;
                        string comm = jo["shout"] as string;
                        // The suffix is 8 chars, including the leading space.
                        if (comm.EndsWith(" #TVShow"))
                            comm = comm.Substring(0, comm.Length - 8);

                        received.Add(new Comment()
                        {
                            Text = comm,
                            Date = (new DateTime(1970, 1, 1)).AddSeconds((long)jo["inserted"]),
                            Pseudo = (jo["user"] as Facebook.JsonObject)["username"] as string
                        });

                    }
                    ShowComments(loaded, comments, received);
                }
                catch
                {

                }
            }, null);
        }

        /// <summary>Adds a reply's comments to those of the episode, on the UI thread, unless another episode is shown by then.</summary>
        private void ShowComments(Episode loaded, List<Comment> comments, List<Comment> received)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (episode != loaded)
                    return;
                // Both replies append to the same list. It is only touched on the UI thread, so no
                // locking is needed, and the second reply merges with the first.
                comments.AddRange(received);
                // A new sorted collection (newest first) is built each time. Comments is an
                // auto-property, so the change is raised by hand.
                Comments = new ObservableCollection<Comment>(comments.OrderByDescending(c => c.Date));
                RaisePropertyChanged("Comments");
                RaisePropertyChanged("HasNoComment");
            });
        }

        internal void UpdateHasNoComment()
        {
            RaisePropertyChanged("HasNoComment");
        }

        public Visibility HasNoComment
        {
            get
            {
                {
                    // Visible when no comments are loaded yet or none exist.
                    if (Comments == null)
                        return Visibility.Visible;
                    if (!Comments.Any())
                        return Visibility.Visible;
                    return Visibility.Collapsed;
                }
            }
        }

        public ObservableCollection<Comment> Comments
        {
            get;
            set;
        }

        public ImageBrush BackgroundBrush
        {
            get
            {
                // Throws if Episode was never set.
                return Episode.TvShow.BackgroundBrush;
            }
        }
    }
}
