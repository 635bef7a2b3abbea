/*
 * Models one TV episode for a data-bound UI. It holds the schedule, rating and viewing state, and
 * builds display labels and dates from those values, from settings on the main view model and from
 * the owning show, raising change notifications so bindings refresh. Storage goes through a custom
 * XML reader and writer that put every value in a short-named attribute, with dates as tick counts
 * and the rating as hundredths. DownloadData starts asynchronous page downloads whose handlers
 * parse HTML with regular expressions and fill Rating, Recap, Images, SubId and Subtitles. The
 * subtitle chain resolves SubId first and then calls UpdateSubtitles.
 */
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Net;
using TVShow.ViewModels;
using TVShow.Resources;
using System.Collections.ObjectModel;
using System.Linq;

namespace TVShow.Models
{
    public class Episode : INotifyPropertyChanged, IXmlSerializable
    {

        #region properties
        /// <summary>
        /// Backing field for Seen. Writing it directly, as SetSeenWithoutTVUpdate does, skips the
        /// owning show's unseen recount.
        /// </summary>
        [XmlIgnore]
        public bool seen = false;

        [XmlAttribute(AttributeName = "ti")]
        public string Title { get; set; }

        [XmlAttribute(AttributeName = "sa")]
        public int Season { get; set; }

        [XmlAttribute(AttributeName = "ep")]
        public int EpisodeNbr { get; set; }

        [XmlAttribute(AttributeName = "di")]
        public DateTime Diffusion { get; set; }

        [XmlAttribute(AttributeName = "rd")]
        public bool RightDiffusion { get; set; }

        /// <summary>
        /// Labels, UniqueId and the subtitle row lookup all pair this value with Season; EpisodeNbr
        /// takes no part in them.
        /// </summary>
        [XmlAttribute(AttributeName = "sn")]
        public int SeasonNum { get; set; }

        [XmlAttribute(AttributeName = "rt")]
        public float Rating { get; set; }

        [XmlAttribute(AttributeName = "th")]
        public string Thumb { get; set; }

        [XmlAttribute(AttributeName = "ur")]
        public string Uri { get; set; }

        [XmlAttribute(AttributeName = "mr")]
        public int MyRating { get; set; }

        /// <summary>
        /// Not stored in XML, so after loading it stays 0 until a DownloadData rating response sets
        /// it.
        /// </summary>
        [XmlIgnore]
        public int RatingNbrPerson { get; set; }

        [XmlAttribute(AttributeName = "su")]
        public string SubId { get; set; }

        [XmlAttribute(AttributeName = "se")]
        public bool Seen
        {
            get
            {
                return seen;
            }
            // Notifies bindings, then asks the owning show to recount unseen episodes; while
            // TvShow is null only the notification fires.
            set
            {
                seen = value;
                RaisePropertyChanged("Seen");
                if (TvShow != null)
                    TvShow.UpdateUnSeen();
            }
        }

        [XmlAttribute(AttributeName = "desc")]
        public string Description { get; set; }

        [XmlIgnore]
        public ObservableCollection<ImageLink> Images { get; set; }

        #endregion

        public Episode()
        {
            // Images must exist before the recap handler appends to it and before ImageAvailable
            // reads its Count.
            Images = new ObservableCollection<ImageLink>();
        }

        [XmlIgnore]
        public string TitleUpper
        {
            get
            {
                // Title must be non-null here, since ToUpper is called on it directly.
                return Title.ToUpper();
            }
        }

        [XmlIgnore]
        public string EpisodeNumLabel
        {
            get
            {
                // A global setting picks the format. With Season 2 and SeasonNum 5: 0 gives
                // "2x05", 1 "S02E05", 2 "2-05", and 3 the localized long format; any other value
                // yields null.
                switch (ViewModelLocator.MainStatic.EpisodeLabelType)
                {
                    case 0:
                        return String.Format("{0}x{1:00}", Season, SeasonNum);
                    case 1:
                        return String.Format("S{0:00}E{1:00}", Season, SeasonNum);
                    case 2:
                        return String.Format("{0}-{1:00}", Season, SeasonNum);
                    case 3:
                        return String.Format(AppResources.EpisodeLongFormat, Season, SeasonNum);
                }
                return null;
            }
        }

