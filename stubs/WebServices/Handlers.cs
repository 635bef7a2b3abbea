// Part of the web services stand-in for TVShow: routing by host and path, and the stand-ins of TVRage (feeds and episode
// pages), TheTVDB, tvsubtitles.net, Trakt, Google Translate and the app's own servers (air times, push registration,
// comments, gif to jpeg, backups). What the app posts is kept in memory, per ServiceHost.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace WebServices
{
    internal sealed partial class Handlers
    {
        private static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        private readonly Data data = Data.Load();
        private readonly object gate = new object();
        private readonly List<Comment> postedComments = new List<Comment>();
        private readonly Dictionary<string, string> registrations = new Dictionary<string, string>();
        private readonly Dictionary<string, KeyValuePair<DateTime, string>> backups = new Dictionary<string, KeyValuePair<DateTime, string>>();
        private readonly List<Dictionary<string, object>> shouts = new List<Dictionary<string, object>>();
        private readonly List<Dictionary<string, object>> rates = new List<Dictionary<string, object>>();

        public Response Handle(Request r)
        {
            string host = r.Host.ToLowerInvariant();
            string path = r.Path;
            if (Regex.IsMatch(path, @"\.(jpe?g|png|gif)$", RegexOptions.IgnoreCase))
            {
                // Any path ending in a picture extension, on any host, is answered with a PNG
                // generated from the URL, sent as image/png even for .jpg or .gif names; the real
                // image servers sent their stored files and answered unknown paths with not found.
                return Response.Bytes(Data.Picture(r.Url), "image/png");
            }
            switch (host)
            {
                case "services.tvrage.com":
                    return TvRage(r);
                case "www.tvrage.com":
                case "tvrage.com":
                    return EpisodePage(r);
                case "www.thetvdb.com":
                case "thetvdb.com":
                    return TheTvDb(r);
                case "www.showtracker.example":
                    return ShowTracker(r);
                case "www.showhub.example":
                case "www.tvcomments.example":
                    return ShowHub(r);
                case "backup.example":
                    return Backup(r);
                case "www.tvsubtitles.net":
                    return Subtitles(r);
                case "api.trakt.tv":
                    return Trakt(r);
                case "translate.google.com":
                    return Translate(r);
                case "api.twitter.com":
                case "search.twitter.com":
                    return Twitter(r);
                case "www.facebook.com":
                case "m.facebook.com":
                case "graph.facebook.com":
                    return Facebook(r);
                case "m.youtube.com":
                case "www.youtube.com":
                    return Youtube(r);
            }
            return Feeds(r) ?? NotFound(r);
        }

        private static Response NotFound(Request r)
        {
            return Response.Text("not found: " + r.Url, 404);
        }

        /// <summary>Text or attribute value escaped for HTML; other characters left as they are.</summary>
        private static string Enc(string s)
        {
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        private static XElement El(string name, object value)
        {
            return new XElement(name, value);
        }

        // ---- TVRage: search.php, showinfo.php, episode_list.php

        private Response TvRage(Request r)
        {
            string page = r.Path.Substring(r.Path.LastIndexOf('/') + 1);
            if (page == "search.php" || page == "full_search.php")
            {
                return Response.Xml(new XElement("Results", data.Shows.Where(s => Data.Matches(s.Name, r["show"])).Select(s =>
                    new XElement("show", El("showid", s.Id), El("name", s.Name), El("link", s.Link), El("country", s.Country),
                        El("started", s.Started.Year), El("ended", s.Ended ? s.Finished.Year : 0), El("seasons", s.Seasons.Count),
                        El("status", s.Status), El("classification", s.Classification),
                        new XElement("genres", s.Genres.Select(g => El("genre", g)))))));
            }
            Show show = data.Show(r["sid"]);
            if (page == "showinfo.php")
            {
                if (show == null)
                {
                    return Response.Xml(new XElement("Showinfo"));
                }
                Episode next = show.Episodes.FirstOrDefault(e => e.Day >= 0) ?? show.Episodes.Last();
                return Response.Xml(new XElement("Showinfo", El("showid", show.Id), El("showname", show.Name), El("showlink", show.Link),
                    El("seasons", show.Seasons.Count), El("image", show.Image), El("started", show.Started.Year),
                    El("startdate", show.Started.ToString("MMM/dd/yyyy", inv)), El("ended", show.Ended ? show.Finished.ToString("MMM/dd/yyyy", inv) : ""),
                    El("origin_country", show.Country), El("status", show.Status), El("classification", show.Classification),
                    new XElement("genres", show.Genres.Select(g => El("genre", g))), El("runtime", show.Runtime),
                    new XElement("network", new XAttribute("country", show.Country), show.Network), El("airtime", show.Airtime),
                    El("airday", next.AirDate.DayOfWeek), El("timezone", "GMT" + show.Gmt.ToString("+0;-0") + " -DST"), El("summary", show.Description)));
            }
            if (page == "episode_list.php")
            {
                if (show == null)
                {
                    return Response.Xml(new XElement("Show"));
                }
                return Response.Xml(new XElement("Show", El("name", show.Name), El("totalseasons", show.Seasons.Count),
                    new XElement("Episodelist", show.Seasons.Select(season => new XElement("Season", new XAttribute("no", season.No),
                        season.Episodes.Select(e => new XElement("episode", El("epnum", e.EpNum), El("seasonnum", e.Num.ToString("00")),
El("airdate", e.AirDate.ToString("yyyy-MM-dd", inv)), El("link", e.Link),
                            El("title", e.Title), El("summary", e.Aired ? e.Text : ""), e.Aired ? El("rating", e.Score.ToString("0.0", inv)) : null,
                            El("screencap", "http://images.tvrage.com/screencaps/" + show.Id + "/" + e.Id + ".jpg"))))))));
            }
            return NotFound(r);
        }

        /// <summary>www.tvrage.com/Show_Name/episodes/ID: the rating; ID/recap: the recap and its pictures (aired episodes only).</summary>
        private Response EpisodePage(Request r)
        {
            Match m = Regex.Match(r.Path, @"/episodes/(\d+)(/recap)?/?$");
            Episode e = m.Success ? data.Episodes.FirstOrDefault(x => x.Id.ToString() == m.Groups[1].Value) : null;
            if (e == null)
            {
                Show s = data.Shows.FirstOrDefault(x => r.Path.Trim('/') == x.Name.Replace(' ', '_'));
                return s == null ? NotFound(r) : Response.Html("<html><head><title>" + s.Name + "</title></head><body><h1>" + s.Name + "</h1><p>" + Enc(s.Description) + "</p></body></html>");
            }
            string title = Enc(e.Show.Name + " " + e.SxE + " - " + e.Title);
            var html = new StringBuilder("<html><head><title>" + title + "</title></head><body><h1>" + title + "</h1>\n");
            html.Append("<div class='airdate'>Airdate: " + e.AirDate.ToString("dddd MMMM d, yyyy", inv) + "</div>\n");
            if (m.Groups[2].Success)
            {
                if (e.Aired)
                {
                    html.Append("<div class='show_synopsis'>" + Enc(e.Text) + "<br>&nbsp;<br><a href='" + e.Link + "'>Back to the episode</a></div>\n");
                    for (int i = 1; i <= 2; i++)
                    {
                        html.Append("<center><img border=0 src='http://images.tvrage.com/screencaps/" + e.Show.Id + "/" + e.Id + "-" + i + ".jpg' alt='picture " + i + "'></center>\n");
                    }
                }
                else
                {
                    html.Append("<p>No recap yet.</p>\n");
                }
            }
            else if (e.Aired)
            {
                List<Dictionary<string, object>> mine;
                lock (gate)
                {
                    mine = rates.Where(x => SameEpisode(x, e)).ToList();
                }
                int votes = e.VoteCount + mine.Count;
                double score = (e.Score * e.VoteCount + mine.Sum(x => (string)x["rating"] == "love" ? 10 : 1)) / votes;
                html.Append("<div class='rating'>Rating: <b>" + score.ToString("0.0", inv) + "/10 (" + votes + " Votes cast)</b></div>\n");
                html.Append("<p>" + Enc(e.Text) + "</p>\n");
            }
            else
            {
                html.Append("<p>This episode has not aired yet.</p>\n");
            }
            return Response.Html(html.Append("</body></html>").ToString());
        }

        // ---- TheTVDB: GetSeries.php, series/ID/en.xml, series/ID/banners.xml (the pictures are answered by Handle)

        private Response TheTvDb(Request r)
        {
            if (r.Path.EndsWith("/GetSeries.php"))
            {
                return Response.Xml(new XElement("Data", data.Shows.Where(s => Data.Matches(s.Name, r["seriesname"])).Select(s =>
                    new XElement("Series", El("seriesid", s.TvdbId), El("language", "en"), El("SeriesName", s.Name),
                        El("banner", "graphical/" + s.TvdbId + "-g1.jpg"), El("Overview", s.Description),
                        El("FirstAired", s.Started.ToString("yyyy-MM-dd", inv)), El("id", s.TvdbId)))));
            }
            Match m = Regex.Match(r.Path, @"/series/(\d+)/(en\.xml|banners\.xml)$");
            Show show = m.Success ? data.Shows.FirstOrDefault(s => s.TvdbId.ToString() == m.Groups[1].Value) : null;
            if (show == null)
            {
                return NotFound(r);
            }
            string id = show.TvdbId.ToString();
            if (m.Groups[2].Value == "en.xml")
            {
                return Response.Xml(new XElement("Data", new XElement("Series", El("id", id), El("SeriesName", show.Name), El("Overview", show.Description),
                    El("FirstAired", show.Started.ToString("yyyy-MM-dd", inv)), El("Network", show.Network), El("Status", show.Ended ? "Ended" : "Continuing"),
                    El("Genre", "|" + string.Join("|", show.Genres) + "|"), El("banner", "graphical/" + id + "-g1.jpg"),
                    El("fanart", "fanart/original/" + id + "-1.jpg"), El("poster", "posters/" + id + "-1.jpg"))));
            }
            var banners = new[] { "fanart/original/" + id + "-1.jpg", "fanart/original/" + id + "-2.jpg", "fanart/original/" + id + "-3.jpg", "graphical/" + id + "-g1.jpg" };
            // Every show gets the same three fanart paths and one banner path, built only from its
            // id, where TheTVDB listed whatever pictures were really uploaded for that show.
            return Response.Xml(new XElement("Banners", banners.Select((b, i) => new XElement("Banner", El("id", id + i), El("BannerPath", b),
                El("BannerType", b.StartsWith("fanart") ? "fanart" : "series"), El("BannerType2", b.StartsWith("fanart") ? "1280x720" : "graphical"),
                El("Language", "en"), b.StartsWith("fanart") ? El("ThumbnailPath", "_cache/" + b) : null))));
        }

        // ---- www.showtracker.example: getdiffusions.php, r.php, unregister.php

        private Response ShowTracker(Request r)
        {
            if (r.Path.EndsWith("/getdiffusions.php"))
            {
                string[] ids = (r["t"] ?? "").Split('|');
                var lines = data.Shows.Where(s => ids.Contains(s.Id.ToString())).SelectMany(s => s.Episodes).Where(e => e.Day >= -1)
                    .Select(e => e.Show.Id + "\t" + e.SxE + "\t" + e.AirGmt.ToString("yyyy-MM-dd HH:mm:ss", inv) + "\t" + e.Title + "\n");
                return Response.Text(string.Concat(lines));
            }
            string device = r["d"];
            if (string.IsNullOrEmpty(device))
            {
                return Response.Text("error: no device", 400);
            }
            lock (gate)
            {
                if (r.Path.EndsWith("/r.php"))
                {
                    registrations[device] = r.QueryString;
                }
                else if (r.Path.EndsWith("/unregister.php"))
                {
                    registrations.Remove(device);
                }
                else
                {
                    return NotFound(r);
                }
            }
            return Response.Text("OK");
        }

        public IDictionary<string, string> RegistrationsCopy()
        {
            lock (gate)
            {
                return new Dictionary<string, string>(registrations);
            }
        }

        // ---- comments (messages.php, postmessage.php) and giftojpg.php

        private Response ShowHub(Request r)
        {
            if (r.Path.EndsWith("/giftojpg.php"))
            {
                return string.IsNullOrEmpty(r["u"]) ? Response.Text("no u", 400) : Response.Bytes(Data.Picture(r["u"]), "image/png");
            }
            if (r.Path.EndsWith("/postmessage.php"))
            {
                string tv = r["tv"], ep = r["ep"], msg = r["msg"];
                if (data.Show(tv) == null || string.IsNullOrEmpty(ep) || string.IsNullOrWhiteSpace(msg))
                {
                    return Response.Text("error", 400);
                }
                lock (gate)
                {
                    postedComments.Add(new Comment { Ep = tv + "|" + Normalize(ep), User = string.IsNullOrEmpty(r["p"]) ? "anonymous" : r["p"], Text = msg, Posted = DateTime.Now });
                }
                return Response.Text("OK");
            }
            if (r.Path.EndsWith("/messages.php"))
            {
                Show show = data.Show(r["tv"]);
                string ep = Normalize(r["ep"]);
                var list = new List<XElement>();
                if (show != null)
                {
                    foreach (Comment c in show.Comments.Where(c => !c.Trakt && Normalize(c.Ep) == ep))
                    {
                        list.Add(CommentXml(c.User, c.Text, Data.Day(c.Day).AddHours(21)));
                    }
                    lock (gate)
                    {
                        foreach (Comment c in postedComments.Where(c => c.Ep == show.Id + "|" + ep))
                        {
                            list.Add(CommentXml(c.User, c.Text, c.Posted));
                        }
                    }
                }
                return Response.Xml(new XElement("comments", list));
            }
            return NotFound(r);
        }

        private static XElement CommentXml(string user, string text, DateTime date)
        {
            return new XElement("c", new XAttribute("pseudo", user), new XAttribute("date", date.ToString("yyyy-MM-ddTHH:mm:ss", inv)), text);
        }

        /// <summary>"2x05" and "2x5" name the same episode.</summary>
        private static string Normalize(string sxe)
        {
            string[] p = (sxe ?? "").Split('x');
            int s, e;
            return p.Length == 2 && int.TryParse(p[0], out s) && int.TryParse(p[1], out e) ? s + "x" + e : sxe;
        }

        // ---- backup.example: savebackup.php (checks h), getbackup.php

        private Response Backup(Request r)
        {
            string device = r["d"];
            if (r.Path.EndsWith("/savebackup.php"))
            {
                string b = r["b"];
                if (string.IsNullOrEmpty(device) || string.IsNullOrEmpty(b) || r["h"] != BackupHash(device, b))
                {
                    return Response.Xml(new XElement("backup", El("error", "bad request or hash")));
                }
                lock (gate)
                {
                    backups[device] = new KeyValuePair<DateTime, string>(DateTime.Now, b);
                }
                return Response.Xml(new XElement("backup", El("ok", "saved")));
            }
            if (r.Path.EndsWith("/getbackup.php"))
            {
                KeyValuePair<DateTime, string> saved = default(KeyValuePair<DateTime, string>);
                bool found;
                lock (gate)
                {
                    found = device != null && backups.TryGetValue(device, out saved);
                }
                return Response.Xml(found ? new XElement("backup", new XAttribute("date", saved.Key.ToString("yyyy-MM-ddTHH:mm:ss", inv)), saved.Value)
                    : new XElement("backup", El("error", "no backup for this device")));
            }
            return NotFound(r);
        }

        /// <summary>As SettingPage computes it: SHA-1 of "ù" + device + "£" + backup, one byte a char, in lower-case hex.</summary>
        private static string BackupHash(string device, string backup)
        {
            string s = "ù" + device + "£" + backup;
            byte[] bytes = s.Select(ch => ch <= 0xff ? (byte)ch : (byte)(ch >> 8)).ToArray();
            return Convert.ToHexString(SHA1.HashData(bytes)).ToLowerInvariant();
        }

        // ---- www.tvsubtitles.net: tvshows.html, tvshow-ID-S.html, episode-ID.html, download-ID.html

        private Response Subtitles(Request r)
        {
            string p = r.Path;
            if (p == "/tvshows.html")
            {
                var rows = data.Shows.Select(s => "<tr><td><a href=\"tvshow-" + s.SubId + "-" + s.Seasons.Count + ".html\"><b>" + Enc(s.Name) + "</b></a></td><td>" + s.Seasons.Count + "</td></tr>\n");
                return Response.Html("<html><body><table class=\"tableauto\">\n" + string.Concat(rows) + "</table></body></html>");
            }
            Match m = Regex.Match(p, @"^/tvshow-(\d+)-(\d+)\.html$");
            if (m.Success)
            {
                Show show = data.Shows.FirstOrDefault(s => s.SubId.ToString() == m.Groups[1].Value);
                Season season = show == null ? null : show.Seasons.FirstOrDefault(s => s.No.ToString() == m.Groups[2].Value);
                if (season == null)
                {
                    return NotFound(r);
                }
                var rows = season.Episodes.Where(e => e.Aired).Select(e => "<tr><td>" + e.Season + "x" + e.Num + "</td>\n<td align=left style=\"padding: 0 4px;\"><a href=\"episode-" + e.SubEpisodeId + ".html\"><b>" + Enc(e.Title) + "</b></a></td><td>" + string.Join(" ", show.SubLangs) + "</td></tr>\n");
                return Response.Html("<html><body><h1>" + Enc(show.Name) + ", season " + season.No + "</h1><table id=\"table5\">\n" + string.Concat(rows) + "</table></body></html>");
            }
            m = Regex.Match(p, @"^/(episode|download)-(\d+)\.html$");
            if (m.Success)
            {
                long id = long.Parse(m.Groups[2].Value);
                bool download = m.Groups[1].Value == "download";
                Episode e = data.Episodes.FirstOrDefault(x => x.Aired && x.SubEpisodeId == (download ? id / 100 : id));
                if (e == null || (download && (id % 100 < 1 || id % 100 > e.Show.SubLangs.Count)))
                {
                    return NotFound(r);
                }
                string name = e.Show.Name.Replace(' ', '.') + ".S" + e.Season.ToString("00") + "E" + e.Num.ToString("00");
                if (!download)
                {
                    var subs = e.Show.SubLangs.Select((lang, i) => "<a href=\"/subtitle-" + (e.SubEpisodeId * 100 + i + 1) + ".html\"><div class=\"subtitlen\"><h5><img src=\"images/flags/" + lang + ".gif\" width=18 height=12 align=absmiddle>" + name + ".HDTV." + lang + "</h5></div></a>\n");
                    return Response.Html("<html><body><h2>" + Enc(e.Show.Name + " " + e.SxE + " " + e.Title) + "</h2>\n" + string.Concat(subs) + "</body></html>");
                }
                string l = e.Show.SubLangs[(int)(id % 100) - 1];
                // The subtitle is three made-up cues built from the episode's title and text,
                // tagged with the language code, in place of a real subtitle track.
                string srt = "1\r\n00:00:01,000 --> 00:00:04,000\r\n[" + l + "] " + e.Show.Name + " " + e.SxE + " - " + e.Title + "\r\n\r\n"
                    + "2\r\n00:00:05,000 --> 00:00:09,500\r\n[" + l + "] " + e.Text + "\r\n\r\n"
                    + "3\r\n00:00:10,000 --> 00:00:12,000\r\n[" + l + "] The end.\r\n";
                Response zip = Response.Bytes(Data.Zip(name + "." + l + ".srt", srt), "application/zip");
                zip.Headers.Add(new KeyValuePair<string, string>("Content-Disposition", "attachment; filename=\"" + name + "." + l + ".zip\""));
                return zip;
            }
            return NotFound(r);
        }

        // ---- api.trakt.tv: shout/episode, rate/episode (JSON posts over https), show/episode/shouts.json/KEY/SHOW/S/E, account/test

        private Response Trakt(Request r)
        {
            string[] parts = r.Path.Trim('/').Split('/');
            if (parts.Length >= 6 && parts[0] == "show" && parts[2] == "shouts.json")
            {
                string showKey = WebUtility.UrlDecode(parts[4]);
                Show show = data.Shows.FirstOrDefault(s => s.TvdbId.ToString() == showKey || s.Slug == showKey);
                return TraktShouts(parts, show, showKey);
            }
            if (r.Scheme != "https")
            {
                return Response.Json(new { status = "failure", error = "the account's calls need https" }, 403);
            }
            Dictionary<string, object> body;
            try
            {
                body = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(r.BodyText).ToDictionary(k => k.Key, k => k.Value.ValueKind == JsonValueKind.Number ? k.Value.GetInt64() : (object)k.Value.ToString());
            }
            catch (Exception)
            {
                return Response.Json(new { status = "failure", error = "bad JSON" }, 400);
            }
            // Any username and password are accepted as long as both keys are present; the real
            // Trakt API checked them against the account.
            if (!body.ContainsKey("username") || !body.ContainsKey("password"))
            {
                return Response.Json(new { status = "failure", error = "failed authentication" }, 401);
            }
            if (parts[0] == "account")
            {
                return Response.Json(new { status = "success", message = "all good!" });
            }
            if (!body.ContainsKey("season") || !body.ContainsKey("episode") || !(body.ContainsKey("tvdb_id") || body.ContainsKey("title")))
            {
                return Response.Json(new { status = "failure", error = "episode not found" }, 400);
            }
            body["inserted"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            lock (gate)
            {
                if (parts[0] == "shout" && body.ContainsKey("shout"))
                {
                    shouts.Add(body);
                    return Response.Json(new { status = "success", message = "shout added to episode" });
                }
                if (parts[0] == "rate" && body.ContainsKey("rating"))
                {
                    rates.RemoveAll(x => (string)x["username"] == (string)body["username"] && SameKey(x, body));
                    rates.Add(body);
                    return Response.Json(new { status = "success", message = "rated episode", type = "episode", rating = body["rating"] });
                }
            }
            return NotFound(r);
        }

        private Response TraktShouts(string[] parts, Show show, string showKey)
        {
            int season, episode;
            if (parts.Length < 7 || !int.TryParse(parts[5], out season) || !int.TryParse(parts[6], out episode))
            {
                return Response.Json(new { status = "failure", error = "episode not found" }, 404);
            }
            var list = new List<object>();
            if (show != null)
            {
                foreach (Comment c in show.Comments.Where(c => c.Trakt && Normalize(c.Ep) == season + "x" + episode))
                {
                    list.Add(Shout(c.User, c.Text, new DateTimeOffset(Data.Day(c.Day).AddHours(22)).ToUnixTimeSeconds()));
                }
            }
            lock (gate)
            {
                foreach (Dictionary<string, object> s in shouts.Where(s => Convert.ToInt64(s["season"]) == season && Convert.ToInt64(s["episode"]) == episode))
                {
                    string key = s.ContainsKey("tvdb_id") ? s["tvdb_id"].ToString() : ((string)s["title"]).ToLowerInvariant().Replace(' ', '-');
                    bool same = key == showKey || (show != null && (key == show.TvdbId.ToString() || key == show.Slug));
                    if (same)
                    {
                        list.Add(Shout((string)s["username"], (string)s["shout"], (long)s["inserted"]));
                    }
                }
            }
            return Response.Json(list.AsEnumerable().Reverse());
        }

        private static object Shout(string user, string text, long inserted)
        {
            return new { id = (user + text).Sum(c => c), inserted = inserted, shout = text, spoiler = false, user = new { username = user, full_name = user, avatar = "http://trakt.us/images/avatar-large.jpg" } };
        }

        private bool SameEpisode(Dictionary<string, object> x, Episode e)
        {
            string key = x.ContainsKey("tvdb_id") ? x["tvdb_id"].ToString() : ((string)x["title"]).ToLowerInvariant().Replace(' ', '-');
            return (key == e.Show.TvdbId.ToString() || key == e.Show.Slug) && Convert.ToInt64(x["season"]) == e.Season && Convert.ToInt64(x["episode"]) == e.Num;
        }

        private static bool SameKey(Dictionary<string, object> a, Dictionary<string, object> b)
        {
            Func<Dictionary<string, object>, string> key = x => (x.ContainsKey("tvdb_id") ? x["tvdb_id"] : x["title"]) + "|" + x["season"] + "|" + x["episode"];
            return key(a) == key(b);
        }

        // ---- translate.google.com translate_a/t: the text back, marked with the target language

        private static Response Translate(Request r)
        {
            string text = (r["text"] ?? r["q"] ?? "").Replace("\r\n", "\n");
            string tl = r["tl"] ?? "en", sl = r["sl"] ?? "auto";
            string[] lines = text.Split('\n');
            var sentences = lines.Select((line, i) => "{\"trans\":\"" + JsonText((i == 0 ? "[" + tl + "] " : "") + line + (i < lines.Length - 1 ? "\n" : ""))
                + "\",\"orig\":\"" + JsonText(line) + "\",\"translit\":\"\",\"src_translit\":\"\"}");
            // The text comes back untranslated, and with sl=auto the source is always reported as
            // en, where Google detects the language from the text; server_time is a fixed 1.
            return Response.Text("{\"sentences\":[" + string.Join(",", sentences) + "],\"src\":\"" + (sl == "auto" ? "en" : sl) + "\",\"server_time\":1}", 200, "application/json; charset=utf-8");
        }

        /// <summary>Quotes and backslashes escaped as Google did; other characters as they are.</summary>
        private static string JsonText(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\t", "\\t").Replace("\n", "\\n");
        }
    }
}
