/*
 * Holds a list of TV show names with their subtitle-site ids, cached in isolated storage for up to
 * 15 days and otherwise downloaded again. GetInstance returns the singleton, restores it from the
 * saved XML file, or creates a new one whose LoadSubtitleList starts an asynchronous download. The
 * list fills later in the download callback, which then posts a subtitleDbUpdated message. Save
 * writes the object back only after a download found more than 50 shows, and Search maps a title
 * to its id.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Linq;
using TVShow.Resources;
using GalaSoft.MvvmLight.Messaging;

namespace TVShow
{
    public class SubtitlePresenter
    {
        public DateTime Creation { get; set; }
        public List<SubtitleTVShow> SubtitleTVShows { get; set; }

        /// <summary>
        /// Maps language codes to display names; both br and pt map to the Portuguese name.
        /// </summary>
        public static Dictionary<string, string> Lang = new Dictionary<string, string> { 
            {"fr", AppResources.LangFrench},
            {"en", AppResources.LangEnglish},
            {"gr", AppResources.LangGreek},
            {"es", AppResources.LangSpanish},
            {"br", AppResources.LangPortuguese},
            {"pl", AppResources.LangPolish},
            {"ru", AppResources.LangRussian},
            {"hu", AppResources.LangHungarian},
            {"it", AppResources.LangItalian},
            {"pt", AppResources.LangPortuguese},
            {"tr", AppResources.LangTurkish},
            {"bg", AppResources.LangBulgarian},
            {"de", AppResources.LangGerman},
            {"ro", AppResources.LangRomanian},
            {"nl", AppResources.LangDutch},
            {"ar", AppResources.LangArabic},
            {"ko", AppResources.LangKorean},
            {"ua", AppResources.LangUkrainian}
        };

        /// <summary>
        /// Private, so XmlSerializer neither writes nor restores it: an instance loaded from file
        /// starts false, and Save does nothing until a fresh download sets it.
        /// </summary>
        private bool needSave;

        /// <summary>
        /// XmlSerializer writes the public Creation and SubtitleTVShows properties; any
        /// serialization error is swallowed.
        /// </summary>
        public void Save()
        {
            if (!needSave)
                return;

            using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var writter = isoStore.CreateFile("subtitles.dat"))
                {
                    try
                    {
                        var serializer = new XmlSerializer(typeof(SubtitlePresenter));
                        serializer.Serialize(writter, this);
                    }
                    catch
                    {

                    }
                }
            }
        }

        #region Singleton

        private static SubtitlePresenter instance = null;
        private static object lockObject = new object();

        public static SubtitlePresenter GetInstance()
        {
            if (instance != null)
                return instance;

            lock (lockObject)
            {
                using (var isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists("subtitles.dat"))
                    {
                        try
                        {
                            using (var reader = isoStore.OpenFile("subtitles.dat", FileMode.Open))
                            {
                                var serializer = new XmlSerializer(typeof(SubtitlePresenter));
                                var o = serializer.Deserialize(reader);
                                instance = o as SubtitlePresenter;
                                if (instance != null)
                                {
                                    // A saved list 10 days old is reused; one 16 days old falls
                                    // through, and a new instance replaces the one just read.
                                    if ((DateTime.Now - instance.Creation).TotalDays <= 15)
                                    {
                                        return instance;
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }
                }
                // Reached when the file is missing, unreadable or expired. The returned instance
                // has an empty list until the download callback runs.
                instance = new SubtitlePresenter();                
                instance.LoadSubtitleList();
                return instance;
            }
        }

        /// <summary>
        /// The response is parsed only when the download succeeded; on error the list stays empty,
        /// Creation keeps its default value and no message is sent.
        /// </summary>
        private void LoadSubtitleList()
        {
            SubtitleTVShows = new List<TVShow.SubtitleTVShow>();
            WebClient client = new WebClient();
            client.DownloadStringCompleted += (sender, er) => 
            { 
                if (er.Error == null)
                {
                    // Each link to a page named tvshow-<id>-<n>.html with a bold show name yields
                    // one entry; names are trimmed and upper-cased so Search can compare them
                    // directly.
                    Regex regex = new Regex(@"<a\shref=""tvshow-(?<id>\d+)-\d+\.html""><b>(?<name>[^<]+)</b></a>");
                    foreach (Match match in regex.Matches(er.Result))
                    {
                        SubtitleTVShows.Add(new SubtitleTVShow() { Id = match.Groups["id"].Value, TVShow = match.Groups["name"].Value.Trim().ToUpper() });
                    }
                    // A result of 50 or fewer shows is not worth caching, so Save will skip it.
                    needSave = SubtitleTVShows.Count > 50;
                    Creation = DateTime.Now;
                    Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage("subtitleDbUpdated"));
                }
            };
            client.DownloadStringAsync(new Uri("http://www.tvsubtitles.net/tvshows.html"));
        }

        #endregion

        /// <summary>
        /// An exact match on the trimmed, upper-cased term wins; otherwise the first show whose
        /// name starts with it. For example, "lost " becomes "LOST" and matches LOST exactly or
        /// else a longer name such as LOST GIRL. Returns null when neither finds a show, including
        /// while the download is still pending.
        /// </summary>
        internal string Search(string search)
        {
            string searchterm = search.Trim().ToUpper();
            var result = SubtitleTVShows.FirstOrDefault((sub) => { return sub.TVShow == searchterm; });
            if (result != null)
                return result.Id;
            result = SubtitleTVShows.FirstOrDefault((sub) => { return sub.TVShow.StartsWith(searchterm); });
            if (result != null)
                return result.Id;
            return null;
        }
    }

    public class SubtitleTVShow
    {
        public string Id { get; set; }
        public string TVShow { get; set; }
    }
}