        [XmlIgnore]
        public int UniqueId
        {
            get
            {
                // Packs season and number into one int, e.g. Season 3 and SeasonNum 12 give 30012;
                // values stay distinct only while SeasonNum is below 10000.
                return this.Season * 10000 + this.SeasonNum;
            }
        }

        [XmlIgnore]
        public string EpisodeShortNumLabel
        {
            get
            {
                // Same as EpisodeNumLabel, except that setting 3 uses the compact S00E00 form
                // instead of the long text.
                switch (ViewModelLocator.MainStatic.EpisodeLabelType)
                {
                    case 0:
                        return String.Format("{0}x{1:00}", Season, SeasonNum);
                    case 1:
                    case 3:
                        return String.Format("S{0:00}E{1:00}", Season, SeasonNum);
                    case 2:
                        return String.Format("{0}-{1:00}", Season, SeasonNum);
                }
                return null;
            }
        }

        [XmlIgnore]
        public TVShow TvShow { get; set; }

        [XmlIgnore]
        public bool HasBeenDiffused
        {
            get
            {
                // Compares calendar dates of the raw Diffusion, not DiffusionComputed, so an
                // episode dated today counts as diffused whatever its hour.
                return Diffusion.Date <= DateTime.Now.Date;
            }
        }

        [XmlIgnore]
        public string VisibleThumb
        {
            get
            {
                // Falls back to the owning show's thumbnail, so TvShow must be set whenever Thumb
                // is empty.
                if (String.IsNullOrEmpty(Thumb))
                    return TvShow.Thumb;
                return Thumb;
            }
        }

        /// <summary>
        /// Updates the flag and notifies bindings but does not call TvShow.UpdateUnSeen, so the
        /// caller must refresh the show's unseen count itself.
        /// </summary>
        public void SetSeenWithoutTVUpdate(bool val)
        {
            seen = val;
            RaisePropertyChanged("Seen");
        }

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            // Copies the delegate to a local, so a handler removed between the null check and the
            // call cannot cause a null invocation.
            var o = PropertyChanged;
            if (o != null)
                o(this, new PropertyChangedEventArgs(propertyName));
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;


        #endregion

        /// <summary>
        /// Records the user's own vote and notifies; Rating is left unchanged.
        /// </summary>
        public void Vote(int vote)
        {
            MyRating = vote;
            RaisePropertyChanged("MyRating");
        }

