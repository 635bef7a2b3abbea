/*
 * Models one followed TV show: its metadata, its episode list and its per-episode seen state. Show
 * info and episode lists come from a show-info service through FirstInit/ParseXElem and Update.
 * Fan-art and background choices come from a series database once SearchTvDbId has found the
 * show's id there. News feeds are attached to Actus by LoadRSS. Most network work runs on
 * background callbacks and hands results to the UI thread through the dispatcher before raising
 * change notifications. State is persisted through the custom ReadXml/WriteXml pair, and seen
 * state can also be exported and restored compactly through GetSave and SetDiffusion.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows.Media;
using System.Net;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using System.IO;
using System.Globalization;
using RSSManager;
using TVShow.Resources;
using System.Xml.Serialization;
using System.Xml;
using System.Collections;
using GalaSoft.MvvmLight.Messaging;
using System.Text.RegularExpressions;
using TVShow.ViewModels;
using System.Net.NetworkInformation;
using System.Text;
using WPImageCaching;

namespace TVShow.Models
{
    /// <summary>
    /// XmlSerializer uses the IXmlSerializable methods below for this type, so a new persisted
    /// property must be added to both ReadXml and WriteXml; the attribute markers here do not
    /// control the stored format. PropertyChanged drives bindings on computed properties such as
    /// BackgroundBrush, UnSeenNbr and FirstUnSeenEpisode.
    /// </summary>
    public class TVShow : INotifyPropertyChanged, IXmlSerializable
    {
        #region Attributs
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "ti")]
        public string Title { get; set; }
        [XmlIgnore]
        public string TitleUpper { get { return Title.ToUpper(); } }
        [XmlAttribute(AttributeName = "th")]
        public string Thumb { get; set; }
        /// <summary>
        /// Backing list for Episodes, kept newest-first by Update (each parsed episode is inserted
        /// at index 0). GetSave, SetDiffusion, FirstUnSeenEpisode and UnSeenNbr all rely on that
        /// order.
        /// </summary>
        private List<Episode> episodes;
        [XmlArray(ElementName = "Eps")]
        [XmlArrayItem(ElementName = "Ep")]
        public List<Episode> Episodes { get { return episodes; } set { episodes = value; } }
        [XmlAttribute(AttributeName = "ic")]
        public bool IsCreatingObject { get; set; }
        [XmlAttribute(AttributeName = "sa")]
        public DateTime Start { get; set; }
        [XmlAttribute(AttributeName = "en")]
        public DateTime End { get; set; }
        [XmlAttribute(AttributeName = "oc")]
        public string OriginCountry { get; set; }
        [XmlAttribute(AttributeName = "st")]
        public string Status { get; set; }
        [XmlAttribute(AttributeName = "ru")]
        public int Runtime { get; set; }
        [XmlAttribute(AttributeName = "ne")]
        public string Network { get; set; }
        [XmlAttribute(AttributeName = "co")]
        public string Country { get; set; }
        [XmlAttribute(AttributeName = "sn")]
        public int SeasonNbr { get; set; }
        [XmlAttribute(AttributeName = "dd")]
        public int DecalageDay { get; set; }
        [XmlAttribute(AttributeName = "si")]
        public string SubId { get; set; }
        [XmlElement(ElementName = "Desc")]
        public string Description { get; set; }

        [XmlAttribute(AttributeName = "lu")]
        public DateTime LastUpdate { get; set; }
        /// <summary>
        /// Int32.MinValue is the "not yet computed" marker for the cached unseen count.
        /// UpdateUnSeen resets it to this value so that the next read of UnSeenNbr recounts.
        /// </summary>
        private int unSeenNbr = Int32.MinValue;
        /// <summary>
        /// Both collections start empty, so ReadXml can append episodes and LoadRSS can test the
        /// feed count without null checks.
        /// </summary>
        public TVShow()
        {
            Episodes = new List<Episode>();
            Actus = new MergedRSS();
        }
        public MergedRSS Actus { get; set; }
        /// <summary>
        /// Attaches up to two news feeds to Actus and returns true, or returns false without doing
        /// anything when feeds are already present. The second feed is added synchronously. The
        /// first is added only later, inside the lookup callback, and only if a season number is
        /// found, so the feed order in Actus can differ between runs.
        /// </summary>
        public bool LoadRSS()
        {
            if (Actus.RSSs.Count > 0)
                return false;
            // Strips parenthesised parts such as a year or country tag, then trims and upper-cases
            // the title. The result is both the search query and the value compared against
            // returned names.
            Regex reg = new Regex("\\([^\\)]*\\)");
            string titleupper = reg.Replace(Title, delegate { return ""; }).Trim().ToUpper();
            // TVGuide
            #region tvguide
            string tvGuideUri = "http://www.tvguide.com/Script/ajax_callbacks/autocomplete.ashx?q=" + HttpUtility.UrlEncode(titleupper);
            HttpWebRequest guidereq = (HttpWebRequest)WebRequest.Create(tvGuideUri);
            guidereq.BeginGetResponse(delegate(IAsyncResult iar)
            {
                try
                {
                    string allshows;
                    using (WebResponse resp = guidereq.EndGetResponse(iar))
                    using (TextReader tr = new StreamReader(resp.GetResponseStream()))
                        allshows = tr.ReadToEnd();
                    int seasonnbr = 0;
                    // The autocomplete reply is a '|'-separated list of records with '~'-separated
                    // cells. Records with exactly four cells, 's' in the second cell and a name
                    // equal to the cleaned title contribute their third cell as a season number.
                    // The highest one wins, so records for seasons 2 and 5 give 5. Unparseable
                    // records are skipped by the inner catch.
                    foreach (string line in allshows.Split('|'))
                    {
                        try
                        {
                            string[] cells = line.Split('~');
                            if (cells.Count() == 4)
                            {
                                if (cells[1] == "s" && cells[0].ToUpper() == titleupper)
                                {
                                    int seasonnum = Int32.Parse(cells[2]);
                                    if (seasonnum > seasonnbr)
                                        seasonnbr = seasonnum;
                                }
                            }
                        }
                        catch { }
                    }
                    if (seasonnbr != 0)
                    {
                        // The feed address uses the raw Title, lower-cased with spaces turned into
                        // hyphens, plus the highest season found. LoadItem downloads one item's
                        // page and passes the extracted article HTML to the callback. If the
                        // markers are not found it passes the whole page, and on any error it
                        // passes null.
                        RSS rss = new RSS { Id = 3, Title = "tvguide", Uri = String.Format("http://rss.tvguide.com/tvshows/{0}/news/{1}", Title.ToLower().Replace(' ', '-'), seasonnbr), LoadItem = delegate(RSSItem item, Action<string> callback)
                            {
                                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(new Uri(item.Link));
                                req.AllowReadStreamBuffering = true;
                                req.BeginGetResponse(delegate(IAsyncResult iar2)
                                {
                                    try
                                    {
                                        // Get the response stream.
                                        using (HttpWebResponse resp = req.EndGetResponse(iar2) as HttpWebResponse)
                                        {
                                            Stream a = resp.GetResponseStream();
                                            // The page bytes are decoded as ISO-8859-1 rather than
                                            // by the response headers. The whole buffered stream
                                            // is read at once, which depends on
                                            // AllowReadStreamBuffering having been set above.
                                            Encoding enc = System.Text.Encoding.GetEncoding("iso-8859-1");
                                            byte[] buffer = new byte[a.Length];
                                            a.Read(buffer, 0, (int)a.Length);
                                            string str = enc.GetString(buffer, 0, buffer.Length);
                                            Regex Articlereg = new Regex("<div class=\"share-top\">(.|\\n)*?</div>(?<article>(.|\\n)*?)<div class=\"share-bottom\">", RegexOptions.Compiled | RegexOptions.CultureInvariant);
                                            Match match = Articlereg.Match(str);
                                            if (match.Success)
                                            {
                                                // Only the text between the share-top block and the
                                                // share-bottom marker is kept, with site-relative
                                                // links rewritten to absolute ones so they still
                                                // work outside the site.
                                                String news = match.Groups["article"].Value.Replace("href=/", "href=http://www.tv.com/");
                                                callback(news);
                                            }
                                            else
                                                callback(str);
                                        }
                                    }
                                    catch
                                    {
                                        callback(null);
                                    }
                                }, null);
                            } };
                        Actus.AddRegistered(rss.Id);
                        Actus.RSSs.Add(rss);
                        Actus.Update(rss);
                    }
                }
                catch { }
            }, null);
            #endregion
            // This second feed is registered right away with the cleaned, URL-encoded title. Its
            // LoadItem works the same way as the first: it takes the article body between the two
            // div markers, falls back to the full page, and reports null on failure.
            RSS buddyRss = new RSS { Id = 5, Uri = "http://www.buddytv.com/feeds/showfeed.aspx?show=" + HttpUtility.UrlEncode(titleupper), Title = "buddy TV", LoadItem = delegate(RSSItem item, Action<string> callback)
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(new Uri(item.Link));
                req.AllowReadStreamBuffering = true;
                req.BeginGetResponse(delegate(IAsyncResult iar){
                    try
                    {
                        // Get the response stream.
                        using (HttpWebResponse resp = req.EndGetResponse(iar) as HttpWebResponse)
                        {
                            Stream a = resp.GetResponseStream();
                            Encoding enc = System.Text.Encoding.GetEncoding("iso-8859-1");
                            byte[] buffer = new byte[a.Length];
                            a.Read(buffer, 0, (int)a.Length);
                            string str = enc.GetString(buffer, 0, buffer.Length);
                            Regex Articlereg = new Regex("<div class=\"article2_text\"[^>]*>(?<article>(.|\\n)*?)<div class=\"show_page2_polls\"", RegexOptions.Compiled | RegexOptions.CultureInvariant);
                            Match match = Articlereg.Match(str);
                            if (match.Success)
                            {
                                callback(match.Groups["article"].Value);
                            }
                            else
                                callback(str);
                        }
                    }
                    catch
                    {
                        callback(null);
                    }
                },null);
            }
            };
            Actus.AddRegistered(buddyRss.Id);
            Actus.RSSs.Add(buddyRss);
            Actus.Update(buddyRss);
            return true;
        }
        public string TvDbId { get; set; }
        public bool ToastActived { get; set; }
        /// <summary>
        /// Resolves TvDbId asynchronously from the title, and does nothing if the request or
        /// parsing fails. Only series whose name begins with Title, ignoring case, are candidates.
        /// Among them, the one whose first-air date is closest to Start wins. For example,
        /// candidates 3 days and 400 days away give the 3-day one. A candidate with an unparseable
        /// date is kept only when nothing has been chosen yet.
        /// </summary>
        public void SearchTvDbId()
        {
            string fetchUri = "http://www.thetvdb.com/api/GetSeries.php?seriesname=" + HttpUtility.UrlEncode(Title);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(fetchUri);
            req.BeginGetResponse(delegate(IAsyncResult iar)
            {
                try
                {
                    XElement Cache;
                    using (WebResponse resp = req.EndGetResponse(iar))
                        Cache = XElement.Load(resp.GetResponseStream());
                    string candidat = string.Empty;
                    // Starts at the largest int so the first candidate with a parseable date
                    // always replaces it.
                    int ecartDate = Int32.MaxValue;
                    foreach (XElement elem in Cache.Elements("Series"))
                    {
                        if (string.Compare(elem.Element("SeriesName").Value,0,Title,0,Title.Length, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            try
                            {
                                int diffdate = Math.Abs((DateTime.Parse(elem.Element("FirstAired").Value) - this.Start).Days);
                                if (diffdate < ecartDate)
                                {
                                    ecartDate = diffdate;
                                    candidat = elem.Element("seriesid").Value;
                                }
                            }
                            catch
                            {
                                if (string.IsNullOrEmpty(candidat))
                                {
                                    candidat = elem.Element("seriesid").Value;
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(candidat))
                    {
                        TvDbId = candidat;
                        // Fetching the fan-art background is chained here only when the main view
                        // model's AutoBackground option is on. Otherwise TvDbId is just stored.
                        if (ViewModelLocator.MainStatic.AutoBackground)
                        {
                            UpdateFromTvDb();
                        }
                    }
                }
                catch { }
            }, null);
        }
        public string Background { get; set; }
        /// <summary>
        /// Builds the brush each time it is read. A Background starting with '/' is loaded from
        /// isolated storage. Any other value is treated as an image URL served through ImageCache.
        /// If the file is missing, the load fails or the image is not cached yet, the application's
        /// default "Background" resource is returned instead.
        /// </summary>
        public ImageBrush BackgroundBrush
        {
            get
            {
                var bg = Background;
                if (!string.IsNullOrEmpty(bg))
                {
                    if (bg.StartsWith("/"))
                    {
                        try
                        {
                            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                if (isoStore.FileExists(bg))
                                {
                                    using (IsolatedStorageFileStream isoStream = isoStore.OpenFile(bg, FileMode.Open))
                                    {
                                        BitmapImage bm = new BitmapImage();
                                        bm.SetSource(isoStream);
                                        return new ImageBrush() { ImageSource = bm, Stretch = Stretch.UniformToFill, AlignmentY = AlignmentY.Top };
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        if (ImageCache.IsInCache(bg))
                        {
                            return new ImageBrush() { ImageSource = ImageCache.GetImage(bg, bg, null, true), Stretch = Stretch.UniformToFill, AlignmentY = AlignmentY.Top };
                        }
                        // Starts caching the image and returns the default brush for now. When the
                        // download succeeds, the callback raises BackgroundBrush on the UI thread,
                        // which makes bindings read this getter again and take the cached branch.
                        ImageCache.GetImage(bg, bg, delegate(bool b) { if (b) Deployment.Current.Dispatcher.BeginInvoke(delegate { RaisePropertyChanged("BackgroundBrush"); ViewModelLocator.MainStatic.BackgroundChanged(this); }); }, true);
                    }
                }
                return new ImageBrush() { ImageSource = Application.Current.Resources["Background"] as BitmapImage };
            }
        }
        /// <summary>
        /// Fetches the series record for TvDbId and points Background at its fan-art URL.
        /// Notification is marshalled to the UI thread because the brush must be created there.
        /// Missing elements or network errors are swallowed, leaving Background unchanged.
        /// </summary>
        private void UpdateFromTvDb()
        {
            string fetchUri = string.Format("http://www.thetvdb.com/api/YOUR_TVDB_API_KEY/series/{0}/en.xml", TvDbId);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(fetchUri);
            req.BeginGetResponse(delegate(IAsyncResult iar)
            {
                try
                {
                    XElement xml;
                    using (WebResponse resp = req.EndGetResponse(iar))
                    using (TextReader tr = new StreamReader(resp.GetResponseStream()))
                        xml = XElement.Parse(tr.ReadToEnd());
                    var series = xml.Element("Series");
                    Background = @"http://thetvdb.com/banners/" + series.Element("fanart").Value;
                    Deployment.Current.Dispatcher.BeginInvoke(delegate { RaisePropertyChanged("BackgroundBrush"); ViewModelLocator.MainStatic.BackgroundChanged(this);
                    });
                }
                catch { }
            }, null);
        }
        /// <summary>
        /// Mise a jour des episodes avec TVRage
        /// </summary>
        public void Update(Action callback = null)
        {
            string fetchUri = string.Format("http://services.tvrage.com/myfeeds/episode_list.php?key=YOUR_TVRAGE_API_KEY&sid={0}", Id);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(fetchUri);
            req.BeginGetResponse(delegate(IAsyncResult iar)
            {
                try
                {
                    XElement Cache;
                    using (WebResponse resp = req.EndGetResponse(iar))
                    using (TextReader tr = new StreamReader(resp.GetResponseStream()))
                        Cache = XElement.Parse(tr.ReadToEnd());

                    var episodelist = Cache.Element("Episodelist");
                    if (episodelist != null)
                    {
                        // Total season count is read only when an episode list exists. A missing
                        // element throws and aborts the whole update, and the callback is then not
                        // called.
                        SeasonNbr = Int32.Parse(Cache.Element("totalseasons").Value);
                        List<Episode> newListEpisodes = new List<Episode>();
                        // Old episodes are keyed by their overall episode number (epnum), not by
                        // season and number. If two share a number, the later one overwrites the
                        // earlier.
                        Dictionary<int, Episode> oldepisode = new Dictionary<int, Episode>();
                        if (Episodes != null)
                            foreach (Episode e in Episodes)
                            {
                                oldepisode[e.EpisodeNbr] = e;
                            }
                        foreach (var season in episodelist.Elements("Season"))
                        {
                            int snb = Int32.Parse(season.Attribute("no").Value);
                            foreach (var episode in season.Elements("episode"))
                            {
                                int enb = Int32.Parse(episode.Element("epnum").Value);
                                // Entries with overall number 0 are skipped, so they never appear
                                // in the list.
                                if (enb == 0) continue;
                                Episode oe = oldepisode.ContainsKey(enb) ? oldepisode[enb] : null;

                                DateTime d;
                                // A date the user marked as right (RightDiffusion) is kept over
                                // the feed's date. An unparseable airdate becomes
                                // DateTime.MaxValue, so the episode counts as not yet aired in
                                // UnSeenNbr.
                                if (oe != null && oe.RightDiffusion)
                                    d = oe.Diffusion;
                                else if (!DateTime.TryParse(episode.Element("airdate").Value, out d))
                                {
                                    d = DateTime.MaxValue;
                                }
                                try
                                {
                                    Episode newe;
                                    if (oe != null)
                                    {
                                        // Known episodes take fresh feed data but keep the user's
                                        // seen flag, recap, date override and personal rating.
                                        // Rating is parsed with '.' as the decimal separator
                                        // whatever the phone's culture, and is NaN when absent.
                                        newe = new Episode// Episode toutes valeurs non recuperable dans le flux serialiser
                                        {
                                            Season = snb,
                                            EpisodeNbr = enb,
                                            SeasonNum = Int32.Parse(episode.Element("seasonnum").Value),
                                            Title = episode.Element("title").Value,
                                            Rating = episode.Element("rating") == null ? float.NaN : float.Parse(episode.Element("rating").Value, new NumberFormatInfo { NumberDecimalSeparator = "." }),
                                            Thumb = episode.Element("screencap") != null ? episode.Element("screencap").Value : null,
                                            Uri = episode.Element("link").Value,
                                            Diffusion = d,
                                            Description = episode.Element("summary") == null ? "" : episode.Element("summary").Value,
                                            seen = oe.Seen,
                                            Recap = oe.Recap,
                                            RightDiffusion = oe.RightDiffusion,
                                            MyRating = oe.MyRating,
                                            TvShow = this
                                        };
                                    }
                                    else
                                    {
                                        // New episodes start with MyRating -1, which stands for
                                        // "not rated yet". Any episode missing a required element
                                        // (seasonnum, title, link) throws and is dropped by the
                                        // catch, without affecting the others.
                                        newe = new Episode// Episode toutes valeurs non recuperable dans le flux serialiser
                                        {
                                            Season = snb,
                                            EpisodeNbr = enb,
                                            SeasonNum = Int32.Parse(episode.Element("seasonnum").Value),
                                            Title = episode.Element("title").Value,
                                            Rating = episode.Element("rating") == null ? float.NaN : float.Parse(episode.Element("rating").Value, new NumberFormatInfo { NumberDecimalSeparator = "." }),
                                            Thumb = episode.Element("screencap") != null ? episode.Element("screencap").Value : null,
                                            Uri = episode.Element("link").Value,
                                            Diffusion = d,
                                            Description = episode.Element("summary") == null ? "" : episode.Element("summary").Value,
                                            MyRating = -1,
                                            TvShow = this
                                        };
                                    }
                                    // Inserting at the front reverses the feed order. A feed
                                    // listed oldest-first gives a newest-first list, which GetSave
                                    // and SetDiffusion depend on.
                                    newListEpisodes.Insert(0, newe);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        LastUpdate = DateTime.Now;
                        // The series database id is looked up only once per show. Later updates
                        // reuse the stored TvDbId.
                        if (string.IsNullOrEmpty(TvDbId))
                            SearchTvDbId();
                        // Replacing the list, resetting the unseen caches and broadcasting
                        // "TVShowUpdated" all happen on the UI thread, so bound views never see a
                        // half-built list.
                        Deployment.Current.Dispatcher.BeginInvoke(delegate
                        {
                            Episodes = newListEpisodes;
                            UpdateUnSeen();
                            Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage("TVShowUpdated"));
                        });
                    }
                    if (callback != null)
                    {
                        Deployment.Current.Dispatcher.BeginInvoke(callback);
                    }
                }
                catch (Exception)
                {
                }
            }, null);
            // Update subtitle Id
            if (string.IsNullOrEmpty(SubId))
            {
                var providerPresenter = SubtitlePresenter.GetInstance();
                SubId = providerPresenter.Search(Title);
            }
        }
        /// <summary>
        /// Image path built from Country. With Country "US" it gives "/Flags/US.png".
        /// </summary>
        public string Flag { get { return "/Flags/" + Country + ".png"; } }
        /// <summary>
        /// Returns a placeholder immediately with IsCreatingObject set, so UnSeenNbrStr shows the
        /// loading text. The callback fires later, after FirstInit has filled in the details.
        /// </summary>
        static internal TVShow FromId(string id, string title, Action<TVShow> callback)
        {
            TVShow tvs = new TVShow { Id = id, Title = title, IsCreatingObject = true };
            tvs.FirstInit(callback);
            return tvs;
        }

        /// <summary>
        /// Downloads the show-info record for Id and fills the fields through ParseXElem. On a
        /// download error or a parse failure, the callback is never invoked and IsCreatingObject
        /// stays true.
        /// </summary>
        public void FirstInit(Action<TVShow> callback)
        {
            WebClient wc = new WebClient();
            wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(delegate(object sender, DownloadStringCompletedEventArgs e)
            {
                if (e.Error != null) return;
                try
                {
                    // Alimente les episodes
                    var xels = XElement.Parse(e.Result);
                    ParseXElem(xels);
                    IsCreatingObject = false;
                    callback(this);
                }
                catch { }
            });
            // fetch showinfo
            string fetchUri = string.Format("http://services.tvrage.com/myfeeds/showinfo.php?key=YOUR_TVRAGE_API_KEY&sid={0}", Id);
            wc.DownloadStringAsync(new Uri(fetchUri, UriKind.Absolute));
        }
        /// <summary>
        /// Copies show-info fields into this object and raises change notifications for the title
        /// and thumbnail. showid, showname, status, origin_country, startdate and ended are
        /// required: a missing one throws a NullReferenceException to the caller. An unparseable
        /// date leaves default(DateTime). Country comes from the network element's country
        /// attribute, and a missing attribute also throws.
        /// </summary>
        internal void ParseXElem(XElement Cache)
        {
            Id = Cache.Element("showid").Value;
            Title = Cache.Element("showname").Value;
            RaisePropertyChanged("Title");
            RaisePropertyChanged("TitleUpper");
            Thumb = Cache.Element("image") == null ? "" : Cache.Element("image").Value;
            RaisePropertyChanged("Thumb");
            Status = Cache.Element("status").Value;
            OriginCountry = Cache.Element("origin_country").Value;
            DateTime date;
            DateTime.TryParse(Cache.Element("startdate").Value, out date);
            Start = date;
            DateTime.TryParse(Cache.Element("ended").Value, out date);
            End = date;
            Runtime = Cache.Element("runtime") != null ? Int32.Parse(Cache.Element("runtime").Value) : 0;
            Network = Cache.Element("network") == null ? "" : Cache.Element("network").Value;
            Country = Cache.Element("network") == null ? "" : Cache.Element("network").Attribute("country").Value;
            Description = Cache.Element("summary") == null ? "" : Cache.Element("summary").Value.Trim();
        }
        /// <summary>
        /// Cached count of episodes not marked seen whose date falls before midnight at the start
        /// of tomorrow, so episodes airing today count. Episodes with the MaxValue placeholder date
        /// never count.
        /// </summary>
        [XmlIgnore]
        public int UnSeenNbr
        {
            get
            {
                if (unSeenNbr == Int32.MinValue)
                    unSeenNbr = Episodes.Count(epi => !epi.Seen && epi.Diffusion < DateTime.Now.AddDays(1).Date);
                return unSeenNbr;
            }
        }

        #endregion Attributs
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the handler to a local first, so a subscriber detaching between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        internal virtual void RaisePropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        /// <summary>
        /// Clears both lazy caches and notifies all three dependent properties, so the next binding
        /// read recomputes them. Call this after any change to Episodes or to seen flags.
        /// </summary>
        internal void UpdateUnSeen()
        {
            firstUnSeenEpisode = null;
            unSeenNbr = Int32.MinValue;
            RaisePropertyChanged("UnSeenNbr");
            RaisePropertyChanged("UnSeenNbrStr");
            RaisePropertyChanged("FirstUnSeenEpisode");
        }

        /// <summary>
        /// Marks only episodes that have already aired, leaving future ones unseen. It sets the
        /// backing field directly, then refreshes the cached counters once at the end.
        /// </summary>
        internal void MarkAllSeen()
        {
            foreach (var episode in Episodes.Where(e => e.HasBeenDiffused && !e.Seen))
            {
                episode.seen = true;
            }
            UpdateUnSeen();
        }
        /// <summary>
        /// Empty when Runtime is 0, which is what ParseXElem stores when no runtime was given, so
        /// the label disappears rather than showing zero.
        /// </summary>
        [XmlIgnore]
        public string RuntimeStr
        {
            get
            {
                if (Runtime == 0)
                    return "";
                return string.Format(AppResources.Runtime, Runtime);
            }
        }
        [XmlIgnore]
        public string NetworkStr
        {
            get
            {
                return string.Format(AppResources.Network, Network);
            }
        }
        /// <summary>
        /// Loading text while IsCreatingObject is set. Otherwise there are separate resource
        /// strings for zero, one and many unseen, and only the last one is formatted with the
        /// count.
        /// </summary>
        [XmlIgnore]
        public string UnSeenNbrStr
        {
            get
            {
                if (IsCreatingObject)
                    return AppResources.DataLoading;
                switch (UnSeenNbr)
                {
                    case 0:
                        return AppResources.AllSeen;
                    case 1:
                        return AppResources.OneUnseen;
                    default:
                        return string.Format(AppResources.ManyUnseen, UnSeenNbr);
                }
            }
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// Reads the attributes in the format WriteXml writes, with dates stored as tick counts. In
        /// the try block, Boolean.Parse throws when "to" or "ic" is absent, and the catch keeps the
        /// remaining values at their defaults. Episodes are appended to the existing list, which is
        /// empty on a fresh object.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Id = reader["id"];
            Title = reader["ti"];
            Thumb = reader["th"];
            Start = new DateTime(Int64.Parse(reader["sa"]));
            End = new DateTime(Int64.Parse(reader["en"]));
            OriginCountry = reader["oc"];
            Status = reader["st"];
            Runtime = Int32.Parse(reader["ru"]);
            Network = reader["ne"];
            Country = reader["co"];
            SeasonNbr = Int32.Parse(reader["sn"]);
            DecalageDay = Int32.Parse(reader["dd"]);
            SubId = reader["si"];
            Description = reader["desc"];
            LastUpdate = new DateTime(Int64.Parse(reader["lu"]));
            try
            {
                TvDbId = reader["tv"];
                Background = reader["bg"];
                ToastActived = Boolean.Parse(reader["to"]);
                IsCreatingObject = Boolean.Parse(reader["ic"]);
            }
            catch { }

            if (reader.ReadToDescendant("Eps"))
            {
                if (reader.ReadToDescendant("Ep"))
                {
                    // The loop advances only because each Episode.ReadXml moves the reader past
                    // its own Ep element. The first Skip then leaves Eps, and the last one leaves
                    // the show element.
                    while (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == "Ep")
                    {
                        Episode epi = new Episode();
                        epi.ReadXml(reader);
                        episodes.Add(epi);
                    }
                }
                reader.Skip(); // fin du tag Eps
            }
            reader.Skip();
        }

        /// <summary>
        /// Writes every persisted value as an attribute on the current element, then one Ep child
        /// per episode inside Eps. The attribute names must stay in step with ReadXml.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("id", Id);
            writer.WriteAttributeString("ti", Title);
            writer.WriteAttributeString("th", Thumb);
            writer.WriteAttributeString("sa", Start.Ticks.ToString());
            writer.WriteAttributeString("en", End.Ticks.ToString());
            writer.WriteAttributeString("oc", OriginCountry);
            writer.WriteAttributeString("st", Status);
            writer.WriteAttributeString("ru", Runtime.ToString());
            writer.WriteAttributeString("ne", Network);
            writer.WriteAttributeString("co", Country);
            writer.WriteAttributeString("sn", SeasonNbr.ToString());
            writer.WriteAttributeString("dd", DecalageDay.ToString());
            writer.WriteAttributeString("si", SubId);
            writer.WriteAttributeString("desc", Description);
            writer.WriteAttributeString("lu", LastUpdate.Ticks.ToString());
            writer.WriteAttributeString("tv", TvDbId);
            writer.WriteAttributeString("bg", Background);
            writer.WriteAttributeString("to", ToastActived.ToString());
            writer.WriteAttributeString("ic", IsCreatingObject.ToString());
            writer.WriteStartElement("Eps");
            foreach (Episode e in episodes)
            {
                writer.WriteStartElement("Ep");
                e.WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Sets a new background path or URL and notifies both the bound brush and the main view
        /// model, the same way the asynchronous fan-art callbacks do.
        /// </summary>
        internal void ChangeBackground(string filepath)
        {
            Background = filepath;
            RaisePropertyChanged("BackgroundBrush");
            ViewModelLocator.MainStatic.BackgroundChanged(this);
        }
        private List<ImageLink> backgroundPossibility;
        /// <summary>
        /// Loads the list of possible backgrounds from the series database. It returns without
        /// doing anything while the show is still being created or once the list exists. With no
        /// TvDbId yet, it only starts the id search, so the list is requested again on a later read
        /// of BackgroundPossibility. Banners without a thumbnail path are left out.
        /// </summary>
        protected void DownloadBackgroundPossibility()
        {
            if (IsCreatingObject)
                return;
            if (string.IsNullOrEmpty(TvDbId))
            {
                SearchTvDbId();
                return;
            }
            if (backgroundPossibility != null)
                return;
            string fetchUri = string.Format("http://thetvdb.com/api/YOUR_TVDB_API_KEY/series/{0}/banners.xml", TvDbId);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(fetchUri);
            req.BeginGetResponse(delegate(IAsyncResult iar)
            {
                try
                {
                    XElement bannierDoc;
                    using (WebResponse resp = req.EndGetResponse(iar))
                        bannierDoc = XElement.Load(resp.GetResponseStream());
                    var imagesbackground = new List<ImageLink>();
                    foreach (var ele in bannierDoc.Elements("Banner"))
                    {
                        if (ele.Element("ThumbnailPath") != null)
                            imagesbackground.Add(new ImageLink { Thumb = @"http://thetvdb.com/banners/" + ele.Element("ThumbnailPath").Value, Image = @"http://thetvdb.com/banners/" + ele.Element("BannerPath").Value });
                    }
                    Deployment.Current.Dispatcher.BeginInvoke(delegate { BackgroundPossibility = imagesbackground; });
                }
                catch { }
            }, null);
        }
        /// <summary>
        /// Lazy accessor: the first read returns null and starts the download. The setter, called
        /// on the UI thread when the download completes, raises a change so bindings read the
        /// filled list.
        /// </summary>
        public List<ImageLink> BackgroundPossibility
        {
            get
            {
                if (backgroundPossibility != null)
                    return backgroundPossibility;
                DownloadBackgroundPossibility();
                return null;
            }
            set
            {
                backgroundPossibility = value;
                RaisePropertyChanged("BackgroundPossibility");
            }
        }
        private Episode firstUnSeenEpisode;
        /// <summary>
        /// The last unseen entry in the newest-first list, which is the oldest unseen episode. The
        /// value is cached until UpdateUnSeen. When every episode is seen, the null result is
        /// recomputed on each read.
        /// </summary>
        public Episode FirstUnSeenEpisode {
            get
            {
                if (firstUnSeenEpisode == null)
                {
                    firstUnSeenEpisode = Episodes.LastOrDefault(e => !e.Seen);
                }
                return firstUnSeenEpisode;
            }
        }


        public string GetSave()
        {
            string save = "";
            var lastseen = episodes.FirstOrDefault(epi => epi.Seen);
            if (lastseen == null)
            {
                save = "$";
            }
            else if (episodes.FirstOrDefault(epi => epi.Diffusion < lastseen.Diffusion && !epi.Seen) == null)
            {
                save = "@" + (episodes.Count() - episodes.IndexOf(lastseen) - 1);
            }
            else
            {
                // Flags are taken newest to oldest by date, the leading run of unseen ones is
                // dropped, and the rest are reversed to oldest-first. A set of 10 flags packs into
                // (10 + 7) / 8 = 2 bytes.
                BitArray b = new BitArray( // DateStr Smallest to biggest
                       (from epi in (from epi in episodes orderby epi.Diffusion descending select epi) // DateStr Biggest to smallest
                             select epi.seen).SkipWhile(epi => !epi).Reverse().ToArray());
                byte[] bytes = new byte[(b.Count + 7) / 8];
                b.CopyTo(bytes, 0);
                save = Convert.ToBase64String(bytes);
            }
            return Id + "|" + save;
        }

        internal int SetDiffusion(string diffusion)
        {
            if (diffusion.StartsWith("$"))
            {
                episodes.ForEach(e => e.seen = false);
            }
            else if (diffusion.StartsWith("@"))
            {
                int nbseennotlasted;
                if (!Int32.TryParse(diffusion.Substring(1), out nbseennotlasted))
                    return -1;

                if (nbseennotlasted >= episodes.Count)
                    return -1;
                int nbnotseen = episodes.Count - nbseennotlasted - 1;
                for (int i = 0; i < nbnotseen; i++)
                {
                    episodes[i].seen = false;
                }
                for (int i = nbnotseen; i < episodes.Count; i++)
                {
                    episodes[i].seen = true;
                }
            }
            else
            {
                byte[] res = Convert.FromBase64String(diffusion);
                BitArray ba = new BitArray(res);
                // A BitArray built from bytes always has a multiple of 8 bits, so up to 7 padding
                // bits are tolerated. Two bytes (16 bits) are accepted for 9 or more episodes. Bit
                // 0 maps to the last list entry, the oldest one, matching the oldest-first packing
                // in GetSave.
                if (episodes.Count < ba.Count - 7)
                    return -1;
                for (int i = 0; i < ba.Count && i < episodes.Count; i++)
                {
                    episodes[episodes.Count - 1 - i].Seen = ba[i];
                }
            }
            UpdateUnSeen();
            return 0;
        }

        /// <summary>
        /// Drops parenthesised suffixes, then counts spaces. No space returns the title unchanged,
        /// and one space removes it. With more spaces, the words are joined if that yields at most
        /// 12 characters; otherwise the upper-cased initials are returned. For example, "Alpha Beta
        /// Gamma Delta" joins to 19 characters and so becomes "ABGD".
        /// </summary>
        internal string GetShortName()
        {
            Regex regName = new Regex(@"\s+\(.*?\)");
            string cleanedTitle = regName.Replace(Title,delegate(Match s) { return  ""; });
            int nbspace = cleanedTitle.Count(c=>c==' ');
            switch (nbspace)
            {
                case 0:
                    return cleanedTitle;
                case 1:
                    return cleanedTitle.Replace(" ", "");
                default:
                    string res = cleanedTitle.Replace(" ", "");
                    if (res.Length <= 12)
                        return res;
                    string[] ss = cleanedTitle.Split(' ');
                    return ss.Select(s => s[0].ToString()).Aggregate((a, b) => a + b).ToUpper();
            }
        }
    }

}
