/*
 * Holds the user's followed shows and the settings around them, and turns their episode data into
 * the lists the pages bind to: today's episodes, upcoming episodes in groups, earlier unseen
 * episodes and the next one to watch. GetInstance loads the state from an XML file in isolated
 * storage and falls back to a backup copy. It then runs Init, which links episodes to their shows,
 * and UpdateAll, which refreshes stale shows and air dates. Save copies the current file to the
 * backup before SaveData writes the new one. A web service receives tile and toast data and
 * returns corrected air dates, which are applied on a request thread and announced on the UI
 * dispatcher. The constructor also sets up six news feeds with per-site page extractors, and a
 * backup string can be exported and re-imported to rebuild the show list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Schema;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Info;
using Microsoft.Phone.Notification;
using TVShow.Models;
using TVShow.Resources;
using WPImageCaching;
using System.Xml.Serialization;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Globalization;
using RSSManager;
using System.Windows.Media;

namespace TVShow.ViewModels
{
    /// <summary>
    /// Change notifications from ViewModelBase drive the bound views. Several getters below also
    /// raise notifications for other properties as a side effect, so reading one list can refresh
    /// another.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// First episode of today found by the last read of Today. Background uses its show's
        /// brush, and BackgroundChanged compares against its show. It is null when nothing airs
        /// today or Today has not been read yet.
        /// </summary>
        protected TVShow.Models.Episode lastTodayEpi;
        /// <summary>
        /// DATAFILE holds the serialized model. Save copies it byte for byte to BACKUPFILE before
        /// each write, and GetInstance reads the backup only when reading DATAFILE throws.
        /// </summary>
        private const string DATAFILE = "datas1.xml";
        private const string BACKUPFILE = "datas1.bak";
        /// <summary>
        /// Backing value for HomePanelChoice; Today sets it to notvshow, today or noepisode.
        /// </summary>
        private string _HomePanelChoice;
        public const string HomePanelChoicePropertyName = "HomePanelChoice";
        
        /// <summary>
        /// GetInstance and XmlSerializer both create instances through this constructor, so the
        /// feeds and message handlers exist on loaded objects too.
        /// </summary>
        public MainViewModel()
        {
            // Default tile type. XmlSerializer runs the constructor before applying stored
            // attributes, so a saved tt value replaces it.
            TypeTile = 1;
            // mergedRSS must exist before RSSRegistered is assigned below, because that setter
            // passes the list to MergedRSS.
            mergedRSS = new MergedRSS();

            #region RSS
            // Each feed has an Id (GetInstance registers Id 1 or 2 by default) and a LoadItem
            // delegate that gives the callback the article body for one item. That body is the
            // extracted part of the linked page, or the whole page when the pattern does not
            // match, or null when the request or read throws.
            mergedRSS.RSSs.Add(new RSS
            {
                Id = 1,
                Uri = "http://rss.allocine.fr/ac/actualites/series",
                Title = "allociné",
                LoadItem = (item, callback) =>
                {
                    var req = (HttpWebRequest)WebRequest.Create(new Uri(item.Link));
                    // Buffering the whole response lets stream.Length be read below to size the
                    // byte array, which is then filled with a single Read call.
                    req.AllowReadStreamBuffering = true;
                    req.BeginGetResponse(
                        iar =>
                        {
                            try
                            {
                                using (var response = req.EndGetResponse(iar) as HttpWebResponse)
                                {
                                    var stream = response.GetResponseStream();

                                    // This site's pages are decoded as UTF-8; the other feeds that
                                    // fetch pages use ISO-8859-1.
                                    var d = System.Text.Encoding.GetEncoding("UTF-8");
                                    var bytes = new byte[stream.Length];
                                    stream.Read(bytes, 0, (int)stream.Length);
                                    var filter = d.GetString(bytes, 0, bytes.Length);

                                    // Lazily matches from a marker span through the article
                                    // heading up to the credits paragraph, so the first such block
                                    // is taken. Unlike the other feeds, the whole match is
                                    // returned, markup included.
                                    const string pattern1 =
                                        "<span (?:.*?)class=\"xXx\"(?:.*?)/>\\s*<h2 class=\"title bloc_spip_texte\">(?:.|\\n)*?<p class=\"crediter\".*?>";

                                    Regex rgx1 = new Regex(pattern1, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
                                    var article = rgx1.Match(filter);
                            
                                    callback.Invoke(article.Success ? article.Value : filter);
                                }
                            }
                            catch
                            {
                                // Any failure, from the network, a response that is not HTTP or
                                // decoding, reports null, so callers must treat null as a failed
                                // load.
                                callback.Invoke(null);
                            }
                        },
                        null);
                }
            });

            mergedRSS.RSSs.Add(new RSS
            {
                Id = 2,
                Uri = "http://www.tv.com/news/news.xml?tag=container;news_rss",
                Title = "tv.com",
                LoadItem = (item, callback) =>
                {
                    var req = (HttpWebRequest)WebRequest.Create(new Uri(item.Link));
                    req.AllowReadStreamBuffering = true;
                    req.BeginGetResponse(
                        iar =>
                        {
                            try
                            {
                                using (var response = req.EndGetResponse(iar) as HttpWebResponse)
                                {
                                    var stream = response.GetResponseStream();

                                    var d = System.Text.Encoding.GetEncoding("iso-8859-1");
                                    var bytes = new byte[stream.Length];
                                    stream.Read(bytes, 0, (int)stream.Length);
                                    var filter = d.GetString(bytes, 0, bytes.Length);

                                    // Takes everything from the content div up to the first footer
                                    // or social-share div. Only the named group is passed on,
                                    // without the closing div.
                                    const string pattern1 =
                                        "(?<article><div class=\"content\">(.|\\n)*?)<div class=\"(?:(?:footer)|(?:social_share))\"";

                                    Regex rgx1 = new Regex(pattern1, RegexOptions.Compiled | RegexOptions.CultureInvariant);
                                    var article = rgx1.Match(filter);

                                    if (article.Success)
                                    {
                                        callback.Invoke(
                                            article.Groups["article"].Value);
                                    }
                                    else
                                    {
                                        callback.Invoke(
                                            filter);
                                    }
                                }
                            }
                            catch
                            {
                                callback.Invoke(null);
                            }
                        },
                        null);
                }
            });

            mergedRSS.RSSs.Add(new RSS
            {
                Id = 3,
                Uri = "http://rss.tvguide.com/breakingnews",
                Title = "tvguide",
                LoadItem = (item, callback) =>
                {
                    var req = (HttpWebRequest)WebRequest.Create(new Uri(item.Link));
                    req.AllowReadStreamBuffering = true;
                    req.BeginGetResponse(
                        iar =>
                        {
                            try
                            {
                                using (var response = req.EndGetResponse(iar) as HttpWebResponse)
                                {
                                    var stream = response.GetResponseStream();

                                    var d = System.Text.Encoding.GetEncoding("iso-8859-1");
                                    var bytes = new byte[stream.Length];
                                    stream.Read(bytes, 0, (int)stream.Length);
                                    var filter = d.GetString(bytes, 0, bytes.Length);

                                    // Skips the share-top block, then captures the text up to the
                                    // share-bottom div.
                                    const string pattern1 =
                                        "<div class=\"share-top\">(.|\\n)*?</div>(?<article>(.|\\n)*?)<div class=\"share-bottom\">";

                                    Regex rgx1 = new Regex(pattern1, RegexOptions.Compiled | RegexOptions.CultureInvariant);
                                    var article = rgx1.Match(filter);

                                    if (article.Success)
                                    {
                                        // Root-relative links are rewritten against a fixed host,
                                        // so href=/x becomes an absolute address.
                                        var desc = article.Groups["article"].Value.Replace("href=/", "href=http://www.tv.com/");
                                        callback.Invoke(
                                            desc);
                                    }
                                    else
                                    {
                                        callback.Invoke(
                                            filter);
                                    }
                                }
                            }
                            catch
                            {
                                callback.Invoke(null);
                            }
                        },
                        null);
                }
            });

            mergedRSS.RSSs.Add(new RSS
            {
                Id = 4,
                Uri = "http://feeds.feedburner.com/maxiseries",
                Title = "maxiseries",
                LoadItem = (item, callback) =>
                {
                    // The item's summary from the feed itself is used as the body; no page request
                    // is made.
                    callback.Invoke(item.Resume);
                }
            });

            mergedRSS.RSSs.Add(new RSS
            {
                Id = 5,
                Uri = "http://www.buddytv.com/feeds/showfeed.aspx",
                Title = "buddy TV",
                LoadItem = (item, callback) =>
                {
                    var req = (HttpWebRequest)WebRequest.Create(new Uri(item.Link));
                    req.AllowReadStreamBuffering = true;
                    req.BeginGetResponse(
                        iar =>
                        {
                            try
                            {
                                using (var response = req.EndGetResponse(iar) as HttpWebResponse)
                                {
                                    var stream = response.GetResponseStream();

                                    var d = System.Text.Encoding.GetEncoding("iso-8859-1");
                                    var bytes = new byte[stream.Length];
                                    stream.Read(bytes, 0, (int)stream.Length);
                                    var filter = d.GetString(bytes, 0, bytes.Length);

                                    // Captures the article text div up to the polls block; the
                                    // same link rewriting as in feed 3 follows.
                                    const string pattern1 =
                                        "<div class=\"article2_text\"[^>]*>(?<article>(.|\\n)*?)<div class=\"show_page2_polls\"";

                                    Regex rgx1 = new Regex(pattern1, RegexOptions.Compiled | RegexOptions.CultureInvariant);
                                    var article = rgx1.Match(filter);

                                    if (article.Success)
                                    {
                                        var desc = article.Groups["article"].Value.Replace("href=/", "href=http://www.tv.com/");
                                        callback.Invoke(
                                            desc);
                                    }
                                    else
                                    {
                                        callback.Invoke(
                                            filter);
                                    }
                                }
                            }
                            catch
                            {
                                callback.Invoke(null);
                            }
                        },
                        null);
                }
            });
            mergedRSS.RSSs.Add(new RSS
            {
                Id = 6,
                Uri = "http://www.spoilertv.com/feeds/posts/default/",
                Title = "spoilertv",
                LoadItem = (item, callback) =>
                {
                    // As with feed 4, the summary is shown as it is.
                    callback.Invoke(item.Resume);
                }
            });
            #endregion
           

            // GetInstance's defaults or stored data replace this list later; each assignment also
            // hands the list to MergedRSS.
            RSSRegistered = new List<int>();

            // Other parts of the app signal by string. TVShowUpdated refreshes every episode list
            // and the unseen text, RegisterRSS refreshes the feed list, and subtitleDbUpdated
            // re-resolves the subtitle ids.
            Messenger.Default.Register<NotificationMessage>(this, notif =>
            {
                if (notif.Notification == "TVShowUpdated")
                {
                    RaisePropertyChanged("Today");
                    RaisePropertyChanged("Following");
                    RaisePropertyChanged("PreviousUnseen");
                    RaisePropertyChanged("GlobalUnseen");
                    RaisePropertyChanged("ToSee");
                }
                else if (notif.Notification == "RegisterRSS")
                {
                    RaisePropertyChanged("MergedRSS");
                }
                else if (notif.Notification == "subtitleDbUpdated")
                {
                    UpdateSubtitleId();
                }
            });

            // Created empty here; loading fills it after construction.
            MyTVShows = new ObservableCollection<TVShow.Models.TVShow>();
        }


        /// <summary>
        /// Removes and then inserts, so newIndex is a position in the list after the removal:
        /// moving index 0 to 2 in A,B,C gives B,C,A. The collection raises a remove and an add, not
        /// a move.
        /// </summary>
        public void MoveTVShow(int exIndex, int newIndex)
        {
            var old = MyTVShows[exIndex];
            MyTVShows.RemoveAt(exIndex);
            MyTVShows.Insert(newIndex, old);
        }

        /// <summary>
        /// Looks each show up by its title in the subtitle presenter and stores the result in
        /// SubId.
        /// </summary>
        private void UpdateSubtitleId()
        {
            var sp = SubtitlePresenter.GetInstance();
            foreach (var tv in MyTVShows)
            {
                tv.SubId = sp.Search(tv.Title);
            }
        }

        /// <summary>
        /// Data format version: GetInstance gives new data 2, and Init migrates version 1 data to
        /// 2.
        /// </summary>
        [XmlAttribute(AttributeName = "version")]
        public int Version
        {
            get;
            set;
        }

        /// <summary>
        /// Hours that GetDiffusionsDate adds to a new air time when working out a show's day shift;
        /// it is also sent to the tile service.
        /// </summary>
        [XmlAttribute(AttributeName = "peroff")]
        public int PersonalOffset
        {
            get;
            set;
        }

        /// <summary>
        /// LiveTile and Toast together make up NeedNotification. When both are false, UpdateTile
        /// stops the notifications instead of reporting.
        /// </summary>
        [XmlAttribute(AttributeName = "nf")]
        public bool LiveTile
        {
            get;
            set;
        }

        [XmlAttribute(AttributeName = "fn")]
        public bool ForceNewChannel
        {
            get;
            set;
        }

        [XmlAttribute(AttributeName = "ts")]
        public bool Toast
        {
            get;
            set;
        }

        /// <summary>
        /// Date of the last bulk air-date fetch. UpdateAll compares it with today's date, so the
        /// fetch runs at most once per day.
        /// </summary>
        [XmlAttribute(AttributeName = "ld")]
        public DateTime LastDiffUpdate
        {
            get;
            set;
        }

        public ObservableCollection<TVShow.Models.TVShow> MyTVShows
        {
            get;
            set;
        }

        [XmlAttribute(AttributeName = "co")]
        public string Code
        {
            get;
            set;
        }

        /// <summary>
        /// Set by UnregisterPush, so the unregister request goes out only once per instance.
        /// </summary>
        private bool alreadyReset;
        [XmlAttribute(AttributeName = "tt")]
        public int TypeTile { get; set; }

        /// <summary>
        /// Not stored. Init sets it to LiveTile or Toast after loading, and it gates UnregisterPush
        /// and the stop branch in UpdateTile.
        /// </summary>
        [XmlIgnore]
        public bool ExNotification
        {
            get;
            set;
        }

        /// <summary>
        /// HasFollowing and HasPrevious are set as side effects by the Following and PreviousUnseen
        /// getters and then announced, so they reflect the last read.
        /// </summary>
        [XmlIgnore]
        public bool HasFollowing { get; set; }

        [XmlIgnore]
        public bool HasPrevious { get; set; }

        public int EpisodeLabelType { get; set; }

        [XmlIgnore]
        public IEnumerable<TVShow.Models.Episode> PreviousUnseen
        {
            get
            {
                // Unseen episodes whose computed air time has passed, newest first, capped at 20.
                // The query is lazy: Any runs it once to set HasPrevious, and the view runs it
                // again when it enumerates, still against the refday captured here.
                const int MaxResult = 20;
                var refday = DateTime.Now;

                var episodes = MyTVShows.SelectMany(
                tv => tv.Episodes,
                (tv, epi) => new { tv, epi }).Where(a => (!a.epi.Seen) && a.epi.DiffusionComputed < refday).OrderByDescending(a => a.epi.DiffusionComputed).Select(a => a.epi).Take(
                    MaxResult);
                HasPrevious = episodes.Any();
                RaisePropertyChanged("HasPrevious");
                return episodes;
            }
        }

        public bool AutoBackground { get; set; }

        [XmlIgnore]
        public List<Group<Episode>> Following
        {
            get 
            {
                // Get the data 
                if (MyTVShows == null)
                    return null;
                List<Group<Episode>> data = new List<Group<Episode>>();
                // FollowingDisplay picks the grouping: 0 uses rolling day ranges, 1 uses calendar
                // weeks starting Monday, and 2 gives one group for each of the next six days. Any
                // other value returns an empty list and leaves HasFollowing as it was.
                switch (FollowingDisplay)
                {
                    case 0:
                        var futures = new List<Episode>();
                        var other1 = new List<Episode>();
                        var other2 = new List<Episode>();
                        var other3 = new List<Episode>();

                        // Comptabilisation du nombre d'épisodes pour aujourd'hui
                        var now = DateTime.Now;
                        foreach (var tv in MyTVShows)
                        {
                            if (tv.Episodes != null)
                            {
                                foreach (var epi in tv.Episodes)
                                {
                                    // Whole days from today to the episode's day: 0 is today and 1
                                    // is tomorrow. The break on a past episode ends the scan of
                                    // that show, so every future episode is reached only when
                                    // Episodes runs from latest to earliest air date.
                                    var t = (epi.DiffusionComputed.Date - now.Date).TotalDays;
                                    if (t < 0)
                                        break;
                                    
                                    // Example: t = 3 goes to the next-7-days group, t = 10 to
                                    // next-14-days, and t = 20 is dropped. Today's episodes (t =
                                    // 0) get no group; they only count toward HasFollowing.
                                    if (t == 0)
                                        futures.Add(epi);
                                    else if (t == 1)
                                        other1.Add(epi);
                                    else if (t < 7)
                                        other2.Add(epi);
                                    else if (t < 14)
                                        other3.Add(epi);
                                }
                            }
                        }

                        data.Add(new Group<Episode>(AppResources.Tomorrow, other1.OrderBy(e => e.DiffusionComputed)));
                        data.Add(new Group<Episode>(AppResources.Next7days, other2.OrderBy(e => e.DiffusionComputed)));
                        data.Add(new Group<Episode>(AppResources.Next14days, other3.OrderBy(e => e.DiffusionComputed)));
                        HasFollowing = (other3.Count > 0 || other2.Count > 0 || other1.Count > 0 || futures.Count > 0);
                        break;
                    case 1:
                        var futures2 = new List<Episode>();
                        var other1_2 = new List<Episode>();
                        var other2_2 = new List<Episode>();
                        var other3_2 = new List<Episode>();

                        // Comptabilisation du nombre d'épisodes pour aujourd'hui
                        var now2 = DateTime.Now;
                        // Turns DayOfWeek (Sunday = 0) into a Monday-based index, from Monday 0 to
                        // Sunday 6.
                        int today = (7 + (int)now2.DayOfWeek - 1) % 7;
                        foreach (var tv in MyTVShows)
                        {
                            if (tv.Episodes != null)
                            {
                                foreach (var epi in tv.Episodes)
                                {
                                    var t = (epi.DiffusionComputed.Date - now2.Date).TotalDays;
                                    if (t < 0)
                                        break;

                                    // today + t places the episode on the week grid. On a Thursday
                                    // (today = 3), t = 3 gives 6 and stays in this week, t = 4
                                    // gives 7 and goes to next week, and anything at 14 or more is
                                    // dropped.
                                    if (t == 0)
                                        futures2.Add(epi);
                                    else if (t == 1)
                                        other1_2.Add(epi);
                                    else if ((today + t) < 7)
                                        other2_2.Add(epi);
                                    else if ((today + t) < 14)
                                        other3_2.Add(epi);
                                }
                            }
                        }

                        data.Add(new Group<Episode>(AppResources.Tomorrow, other1_2.OrderBy(e => e.DiffusionComputed)));
                        data.Add(new Group<Episode>(AppResources.ThisWeek, other2_2.OrderBy(e => e.DiffusionComputed)));
                        data.Add(new Group<Episode>(AppResources.NextWeek, other3_2.OrderBy(e => e.DiffusionComputed)));
                        HasFollowing = (other3_2.Count > 0 || other2_2.Count > 0 || other1_2.Count > 0 || futures2.Count > 0);
                        break;
                    case 2:
                        // One list per day, from tomorrow (index 0) to six days ahead (index 5).
                        var early = new List<Episode>[6];
                        early[0] = new List<Episode>();
                        early[1] = new List<Episode>();
                        early[2] = new List<Episode>();
                        early[3] = new List<Episode>();
                        early[4] = new List<Episode>();
                        early[5] = new List<Episode>();

                        // Comptabilisation du nombre d'épisodes pour aujourd'hui
                        var now3 = DateTime.Now;
                        foreach (var tv in MyTVShows)
                        {
                            if (tv.Episodes != null)
                            {
                                foreach (var epi in tv.Episodes)
                                {
                                    var t = (epi.DiffusionComputed.Date - now3.Date).TotalDays;
                                    // An episode of today or earlier ends the scan of that show.
                                    // Days 7 and beyond are skipped without stopping it, and day t
                                    // goes into early[t - 1].
                                    if (t <= 0)
                                        break;
                                    if (t >= 7)
                                        continue;
                                    early[(int)t - 1].Add(epi);
                                }
                            }
                        }
                        // DayNames starts at Sunday. d starts one past today's DayOfWeek and is
                        // pre-incremented for each label, so the first named group is two days
                        // ahead. On a Monday (1), d becomes 3 and labels early[1] Wednesday, then
                        // Thursday and so on.
                        int d = (int)DateTime.Now.DayOfWeek+1;
                        data.Add(new Group<Episode>(AppResources.Tomorrow, early[0].OrderBy(e => e.DiffusionComputed)));
                        data.Add(new Group<Episode>(CultureInfo.CurrentCulture.DateTimeFormat.DayNames[++d % 7].ToLower(), early[1].OrderBy(e => e.DiffusionComputed)));
                        data.Add(new Group<Episode>(CultureInfo.CurrentCulture.DateTimeFormat.DayNames[++d % 7].ToLower(), early[2].OrderBy(e => e.DiffusionComputed)));
                        data.Add(new Group<Episode>(CultureInfo.CurrentCulture.DateTimeFormat.DayNames[++d % 7].ToLower(), early[3].OrderBy(e => e.DiffusionComputed)));
                        data.Add(new Group<Episode>(CultureInfo.CurrentCulture.DateTimeFormat.DayNames[++d % 7].ToLower(), early[4].OrderBy(e => e.DiffusionComputed)));
                        data.Add(new Group<Episode>(CultureInfo.CurrentCulture.DateTimeFormat.DayNames[++d % 7].ToLower(), early[5].OrderBy(e => e.DiffusionComputed)));
                        
                        HasFollowing = (early[0].Count > 0 || early[1].Count > 0 || early[2].Count > 0 || early[3].Count > 0 || early[4].Count > 0 || early[5].Count > 0);
                        break;
                }

                RaisePropertyChanged("HasFollowing");

                return data;
            }
        }

        [XmlIgnore]
        public IEnumerable<TVShow.Models.Episode> ToSee
        {
            get
            {
                // Le prochain épisode à regarder
                var next = MyTVShows.Select(tv => tv.FirstUnSeenEpisode);
                RaisePropertyChanged("GlobalUnseen");
                return next.Where(t => t != null && t.DiffusionComputed.Date < DateTime.Now.Date).Take(8);
            }
        }

        [XmlIgnore]
        public IEnumerable<TVShow.Models.Episode> Today
        {
            get
            {
                // With no shows, the home panel switches to its empty state and the result is null
                // rather than empty, so bindings must accept null.
                if (!MyTVShows.Any())
                {
                    HomePanelChoice = "notvshow";
                    return null;
                }
                var refday = DateTime.Now.Date;
                
                var episodes =  MyTVShows.SelectMany(
                    tv => tv.Episodes,
                    (tv, epi) => new { tv, epi }).Where(a => a.epi.DiffusionComputed.Date == refday).OrderBy(a => a.epi.DiffusionComputed).Select(a => a.epi);
                // Any runs the query here, and its result picks between the today and noepisode
                // panel states.
                HomePanelChoice = episodes.Any() ? "today" : "noepisode";

                // When the first episode of the day differs from the one found by the last read,
                // its show now supplies the Background brush, so Background is announced again.
                if (episodes.FirstOrDefault() != lastTodayEpi)
                {
                    lastTodayEpi = episodes.FirstOrDefault();
                    this.RaisePropertyChanged("Background");
                }
                return episodes;
            }
        }

        public string HomePanelChoice
        {
            get { return _HomePanelChoice; }

            set
            {
                // Equal values raise nothing, so repeated reads of Today don't fire change events.
                if (_HomePanelChoice == value)
                {
                    return;
                }

                _HomePanelChoice = value;
                RaisePropertyChanged(HomePanelChoicePropertyName);
            }
        }

        /// <summary>
        /// Serializes the file reading in GetInstance so that two callers don't load at once. The
        /// default object is built after the lock is released.
        /// </summary>
        static object lockObject = new object();

        public static MainViewModel GetInstance()
        {
            // Déserialisation des données
            lock (lockObject)
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (store.FileExists(DATAFILE))
                    {
                        // A read that throws falls back to BACKUPFILE. A read that yields null
                        // goes straight to the defaults below without trying the backup.
                        try
                        {
                            var ser = new XmlSerializer(typeof(MainViewModel));
                            MainViewModel main = null;
                            using (var iso = store.OpenFile(DATAFILE, FileMode.Open))
                            {
                                main = ser.Deserialize(iso) as MainViewModel;
                            }
                            if (main != null)
                            {
                                // Init must run before UpdateAll: it migrates old data and links
                                // each episode to its show, and GetDiffusionsDate reads that link.
                                main.Init();
                                main.UpdateAll();
                                return main;
                            }
                        }
                        catch (Exception )
                        {
                            if (store.FileExists(BACKUPFILE))
                            {
                                try
                                {
                                    var ser = new XmlSerializer(typeof(MainViewModel));
                                    object obj;
                                    using (var iso = store.OpenFile(BACKUPFILE, FileMode.Open))
                                    {
                                        obj = ser.Deserialize(iso);
                                    }
                                    var main = obj as MainViewModel;
                                    if (main != null)
                                    {
                                        main.Init();
                                        main.UpdateAll();
                                        return main;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            // Initialisation de la base de données
            var m = new MainViewModel
            {
                Version = 2,
                AutoBackground = true,
                UseTVShowBackgroundForHome = true,
                LastDiffUpdate = DateTime.Now,
                LiveTile = !AppVersion.IsTryout,
                Toast = !AppVersion.IsTryout,
                ExNotification = true
            };
            // New data starts at version 2, with live tile and toast on except in the trial
            // version. The default feed is Id 1 for French-language cultures and Id 2 otherwise.
            // This path runs neither Init nor UpdateAll and writes nothing until Save is called.
            if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName == "fr")
            {
                m.RSSRegistered.Add(1);
               
            }
            else
            {
                m.RSSRegistered.Add(2);
            }

            return m;
        }

        public void Init()
        {
            // Version 1 data drops episodes numbered 0 and sorts each show's episodes by Season *
            // 1000 + SeasonNum, highest first. Season 2 episode 5 (2005) comes before season 1
            // episode 12 (1012).
            if (Version == 1)
            {
                Version = 2;
                UseTVShowBackgroundForHome = AutoBackground = true;
                foreach (var tv in MyTVShows)
                {
                    tv.Episodes = tv.Episodes.Where(e => e.EpisodeNbr != 0).OrderByDescending(e => e.SeasonNum + e.Season * 1000).ToList();
                }
            }

            // Every episode is pointed back at its owning show, which Background and
            // GetDiffusionsDate read through episode.TvShow.
            foreach (var tv in MyTVShows)
            {
                foreach (var episode in tv.Episodes)
                {
                    episode.TvShow = tv;
                }
            }
            // ExNotification is not stored, so it is rebuilt here from the stored flags.
            ExNotification = LiveTile || Toast;
        }

        public void ChangePersonalOffset(int val)
        {
            // Only a changed offset raises notifications, so the three date-based lists are
            // re-read only when needed.
            if (PersonalOffset != val)
            {
                PersonalOffset = val;
                RaisePropertyChanged("Following");
                RaisePropertyChanged("ToSee");
                RaisePropertyChanged("Today");
            }
        }

        public void Save()
        {
            // UpdateTile runs first, so the tile service hears about the state being saved even if
            // the file writes below fail.
            UpdateTile();
            
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Like this, we prevent database corruption when data are not serialized correctly
                try
                {
                    // Copies the current data file byte for byte to BACKUPFILE before it is
                    // overwritten, so GetInstance has the previous state if the new file can't be
                    // read. Any failure in the copy is ignored, and SaveData still runs.
                    if (store.FileExists(DATAFILE))
                    {
                        using (var iso = store.OpenFile(DATAFILE, FileMode.Open))
                        {
                            // Can throw an exception in case of full memory.

                            using (var isoBackup = store.CreateFile(BACKUPFILE))
                            {
                                var lenght = (int)iso.Length;
                                var data = new byte[lenght];
                                iso.Read(data, 0, lenght);
                                isoBackup.Write(data, 0, lenght);
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            SaveData();
            
        }

        public void SaveData()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Once data are save in a separated file, we can save good data in the original file

                try
                {
                    // serialized first, so that a failure leaves the file as it was
                    var data = new MemoryStream();
                    var ser = new XmlSerializer(typeof(MainViewModel));
                    ser.Serialize(data, this);
                    // CreateFile truncates DATAFILE, and it is only reached after serialization
                    // into memory has succeeded.
                    using (var iso = store.CreateFile(DATAFILE))
                        data.WriteTo(iso);
                }
                catch
                {
                }
            }
        }

     
        /// <summary>
        /// Picks the home background in this order: the show of today's first episode; then, with
        /// UseTVShowBackgroundForHome set, a random show whose background is a local path starting
        /// with / or is already cached; then the app's Background resource. A new Random on each
        /// read means repeated reads can return different shows.
        /// </summary>
        public System.Windows.Media.ImageBrush Background
        {
            get
            {
                if (lastTodayEpi != null)
                    return lastTodayEpi.TvShow.BackgroundBrush;
                if (UseTVShowBackgroundForHome)
                {
                    var result =
                        MyTVShows.Where(
                            tv => !string.IsNullOrEmpty(tv.Background) && (tv.Background.StartsWith("/") || 
                                ImageCache.IsInCache(tv.Background))).ToList();
                    if (result.Any())
                        return result.ElementAt(new Random().Next(result.Count)).BackgroundBrush;
                }
                return new ImageBrush()
                {
                    ImageSource = Application.Current.Resources["Background"] as BitmapImage
                };
            }
        }

        private bool alreadyRegisterNotif = false;

        private List<int> rssRegistered;

        private MergedRSS mergedRSS;

        /// <summary>
        /// Sends the unregister request at most once per instance, and only when notifications were
        /// on and a channel exists; the reply is not handled.
        /// </summary>
        public void UnregisterPush()
        {
            if (!alreadyReset && ExNotification && Notif.Instance.myChannel != null)
            {
                alreadyReset = true;
                string s = @"http://www.showtracker.example/tvshow/unregister.php?d={0}&v=10";
                var unreg = String.Format(s, Utils.GetDeviceUniqueID());
                var wc = new WebClient();
                wc.OpenReadAsync(new Uri(unreg, UriKind.Absolute));
            }
        }

        /// <summary>
        /// Reports the current state to the tile service. It is skipped in the trial version and
        /// sent only when a tile or toast is wanted and the push channel has a URI.
        /// </summary>
        private void UpdateTile()
        {
            if (AppVersion.IsTryout)
                return;
            if (NeedNotification && Notif.Instance.myChannel != null && Notif.Instance.myChannel.ChannelUri != null)
            {
                var unseennbr = MyTVShows.Sum(m => m.UnSeenNbr);
                var deviceId = Utils.GetDeviceUniqueID();
                var refday = DateTime.Now.Date;
                // Yields the show of each episode airing today, one entry per episode, so a show
                // airing twice today appears twice.
                var episodes = MyTVShows.SelectMany(
                    tv => tv.Episodes,
                    (tv, epi) => new { tv, epi }).Where(a => a.epi.DiffusionComputed.Date == refday).Select(a => a.tv);
                var nexts = "";
                var nextIds = "";
                if (!episodes.Any())
                {
                    nexts = "";
                    nextIds = "";
                }
                else
                {
                    // Joins up to three show titles with |, while the ids list below is not
                    // capped. Aggregate throws on an empty sequence, hence the Any check above,
                    // the Count check for str and the Any check for toasts.
                    nexts = episodes.Take(3).Select(e => e.Title).Aggregate((current, next) => current + "|" + next);
                    
                 
                    var nextTvsArray = episodes.Select(e => e.Id).ToArray();
                    nextIds = nextTvsArray.Aggregate((current, next) => current + "|" + next);
                }

                var str = MyTVShows.Count == 0 ? "" : MyTVShows.Select(t => t.Id).Aggregate((res, cur) => res + "|" + cur);
                var toast = "";
                if (Toast)
                {
                    var toasts = MyTVShows.Where(t => t.ToastActived).Select(e => e.Id);
                    if (toasts.Any())
                        toast = toasts.Aggregate((current, next) => current + "|" + next);
                }
                var pushUri = HttpUtility.UrlEncode(Notif.Instance.myChannel.ChannelUri.ToString());
                // The placeholders appear out of order, but the arguments below are positional:
                // {10} is the app version and {5} the show list. The time zone offset goes in
                // minutes, for example 60 for UTC+1, and y is Z when the live tile is off.
                string urlfmt = @"http://www.showtracker.example/tvshow/r.php?" +
                    
                                "d={0}" +//deviceId
                                "&u={1}" + //nb unseen
                                "&e={2}" + //nexts
                                "&n={3}" + //pushuri
                                "&o={4}" + //utc
                                "&v={10}" + //version tvshow
                                "&y={6}" + // tile type
                                "&a={8}" + // toast list
                                "&z={7}" + // next ids
                                "&t={5}" + //list tv
                                "&s={9}";// personal offset




                var urlreq = string.Format(urlfmt, deviceId, unseennbr,
                            HttpUtility.UrlEncode(nexts), 
                            pushUri,
                    
                    TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                    HttpUtility.UrlEncode(str),
                    LiveTile ? TypeTile.ToString() : "Z",
                    HttpUtility.UrlEncode(nextIds),
                    toast, PersonalOffset, AppVersion.Version);
                var wc = (HttpWebRequest)WebRequest.Create(urlreq);

                // The response is only closed, and any error is dropped.
                wc.BeginGetResponse(
                    iar =>
                    {
                        try
                        {
                            wc.EndGetResponse(iar).Close();
                        }
                        catch
                        {
                        }
                    },
                    null);
            }
            else if (ExNotification && (!LiveTile && !Toast))
            {
                // Notifications were on when the data was loaded but both are now off, so the
                // channel is stopped.
                Notif.Instance.StopNotif();
            }
        }

        /// <summary>
        /// Récupération des diffusions pour la plage préférée de l'utilisateur
        /// </summary>
        /// <param name="tvshows"></param>
        public void GetDiffusionsDate(IEnumerable<TVShow.Models.TVShow> tvshows)
        {
           
            // There is nothing to ask for when the sequence is empty, and the Aggregate below
            // would throw on it.
            if (tvshows == null || !tvshows.Any())
                return;
            // Show ids are joined with |, so ids 12 and 34 give t=12|34.
            var url = string.Format("http://www.showtracker.example/tvshow/getdiffusions.php?t={0}&v={1}", tvshows.Select(t => t.Id).Aggregate((res, cur) => res + "|" + cur), "23");
            var wc = (HttpWebRequest)WebRequest.Create(url);
            wc.BeginGetResponse(
                iar =>
                {
                    try
                    {
                        var response = wc.EndGetResponse(iar);

                        var reader = new StreamReader(response.GetResponseStream());
                        var res = "";
                        bool hasChanged = false;
                        using (response)
                        using (reader)
                        while ((res = reader.ReadLine()) != null)
                        {
                            // Each reply line is tab separated: show id, season x episode (such as
                            // 2x5), air date and episode title. Lines with fewer than four fields
                            // are skipped.
                            var result = res.Split('\t');
                            if (result.Length < 4)
                                continue;
                            var tv = tvshows.FirstOrDefault(r => r.Id == result[0]);
                            if (tv != null)
                            {
                                var ep = result[1].Split('x');
                                if (ep.Count() != 2)
                                    continue;
                                int season;
                                int episode;
                                if (!int.TryParse(ep[0], out season))
                                    continue;
                                if (!int.TryParse(ep[1], out episode))
                                    continue;
                                var episodes = tv.Episodes.Where(e => e.Season == season && e.SeasonNum == episode).Select(e => e);
                                if (!episodes.Any())
                                    continue;
                                DateTime newdate;
                                // The GMT suffix makes the parser read the time as UTC and return
                                // it as local time; a date that can't be parsed skips the line.
                                if (!DateTime.TryParse(result[2] + " GMT", out newdate))
                                    continue;

                                // A single matching episode is taken directly. With several, a
                                // unique title match wins; otherwise the first unconfirmed episode
                                // whose stored date is less than 24 hours before the new one is
                                // taken.
                                Episode episodeToUpdate = null;
                                if (episodes.Count() == 1)
                                {
                                    episodeToUpdate = episodes.First();
                                }
                                else
                                {
                                    var e2 = episodes.Where(e => e.Title == result[3]);
                                    if (e2.Count() == 1)
                                        episodeToUpdate = e2.First();
                                    else
                                        episodeToUpdate = episodes.Where(e => !e.RightDiffusion && (newdate >= e.Diffusion) && (newdate - e.Diffusion).TotalHours < 24).FirstOrDefault();
                                }
                                if (episodeToUpdate != null)
                                {
                                    // Computed before Diffusion is overwritten below, so it
                                    // compares the old date with the new one.
                                    hasChanged = hasChanged || newdate != episodeToUpdate.Diffusion;
                                    // Day shift between the new time moved by PersonalOffset hours
                                    // and the stored date: a new Tuesday against a stored Monday
                                    // gives 1. Only shifts of -1, 0 or 1 are stored on the show;
                                    // larger ones leave DecalageDay unchanged.
                                    var days = (newdate.AddHours(ViewModelLocator.MainStatic.PersonalOffset).Date - episodeToUpdate.Diffusion.Date).TotalDays;
                                    if (days >= -1 && days <= 1)
                                        episodeToUpdate.TvShow.DecalageDay = (int)days;
                                    episodeToUpdate.Diffusion = newdate;
                                    episodeToUpdate.RightDiffusion = true;
                                }
                            }
                        }

                        // The reply is handled on a request thread, so the notifications go
                        // through the UI dispatcher, and only when some date changed.
                        if (hasChanged)
                            Deployment.Current.Dispatcher.BeginInvoke(() =>
                            {
                                RaisePropertyChanged("Following");
                                RaisePropertyChanged("Today");
                                RaisePropertyChanged("ToSee");
                            });
                    }
                    catch
                    {

                    }
                },
                null);
        }

        /// <summary>
        /// Check whether TVShow data, first episode to view... need to be updated
        /// </summary>
        internal void UpdateAll()
        {
            foreach (var tv in MyTVShows)
            {
                if (tv.IsCreatingObject)
                {
                    // Shows still being created get their first load, then a data update, then an
                    // air-date request for that show alone, chained through the callbacks.
                    tv.FirstInit((res) =>
                    {
                        res.Update(() =>
                        {
                            List<TVShow.Models.TVShow> list = new List<TVShow.Models.TVShow>();
                            list.Add(res);
                            ViewModelLocator.MainStatic.GetDiffusionsDate(list);
                        });
                    });
                }
                // A show is refreshed when its LastUpdate lies in the future or is two or more
                // days old: three days ago triggers Update, yesterday does not.
                if (DateTime.Now < tv.LastUpdate || tv.LastUpdate.AddDays(2) <= DateTime.Now)
                    tv.Update(null);
            }

            // Only if the tv shows need update (simple way)
            if (LastDiffUpdate != DateTime.Now.Date)
            {
                // The bulk air-date fetch runs at most once per calendar day. LastDiffUpdate is
                // set as soon as the request starts, not when the reply arrives.
                GetDiffusionsDate(MyTVShows);
                this.LastDiffUpdate = DateTime.Now.Date;
            }
        }

        public List<int> RSSRegistered
        {
            get { return rssRegistered; }
            // The setter forwards the list to MergedRSS; adding to the list later does not run the
            // setter.
            set
            {
                rssRegistered = value;
                MergedRSS.SetRegistered(value);
            }
        }

        [XmlIgnore]
        public MergedRSS MergedRSS
        {
            get { return mergedRSS; }
        }

        internal void RegisterNotif()
        {
            if (AppVersion.IsTryout)
                return;
            try
            {
                // Channel creation and binding run once per instance. The flag is set first, so a
                // failure is swallowed and not retried.
                if (!alreadyRegisterNotif)
                {
                    alreadyRegisterNotif = true;
                    var notif = Notif.Instance;
                    notif.CreatingANotificationChannel();
                    notif.BindingANotificationsChannelToALiveTileNotification();
                    notif.BindingANotificationsChannelToAToastNotification();
                }
            }
            catch
            {
            }
        }



        public string Pseudo { get; set; }

        internal void RemoveTVShow(TVShow.Models.TVShow tvshow)
        {
            // Removing a show refreshes every list that mixes episodes across shows.
            MyTVShows.Remove(tvshow);
            RaisePropertyChanged("Today");
            RaisePropertyChanged("ToSee");
            RaisePropertyChanged("Following");
            RaisePropertyChanged("PreviousUnseen");
            RaisePropertyChanged("GlobalUnseen");
        }

        internal void AddTVShow(TVShow.Models.TVShow tvshow)
        {
            // Only the collection changes here; no list notifications are raised, so callers
            // refresh what they need.
            MyTVShows.Add(tvshow);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public int FollowingDisplay { get; set; }

        /// <summary>
        /// Reads the attributes that WriteXml writes. version, peroff, nf, ld and regrss are
        /// required, and the Parse calls throw if one is missing or malformed. foldi and epilab are
        /// optional; if foldi fails, epilab is not read either.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            Version = int.Parse(reader["version"]);
            PersonalOffset = int.Parse(reader["peroff"]);
            LiveTile = bool.Parse(reader["nf"]);
            // ld is written and parsed with the current culture's default format, so it reads back
            // reliably under the same culture.
            LastDiffUpdate = DateTime.Parse(reader["ld"]);
            var regrss = reader["regrss"].Split('|');
            RSSRegistered = regrss.Select(m => int.Parse(m)).ToList();
            try
            {
                FollowingDisplay = int.Parse(reader["foldi"]);
                EpisodeLabelType = int.Parse(reader["epilab"]);
            }
            catch { }
            if (reader.ReadToDescendant("Tvs"))
            {
                if (reader.ReadToDescendant("Tv"))
                {
                    // Each TVShow.ReadXml call must move the reader past its Tv element, or the
                    // loop would see the same element again.
                    while (reader.MoveToContent() == System.Xml.XmlNodeType.Element && reader.LocalName == "Tv")
                    {
                        var tv = new TVShow.Models.TVShow();
                        tv.ReadXml(reader);
                        MyTVShows.Add(tv);
                    }
                }
                // Skips past the closing Tvs element, then past the rest of the enclosing element.
                reader.Skip();
            }
            reader.Skip();
        }


        /// <summary>
        /// Writes the same attribute names that ReadXml reads, then one Tv element per show inside
        /// Tvs; the caller writes the enclosing element.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteAttributeString("version", Version.ToString());
            writer.WriteAttributeString("peroff", PersonalOffset.ToString());
            writer.WriteAttributeString("nf", LiveTile.ToString());
            writer.WriteAttributeString("ld", LastDiffUpdate.ToString());
            writer.WriteAttributeString("regrss", string.Join("|", RSSRegistered.Select(p => p.ToString()).ToArray()));
            writer.WriteAttributeString("foldi", FollowingDisplay.ToString());
            writer.WriteAttributeString("epilab", EpisodeLabelType.ToString());

            writer.WriteStartElement("Tvs");
            foreach (var t in MyTVShows)
            {
                writer.WriteStartElement("Tv");
                t.WriteXml(writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        internal void UpdateFollowing()
        {
            RaisePropertyChanged("Following");
        }

        internal void UpdatePseudo()
        {
            RaisePropertyChanged("Pseudo");
        }

        internal void SortAZ()
        {
            // Rebuilds the collection in title order. Clear and re-adding raise a reset, then one
            // add per show.
            var sorted = MyTVShows.OrderBy(t => t.Title).ToList();
            MyTVShows.Clear();
            foreach (var s in sorted)
                MyTVShows.Add(s);
        }

        internal void UpdatePrevious()
        {
            RaisePropertyChanged("PreviousUnseen");
        }

        internal void Shuffle()
        {
            var rand = new Random();
            // OrderBy evaluates the random key once per show, which gives a random order.
            var sorted = MyTVShows.OrderBy(t => rand.Next()).ToList();
            MyTVShows.Clear();
            foreach (var s in sorted)
                MyTVShows.Add(s);
        }

        /// <summary>
        /// Return unseen number of episodes and friendly name..
        /// </summary>
        public string GlobalUnseen
        {
            get
            {
                // A total of 0 gives AllSeen, 1 gives OneUnseen, and any other total, such as 5,
                // is formatted into ManyUnseen.
                var unseenNumber = MyTVShows.Sum(t => t.UnSeenNbr);
                switch (unseenNumber)
                {
                    case 0:
                        return AppResources.AllSeen;
                    case 1:
                        return AppResources.OneUnseen;
                    default:
                        return String.Format(AppResources.ManyUnseen, unseenNumber);
                }
            }
        }
        /// <summary>
        /// Refreshes the unseen text and the two lists that depend on Seen flags.
        /// </summary>
        internal void UpdateUnSeen()
        {
            RaisePropertyChanged("GlobalUnseen");
            RaisePropertyChanged("Today");
            RaisePropertyChanged("ToSee");
        }

        /// <summary>
        /// Return all episodes of the day
        /// </summary>
        internal IEnumerable<TVShow.Models.Episode> EpisodeOfTheDay(DateTime dateTime)
        {
            // The date part is compared with dateTime as it is, so callers must pass a date at
            // midnight; a value with a time of day matches nothing.
            return MyTVShows.SelectMany(
                    tv => tv.Episodes,
                    (tv, epi) => new { tv, epi }).Where(a => a.epi.DiffusionComputed.Date == dateTime).Select(a => a.epi);
        }

        private bool SameMonth(DateTime d, int month, int year)
        {
            return d.Month == month && d.Year == year;
        }

        internal Dictionary<int, List<TVShow.Models.Episode>> EpisodeOfTheMonth(int month, int year)
        {
                // Groups the month's episodes by day of month. Days with no episodes have no key
                // in the dictionary.
                return MyTVShows.SelectMany(
                    tv => tv.Episodes,
                    (tv, epi) => new { tv, epi }).Where(a => SameMonth(a.epi.DiffusionComputed, month, year)).GroupBy(
                        a => a.epi.DiffusionComputed.Day,
                        a => a.epi).Select(episodes =>
                     new
                         {
                             episodes.Key,
                             Val = episodes.ToList()
                         }).ToDictionary(m => m.Key,
                                         m => m.Val);
        }


        /// <summary>
        /// Returns null when there are no shows. Otherwise the shows' save strings are joined with
        /// |, and each character is replaced by one derived from it, the previous output character
        /// (starting at '9') and the position times a weight cycling 3, 5, 7, kept within 33 to
        /// 126. The result is reversed and framed by C.
        /// </summary>
        public string GetSaveString()
        {
            if (MyTVShows != null && MyTVShows.Count > 0)
            {
                string tmp = MyTVShows.Select(tv => tv.GetSave()).Aggregate((s, a) => s + '|' + a);
                string code = "";
                char last = '9';
                for (int i = 0; i < tmp.Length; i++)
                {
                    // Example: first character '1' (49), last '9' (57), i = 0 gives (49 + 57 - 33)
                    // % 94 + 33 = 106, which is 'j'. ImportBackup restores input characters in the
                    // range 33 to 126.
                    last = (char)((tmp[i] + last + i * (i % 3 == 0 ? 3 : i % 3 == 1 ? 5 : 7) - 33) % 94 + 33);
                    code += last;
                }
                return "C" + new string(code.Reverse().ToArray()) + "C";
            }
            return null;
        }

        /// <summary>
        /// Returns 0 on success and -1 on a bad code. The first and last characters must match, and
        /// they pick the action: C restores a show list, and Z stores the inner text as Code on the
        /// app's main model.
        /// </summary>
        internal int ImportBackup(string code)
        {
            if (string.IsNullOrEmpty(code))
                return -1;
            if (code.Length < 2 || code[0] != code[code.Length - 1])
                return -1;
            switch (code[0])
            {
                // Restore backup
                case 'C':
                    // Undoes GetSaveString. The inner text is reversed back to encoding order,
                    // then each character's offset is removed, lowering it by 94 until the result
                    // is at least 33. last2 follows the encoded character, as last did when
                    // encoding. Example: 'j' (106) with last2 '9' at i = 0 gives val 73, toadd 24
                    // and result 49, which is '1'.
                    var carr = code.Substring(1, code.Length - 2).Reverse().ToArray();
                    string str = "";
                    char last2 = '9';
                    for (int i = 0; i < carr.Length; i++)
                    {
                        int val = carr[i] - 33;
                        int toadd = (last2 + i * (i % 3 == 0 ? 3 : i % 3 == 1 ? 5 : 7) - 33);
                        while (val - toadd < 33)
                            toadd -= 94;
                        var tochar = (char)(val - toadd);
                        last2 = carr[i];
                        str += tochar;
                    }
                    // Analyse les données
                    var arr = str.Split('|');

                    var length = arr.Count();
                    // The text must split into id and diffusion pairs, so an odd count is
                    // rejected.
                    if (length % 2 != 0)
                        return -1;
                    var tvshows = new List<TVShow.Models.TVShow>();
                    for (var i = 0; i < length; i += 2)
                    {
                        var id = arr[i];
                        var diffusion = arr[i + 1];
                        // Récupération du tv ou création 
                        var tv = MyTVShows.FirstOrDefault(t => t.Id == id);
                        // Known shows are reused and get the saved diffusion; unknown ids are
                        // created and filled in asynchronously.
                        if (tv != null)
                        {
                            tvshows.Add(tv);
                            tv.SetDiffusion(diffusion);
                        }
                        else
                        {
                            // Création d'une nouvelle série
                            var newtv = BackupAddNewTVShow(id, diffusion);
                            tvshows.Add(newtv);
                        }

                    }


                    // Efface toutes les séries et met les nouvelles
                    MyTVShows.Clear();
                    // Replaces the whole list: shows missing from the backup are dropped, and the
                    // order follows the backup.
                    tvshows.ForEach(t => MyTVShows.Add(t));
                    return 0;
                case 'Z':
                    ViewModelLocator.MainStatic.Code = code.Substring(1, code.Length - 2);
                    return 0;
            }
            return -1;
        }

        /// <summary>
        /// Creates the show from its id. In the callback chain of FromId and Update, it starts the
        /// air-date request, applies the saved diffusion and refreshes the unseen lists.
        /// GetDiffusionsDate only starts a request, so SetDiffusion runs before its reply arrives.
        /// </summary>
        private static TVShow.Models.TVShow BackupAddNewTVShow(string id, string diffusion)
        {
            return TVShow.Models.TVShow.FromId(id, "",
                                          res =>
                                          {
                                              res.Update(() =>
                                              {
                                                  List<TVShow.Models.TVShow> list = new List<TVShow.Models.TVShow>();
                                                  list.Add(res);
                                                  ViewModelLocator.MainStatic.GetDiffusionsDate(list);

                                                  res.SetDiffusion(diffusion);
                                                  ViewModelLocator.MainStatic.UpdatePrevious();
                                                  ViewModelLocator.MainStatic.UpdateUnSeen();
                                              });

                                          });
        }

        internal int SetCode(string code)
        {
            // Finds a token framed by B between whitespace or string edges: in "key BxyzB done"
            // the code is xyz. Returns -1 when there is none, and stores the code on the app's
            // main model otherwise.
            string pattern = @"(\n|^|\s)B(?<code>[^\n\s]+)B(\s|\n|$)";

            Regex rgx = new Regex(pattern);
            var match = rgx.Match(code);
            if (!match.Success)
            {
                return -1;
            }
            ViewModelLocator.MainStatic.Code = match.Groups["code"].Value;
            return 0;
        }


        internal void BackgroundChanged(TVShow.Models.TVShow tvshow)
        {
            // Only the show that supplies today's background makes Background be re-read.
            if (lastTodayEpi != null)
            {
                if (lastTodayEpi.TvShow == tvshow)
                {
                    this.RaisePropertyChanged("Background");
                }
            }
        }

        public bool UseTVShowBackgroundForHome
        {
            get;
            set;
        }

        internal void ChangeBackground()
        {
            this.RaisePropertyChanged("Background");
        }

        /// <summary>
        /// True when a live tile or a toast is wanted; UpdateTile requires it before contacting the
        /// service.
        /// </summary>
        [XmlIgnore]
        public bool NeedNotification
        {
            get
            {
                return LiveTile || Toast;
            }
        }

        public TwitterAccess TwitterAccess { get; set; }

        public Trakt.TraktAccess TraktAccess { get; set; }
    }
}