        /// <summary>
        /// Returns as soon as the requests are started; the handlers run later and raise
        /// notifications. Uri must be absolute, or the System.Uri constructor throws before
        /// anything is sent.
        /// </summary>
        internal void DownloadData()
        {

            var webClient = new WebClient();
            webClient.DownloadStringCompleted += (sender, e) =>
            {

                if (e.Error != null)
                    return;

                // From text such as "8.5/10 (120 Votes" this captures note 8.5 and participant
                // 120.
                var regex = new Regex(@"(?<note>\d+(\.\d+)?)/10\s\((?<participant>\d+)\sVote");
                Match match = regex.Match(e.Result);
                if (match.Success)
                {

                    // Fixes '.' as the decimal separator, so "7.25" parses as 7.25 whatever the
                    // device culture.
                    Rating = float.Parse(match.Groups["note"].Value, new NumberFormatInfo { NumberDecimalSeparator = "." });
                    RatingNbrPerson = int.Parse(match.Groups["participant"].Value);
                }
                else
                {
                    // When the page has no rating text, both values are reset to 0, replacing any
                    // rating loaded from storage.
                    Rating = RatingNbrPerson = 0;
                }
                RaisePropertyChanged("Rating");
                RaisePropertyChanged("RatingNbrPerson");
            };
            webClient.DownloadStringAsync(new System.Uri(Uri, UriKind.Absolute));

            // recapLoaded is set only inside the success handler, so a failed recap download is
            // attempted again on the next call.
            if (!recapLoaded)
            {
                var webClientRecap = new WebClient();
                webClientRecap.DownloadStringCompleted += (sender, e) =>
                {

                    if (e.Error != null)
                        return;

                    // Lazily captures everything from the synopsis div up to the first following
                    // link; (.|\n) lets the match span lines, since . alone stops at a newline.
                    var regex = new Regex(@"<div\s+class='show_synopsis'>(?<description>(.|\n)*?)<a href=");
                    Match match = regex.Match(e.Result);
                    if (match.Success)
                    {
                        var removeHtml = new Regex(@"<[^>]+>");
                        // Removes tags, decodes HTML entities, then strips leftover "&nbsp" text
                        // and trims whitespace.
                        Recap = HttpUtility.HtmlDecode(removeHtml.Replace(match.Groups["description"].Value, m => "")).Replace("&nbsp", "").Trim();
                    }
                    // The single-quoted src of each centered image becomes an ImageLink appended
                    // to the existing collection.
                    var regexImage = new Regex(@"<center><img.*?src='(?<thumb>[^']+)'");
                    var matchImages = regexImage.Matches(e.Result);
                    foreach (Match m in matchImages)
                    {
                        var l = new ImageLink { Thumb = m.Groups["thumb"].Value };
                        Images.Add(l);
                    }

                    // When the page yields no images, the episode's own thumbnail becomes the only
                    // image.
                    if (Images.Count == 0 && !String.IsNullOrEmpty(Thumb))
                        Images.Add(new ImageLink { Thumb = Thumb });

                    {
                        // ImageAvailable is announced only when at least one image exists.
                        if (Images.Count > 0)
                            RaisePropertyChanged("ImageAvailable");
                    }

                    recapLoaded = true;
                };
                webClientRecap.DownloadStringAsync(new System.Uri(Uri + "/recap", UriKind.Absolute));
            }

            // Tryout builds stop here: the rating and recap requests are already running, but no
            // subtitle request is made.
            if (AppVersion.IsTryout)
                return;

            // Without a stored SubId, the show's season page is fetched first. Its handler calls
            // UpdateSubtitles once the id is found, and the return keeps it from running with an
            // empty id.
            if (String.IsNullOrEmpty(SubId))
            {
                var webClientsub = new WebClient();
                webClientsub.DownloadStringCompleted += (sender, er) =>
                {
                    if (er.Error != null)
                        return;


                    // Matches the row labelled with Season and SeasonNum without zero padding,
                    // e.g. "2x5", and takes the episode id from the linked page's file name.
                    var regexsub = new Regex(String.Format(@"<td>{0}x{1}</td>\s+<td\s+align=left\s+style=""padding:\s+0\s+4px;""><a\s+href=""episode-(?<episodeId>[^\.]+)\.html", Season, SeasonNum));
                    var matchsub = regexsub.Match(er.Result);

                    if (matchsub.Success)
                    {
                        SubId = matchsub.Groups["episodeId"].Value;
                        UpdateSubtitles();
                    }
                };
                // Needs TvShow and its SubId to be set; the page address is built from the show's
                // id and Season.
                webClientsub.DownloadStringAsync(new System.Uri(String.Format(@"http://www.tvsubtitles.net/tvshow-{0}-{1}.html", TvShow.SubId, Season), UriKind.Absolute));
                return;
            }

            UpdateSubtitles();
        }

