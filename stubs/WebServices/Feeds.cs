// Part of the web services stand-in for TVShow: the news feeds (allociné, tv.com, tvguide, maxiseries, buddytv, spoilertv;
// RSS 2.0, Atom and RDF), the article pages their LoadItem patterns cut out, tvguide's autocomplete and show feeds,
// buddytv's show feed, and m.youtube.com's search page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace WebServices
{
    internal sealed partial class Handlers
    {
        private static readonly XNamespace atom = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private static readonly XNamespace rss1 = "http://purl.org/rss/1.0/";

        /// <summary>Each feed's site, where its article pages are.</summary>
        private static readonly Dictionary<string, string> sites = new Dictionary<string, string>
        {
            { "allocine", "www.allocine.fr" }, { "tvcom", "www.tv.com" }, { "tvguide", "www.tvguide.com" },
            { "maxiseries", "www.maxiseries.fr" }, { "buddytv", "www.buddytv.com" }, { "spoilertv", "www.spoilertv.com" }
        };

        private Response Feeds(Request r)
        {
            string host = r.Host.ToLowerInvariant(), p = r.Path;
            Match m = Regex.Match(p, @"^/story/(\d+)\.html$");
            if (m.Success && sites.ContainsValue(host))
            {
                return Article(host, data.News.FirstOrDefault(n => n.Id.ToString() == m.Groups[1].Value));
            }
            if (host == "rss.allocine.fr" && p.StartsWith("/ac/actualites/series"))
            {
                return Rss2("allociné séries", "allocine", data.News.Where(n => n.Feed == "allocine"));
            }
            if (host == "www.tv.com" && p == "/news/news.xml")
            {
                return Rss2("TV.com news", "tvcom", data.News.Where(n => n.Feed == "tvcom"));
            }
            if (host == "rss.tvguide.com" && p.TrimEnd('/') == "/breakingnews")
            {
                return Rss2("TV Guide breaking news", "tvguide", data.News.Where(n => n.Feed == "tvguide"));
            }
            m = Regex.Match(p, @"^/tvshows/([^/]+)/news/(\d+)/?$");
            if (host == "rss.tvguide.com" && m.Success)
            {
                Show show = data.Shows.FirstOrDefault(s => s.Slug == WebUtility.UrlDecode(m.Groups[1].Value).ToLowerInvariant());
                return show == null ? NotFound(r) : Rss2("TV Guide: " + show.Name + " news", "tvguide", data.News.Where(n => n.Show == show.Id));
            }
            if (host == "www.tvguide.com" && p.EndsWith("/autocomplete.ashx"))
            {
                return Response.Text(string.Join("|", data.Shows.Where(s => Data.Matches(s.Name, r["q"])).Select(s => s.Name + "~s~" + s.Seasons.Count + "~" + s.Id)));
            }
            if (host == "feeds.feedburner.com" && p.TrimEnd('/') == "/maxiseries")
            {
                return Rdf(data.News.Where(n => n.Feed == "maxiseries"));
            }
            if (host == "www.buddytv.com" && p == "/feeds/showfeed.aspx")
            {
                string q = r["show"];
                if (string.IsNullOrEmpty(q))
                {
                    return Rss2("BuddyTV", "buddytv", data.News.Where(n => n.Feed == "buddytv"));
                }
                Show show = data.Shows.FirstOrDefault(s => string.Equals(s.Name, q.Trim(), StringComparison.OrdinalIgnoreCase));
                return Rss2("BuddyTV: " + q, "buddytv", data.News.Where(n => show != null && n.Show == show.Id));
            }
            if (host == "www.spoilertv.com" && p.TrimEnd('/') == "/feeds/posts/default")
            {
                return Atom(data.News.Where(n => n.Feed == "spoilertv"));
            }
            return null;
        }

        private static string Link(string feed, News n)
        {
            return "http://" + sites[feed] + "/story/" + n.Id + ".html";
        }

        private static Response Rss2(string title, string feed, IEnumerable<News> news)
        {
            return Response.Xml(new XElement("rss", new XAttribute("version", "2.0"), new XElement("channel", El("title", title),
                El("link", "http://" + sites[feed] + "/"), El("description", title), El("language", feed == "allocine" ? "fr" : "en"),
                news.OrderByDescending(n => n.Date).Select(n => new XElement("item", El("title", n.Title), El("link", Link(feed, n)),
                    El("guid", Link(feed, n)), El("pubDate", n.Date.ToUniversalTime().ToString("r")), El("description", n.Text))))));
        }

        private static Response Rdf(IEnumerable<News> news)
        {
            return Response.Xml(new XElement(rdf + "RDF", new XAttribute(XNamespace.Xmlns + "rdf", rdf), new XAttribute("xmlns", rss1),
                new XElement(rss1 + "channel", new XAttribute(rdf + "about", "http://www.maxiseries.fr/"), new XElement(rss1 + "title", "maxiseries"),
                    new XElement(rss1 + "link", "http://www.maxiseries.fr/"), new XElement(rss1 + "description", "maxiseries")),
                news.OrderByDescending(n => n.Date).Select(n => new XElement(rss1 + "item", new XAttribute(rdf + "about", Link("maxiseries", n)),
                    new XElement(rss1 + "title", n.Title), new XElement(rss1 + "link", Link("maxiseries", n)),
                    new XElement(rss1 + "description", "<p>" + Enc(n.Text) + "</p>"),
                    new XElement(rss1 + "pubDate", n.Date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ"))))));
        }

        private static Response Atom(IEnumerable<News> news)
        {
            return Response.Xml(new XElement(atom + "feed", new XElement(atom + "id", "tag:www.spoilertv.com,1999:blog-1"),
                new XElement(atom + "title", "SpoilerTV"), new XElement(atom + "updated", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ")),
                news.OrderByDescending(n => n.Date).Select(n => new XElement(atom + "entry", new XElement(atom + "id", "tag:www.spoilertv.com,1999:post-" + n.Id),
                    new XElement(atom + "updated", n.Date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ")),
                    new XElement(atom + "title", new XAttribute("type", "text"), n.Title),
                    new XElement(atom + "content", new XAttribute("type", "html"), "<p>" + Enc(n.Text) + "</p>"),
                    new XElement(atom + "link", new XAttribute("rel", "alternate"), new XAttribute("type", "text/html"), new XAttribute("href", Link("spoilertv", n)), new XAttribute("title", n.Title))))),
                "application/atom+xml; charset=utf-8");
        }

        /// <summary>The article in the page layout of its site, the one its feed's LoadItem pattern cuts out.</summary>
        private static Response Article(string host, News n)
        {
            if (n == null)
            {
                return Response.Text("no such article", 404);
            }
            string title = Enc(n.Title), text = "<p>" + Enc(n.Text) + "</p>";
            string byline = n.Date.ToString("dd/MM/yyyy HH:mm");
            string body;
            Encoding enc = Encoding.Latin1;
            switch (host)
            {
                case "www.allocine.fr":
                    enc = Encoding.UTF8;
                    body = "<div class=\"colleft\"><span id=\"news" + n.Id + "\" class=\"xXx\" />\n<h2 class=\"title bloc_spip_texte\">" + title + "</h2>\n" + text + "\n<p class=\"crediter\">Publié le " + byline + "</p></div>";
                    break;
                case "www.tv.com":
                    body = "<div class=\"content\"><h1>" + title + "</h1>\n" + text + "\n</div>\n<div class=\"social_share\">Share</div>";
                    break;
                case "www.tvguide.com":
                    body = "<h1>" + title + "</h1><div class=\"share-top\"><a href=/share>Share</a></div>\n" + text + "\n<div class=\"share-bottom\"><a href=/share>Share</a></div>";
                    break;
                case "www.buddytv.com":
                    body = "<h1>" + title + "</h1><div class=\"article2_text\" id=\"article\">\n" + text + "\n</div><div class=\"show_page2_polls\">Poll</div>";
                    break;
                default:
                    body = "<div class=\"post\"><h3 class=\"post-title\">" + title + "</h3>\n<div class=\"post-body\">" + text + "</div></div>";
                    break;
            }
            return Response.Html("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + enc.WebName + "\"><title>" + title + "</title></head>\n<body><div class=\"header\">" + host + "</div>\n" + body + "\n<div class=\"footer\">" + host + "</div></body></html>", enc);
        }

        // ---- m.youtube.com: results?search_query= lists the videos whose titles hold every word; watch?v= shows one

        private Response Youtube(Request r)
        {
            if (r.Path == "/results")
            {
                string q = r["search_query"] ?? r["q"] ?? "";
                // Results are sorted newest first, whereas YouTube's search ranks results by
                // relevance by default.
                var found = data.Videos.Where(v => Data.Matches(v.Title, q)).OrderBy(v => -v.Day).ToList();
                var html = new StringBuilder("<html><head><title>" + Enc(q) + " - YouTube</title></head><body>\n<div id=\"results\" data-count=\"" + found.Count + "\">\n");
                foreach (Video v in found)
                {
                    html.Append("<div class=\"video\"><a href=\"/watch?v=" + v.Id + "\"><img src=\"http://i.ytimg.com/vi/" + v.Id + "/default.jpg\" alt=\"\" />"
                        + "<span class=\"title\">" + Enc(v.Title) + "</span></a> <span class=\"duration\">" + v.Seconds / 60 + ":" + (v.Seconds % 60).ToString("00")
                        + "</span> <span class=\"date\">" + Data.Day(v.Day).ToString("yyyy-MM-dd") + "</span></div>\n");
                }
                if (found.Count == 0)
                {
                    html.Append("<p class=\"noresults\">No videos found for " + Enc(q) + "</p>\n");
                }
                return Response.Html(html.Append("</div></body></html>").ToString());
            }
            Video video = data.Videos.FirstOrDefault(v => v.Id == r["v"]);
            if (r.Path == "/watch" && video != null)
            {
                return Response.Html("<html><head><title>" + Enc(video.Title) + " - YouTube</title></head><body><h1>" + Enc(video.Title)
                    + "</h1><video src=\"http://m.youtube.com/videos/" + video.Id + ".mp4\" poster=\"http://i.ytimg.com/vi/" + video.Id + "/hqdefault.jpg\"></video></body></html>");
            }
            return NotFound(r);
        }
    }
}