        /// <summary>
        /// Fetches the subtitle list for the current SubId and replaces Subtitles with the parsed
        /// result.
        /// </summary>
        private void UpdateSubtitles()
        {
            if (AppVersion.IsTryout)
                return;

            var webClientsubEpisode = new WebClient();
            webClientsubEpisode.DownloadStringCompleted += (sender, er) =>
            {
                if (er.Error != null)
                    return;
                var l = new List<Subtitle>();
                // Each match gives a subtitle id, the flag image name used as a language code, and
                // the subtitle's display name.
                var regexsubEpisode = new Regex(@"/subtitle-(?<id>\d+)\.html"">(.||\n)*?<img src=""images/flags/(?<lang>[^""]+)\.gif""(.||\n)*?align=absmiddle>(?<subName>[^<]+)</h5>");
                foreach (Match m in regexsubEpisode.Matches(er.Result))
                {
                    string lang = m.Groups["lang"].Value;
                    // Codes found in the presenter's map are replaced by the mapped name; unknown
                    // codes are kept as they are.
                    if (SubtitlePresenter.Lang.ContainsKey(lang))
                        lang = SubtitlePresenter.Lang[lang];

                    l.Add(new Subtitle { Title = m.Groups["subName"].Value, Lang = lang, Id = m.Groups["id"].Value });
                }
                // With no matches an empty list is assigned, which makes SubtitleAvailable false.
                Subtitles = l;
                RaisePropertyChanged("SubtitleAvailable");
            };
            webClientsubEpisode.DownloadStringAsync(new System.Uri(String.Format(@"http://www.tvsubtitles.net/episode-{0}.html", SubId), UriKind.Absolute));
        }

        private List<Subtitle> subtitles;
        private string recap;

        /// <summary>
        /// Because RSS does not provide all data we load the data from web page
        /// </summary>

        bool recapLoaded = false; // to update data only once
        /// <summary>
        /// The setter also raises SubtitleAvailable and SubtitlesByLang, because both are computed
        /// from this list.
        /// </summary>
        [XmlIgnore]
        public List<Subtitle> Subtitles
        {
            get { return subtitles; }
            set
            {
                subtitles = value;
                RaisePropertyChanged("SubtitleAvailable");
                RaisePropertyChanged("Subtitles");
                RaisePropertyChanged("SubtitlesByLang");
            }
        }
        [XmlIgnore]
        public List<Group<Subtitle>> SubtitlesByLang
        {
            get
            {
                if (Subtitles == null)
                    return null;

                // GroupBy keeps first-seen order, so subtitles in en, fr, en give two groups: en
                // with 2 items, then fr with 1.
                return Subtitles.GroupBy(sub => sub.Lang)
                     .Select(gsub => new Group<Subtitle>(gsub.Key, gsub)).ToList();
            }
        }

        [XmlIgnore]
        public string Recap
        {
            get
            {
                // A null or empty recap shows a localized placeholder instead.
                if (String.IsNullOrEmpty(recap))
                    return AppResources.NoRecapAvailable;
                return recap;
            }
            set
            {
                recap = value;
                RaisePropertyChanged("Recap");

            }
        }
        [XmlIgnore]
        public string DiffusionNetwork
        {
            get
            {
                if (RightDiffusion)
                {
                    // With a known air time, the text is the localized pattern filled with the
                    // computed time and the network; otherwise it is only the network. Both are
                    // upper-cased, and TvShow.Network must be non-null.
                    return String.Format(AppResources.DiffusionNetwork, DiffusionComputed.ToShortTimeString(), TvShow.Network).ToUpper();
                }
                else
                {
                    return (TvShow.Network).ToUpper();
                }

            }
        }
        [XmlIgnore]
        public bool ImageAvailable
        {
            get
            {
                return Images.Count > 0;
            }
        }
        [XmlIgnore]
        public bool SubtitleAvailable
        {
            get
            {
                if (Subtitles == null || Subtitles.Count == 0)
                    return false;
                return true;
            }
        }
        [XmlIgnore]
        public DateTime DiffusionComputed
        {
            get
            {
                // DateTime.MaxValue marks an unknown date and is returned unchanged, which also
                // keeps AddHours and AddDays from overflowing.
                if (Diffusion == DateTime.MaxValue)
                    return Diffusion;
                // US shows with a known time shift by the user's hour offset, e.g. 20:00 with
                // offset -6 gives 14:00. All others shift by the show's whole-day offset.
                if (RightDiffusion && TvShow.OriginCountry == "US")
                {
                    return Diffusion.AddHours(ViewModelLocator.MainStatic.PersonalOffset);
                }
                else
                {
                    return Diffusion.AddDays(TvShow.DecalageDay);
                }
            }
        }
        [XmlIgnore]
        public string DiffusionStr
        {
            get
            {
                // An unknown date shows as empty text; otherwise the long date uses the current
                // culture.
                if (Diffusion == DateTime.MaxValue)
                    return "";
                return DiffusionComputed.ToLongDateString();

            }
        }
        [XmlIgnore]
        public string DiffTime
        {
            get
            {
                // Tomorrow's episodes show only the time, or nothing when the time is unknown; any
                // other day shows the short date.
                DateTime now = DateTime.Now;
                DateTime tomorrow = now.Date;
                tomorrow = tomorrow.AddDays(1);
                if (tomorrow == DiffusionComputed.Date)
                {
                    if (RightDiffusion)
                    {
                        return DiffusionComputed.ToShortTimeString();
                    }
                    return "";
                }
                return DiffusionComputed.ToShortDateString();
            }
        }
        [XmlIgnore]
        public string DiffTimeOnlyIfFutur
        {
            get
            {
                // Shows the time only when it is known and the computed date is today or later.
                if (RightDiffusion)
                {
                    if (DiffusionComputed.Date >= DateTime.Now.Date)
                    {
                        return DiffusionComputed.ToShortTimeString();
                    }
                }
                return "";
            }
        }
        [XmlIgnore]
        public string CompleteDateDiff
        {
            get
            {
                // Unlike DiffusionComputed, any episode with a known time uses the personal hour
                // offset, whatever the show's country.
                if (Diffusion == DateTime.MaxValue)
                    return "";
                else if (RightDiffusion)
                {
                    DateTime diff = Diffusion.AddHours(ViewModelLocator.MainStatic.PersonalOffset);
                    return diff.ToShortDateString() + " - " + diff.ToShortTimeString();
                }
                else
                    return Diffusion.AddDays(TvShow.DecalageDay).ToShortDateString();
            }
        }



        #region IXmlSerializable
        /// <summary>
        /// No schema is needed, since XmlSerializer reads and writes this type through ReadXml and
        /// WriteXml, ignoring the member attributes.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads attributes of the current element, using "de" for Description to match WriteXml.
        /// Every numeric and boolean attribute must be present, because Parse throws on null. Seen
        /// goes through its setter, so UpdateUnSeen runs if TvShow is already set.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Title = reader["ti"];
            Season = int.Parse(reader["sa"]);
            EpisodeNbr = int.Parse(reader["ep"]);
            Diffusion = new DateTime(Int64.Parse(reader["di"]));
            RightDiffusion = bool.Parse(reader["rd"]);
            SeasonNum = int.Parse(reader["sn"]);
            // Stored as hundredths: "725" becomes 7.25.
            Rating = int.Parse(reader["rt"]) / 100f;
            Thumb = reader["th"];
            Uri = reader["ur"];
            SubId = reader["su"];
            Seen = bool.Parse(reader["se"]);
            Description = reader["de"];
            MyRating = int.Parse(reader["mr"]);
            // Moves past the whole element so the outer reader continues at the next sibling.
            reader.Skip();
        }

        /// <summary>
        /// Writes only attributes; XmlSerializer writes the enclosing element itself.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("ti", Title);
            writer.WriteAttributeString("sa", Season.ToString());
            writer.WriteAttributeString("ep", EpisodeNbr.ToString());
            // Ticks keep full precision and avoid culture-dependent date text, so MaxValue also
            // round-trips.
            writer.WriteAttributeString("di", Diffusion.Ticks.ToString());
            writer.WriteAttributeString("rd", RightDiffusion.ToString());
            writer.WriteAttributeString("sn", SeasonNum.ToString());
            // Truncates to hundredths: 7.256 is written as 725.
            writer.WriteAttributeString("rt", ((int)(Rating * 100)).ToString());
            writer.WriteAttributeString("th", Thumb);
            writer.WriteAttributeString("ur", Uri);
            writer.WriteAttributeString("su", SubId);

            writer.WriteAttributeString("se", Seen.ToString());
            writer.WriteAttributeString("de", Description);
            writer.WriteAttributeString("mr", MyRating.ToString());
        }

        #endregion

    }
}
