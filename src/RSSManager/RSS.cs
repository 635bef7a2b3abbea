/*
 * Downloads a feed over HTTP, works out its text encoding, and turns Atom, RSS 2.0 or RDF XML into
 * a list of RSSItem objects. Update starts an asynchronous request. When the response arrives,
 * GuessDownloadEncoding picks an encoding from the Content-Type charset or the XML declaration,
 * and the body is decoded. ParseData then builds a new list that replaces Items. The caller learns
 * the outcome only through the callback passed to Update, which runs inside the response callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Linq;

namespace RSSManager
{
    public class RSS
    {
        /// <summary>
        /// These namespaces identify each feed format's root and child elements; Atom elements are
        /// looked up only in atomNamespace, and media descriptions only in mrssNamespace.
        /// </summary>
        static XNamespace mrssNamespace = "http://search.yahoo.com/mrss/";
        static XNamespace atomNamespace = "http://www.w3.org/2005/Atom";
        static XNamespace rdfNamespace = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        static XNamespace purlNamespace = "http://purl.org/rss/1.0/";
        static XNamespace purlContentNamespace = "http://purl.org/rss/1.0/modules/content/";

        public RSS()
        {
            Items = new List<RSSItem>();
        }

        public string Title { get; set; }
        public string Uri { get; set; }
        public List<RSSItem> Items { get; set; }
        public Action<RSSItem, Action<string>> LoadItem { get; set; }

        /// <summary>
        /// Returns the encoding to decode the body with, or null to let a StreamReader detect it.
        /// The Content-Type header is tried first; if it names no usable charset, the first line of
        /// the body is searched for an XML declaration's encoding attribute.
        /// </summary>
        private Encoding GuessDownloadEncoding(WebResponse res)
        {
            try
            {
                var contentType = res.ContentType;
                if (contentType == null)
                    return null;
                contentType = contentType.ToLower(CultureInfo.InvariantCulture);

                // For example, "text/xml; charset=utf-8" splits into "text/xml", "", "charset" and
                // "utf-8", so the loop returns the encoding for "utf-8".
                var words = contentType.Split(';', '=', ' ');
                bool next = false;
                foreach (var w in words)
                {
                    // The word right after "charset" is taken as its name. An unknown name makes
                    // GetEncoding throw, and the empty catch then falls through to the body check.
                    if (w == "charset")
                        next = true;
                    else if (next)
                        return Encoding.GetEncoding(w);
                }
            }
            catch
            { }
            // Only the first line is read, so an encoding declared on a later line is not seen.
            StreamReader sr = new StreamReader(res.GetResponseStream());
            string row = sr.ReadLine();
            if (row == null)
                return null;
            // Rewinds the stream so that Update can read the whole body from its start after this
            // sniffing read.
            res.GetResponseStream().Seek(0, SeekOrigin.Begin);

            // For a first line such as <?xml version="1.0" encoding="ISO-8859-1"?>, the group enco
            // captures ISO-8859-1.
            Regex regEncoding = new Regex("encoding=\"(?<enco>[^\"]+)\"");
            Match m = regEncoding.Match(row);
            if (m.Success)
            {
                try
                {
                    return Encoding.GetEncoding(m.Groups["enco"].Value);
                }
                catch (Exception)
                {
                    // An unrecognised declared name yields null, so the body is decoded by
                    // StreamReader detection instead.
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches Uri asynchronously and reports through callback whether the feed was downloaded
        /// and parsed. The callback gets false for a non-OK status or for any exception, including
        /// one thrown out of ParseData.
        /// </summary>
        public void Update(Action<bool> callback)
        {
            HttpWebRequest request = WebRequest.Create(this.Uri) as HttpWebRequest;
            // The code below relies on a buffered stream: it reads the stream's Length and rewinds
            // it after sniffing the encoding.
            request.AllowReadStreamBuffering = true;

            request.BeginGetResponse(iar =>
            {
                bool ok = false;
                try
                {
                    using (HttpWebResponse response = request.EndGetResponse(iar) as HttpWebResponse)
                    {
                        if (response != null && response.StatusCode == HttpStatusCode.OK)
                        {
                            Encoding e = GuessDownloadEncoding(response);
                            string data;
                            if (e == null)
                            {
                                // With no known encoding, StreamReader's own detection decodes the
                                // body.
                                var sr = new StreamReader(response.GetResponseStream());
                                data = sr.ReadToEnd();
                            }
                            else
                            {
                                // The whole body is read into one array sized from the stream
                                // length and decoded in one step.
                                var b = new byte[response.GetResponseStream().Length];
                                response.GetResponseStream().Read(b, 0, (int)response.GetResponseStream().Length);
                                data = e.GetString(b, 0, b.Length);
                                // For ISO-8859-1, each code point from 128 to 159 is replaced by
                                // the character at index x - 128 of convert, so 128 becomes
                                // convert[0]; all other characters are kept.
                                if (e.WebName == "iso-8859-1")
                                {
                                    string convert = "€ ‚ƒ„…†‡ˆ‰Š‹Œ Ž  ‘’“”•–—˜™š›œ žŸ";
                                    data = new string(data.ToCharArray().Select(x => (x >= 128 && x <= 159) ? convert[x - 128] : x).ToArray());
                                }
                            }

                            ok = ParseData(data);
                        }
                    }
                }
                catch
                {
                }
                // This runs after the try/catch, so the callback is reached even when a step above
                // throws.
                callback(ok);
            }, null);
        }

        /// <summary>
        /// Chooses a parser by the root element and replaces Items with the new list. It returns
        /// false only when the text is not well-formed XML; a root matching none of the three
        /// formats returns true with an empty list.
        /// </summary>
        protected bool ParseData(string xml)
        {
            // Drops any text before the first '<' so that parsing starts at the markup.
            xml = xml.Substring(xml.IndexOf("<"));

            XElement rss;
            try
            {
                rss = XElement.Parse(xml);
            }
            catch (Exception)
            {
                return false;
            }

            var list = new List<RSSItem>();

            // An Atom root is accepted with or without its namespace, but entries and their
            // children are looked up only in the Atom namespace.
            if (rss.Name == "feed" || rss.Name == atomNamespace + "feed")
            {
                var entries = rss.Elements(atomNamespace + "entry");
                foreach (var entry in entries)
                {
                    RSSItem item = new RSSItem
                    {
                        Parent = this,
                        Title = System.Net.HttpUtility.HtmlDecode(entry.Element(atomNamespace + "title").Value)
                    };

                    // Takes the href of the first link whose type is text/html, treating a link
                    // with no type as text/html; the result is null when none matches.
                    item.Link = entry.Elements(atomNamespace + "link").Where(el => ((string)el.Attribute("type") ?? "text/html") == "text/html").Select(el => el.Attribute("href").Value).FirstOrDefault();

                    var dateElement = entry.Element(atomNamespace + "updated");
                    if (dateElement != null)
                    {
                        DateTime date;

                        // If the text doesn't parse, date keeps DateTime's default value and is
                        // still stored.
                        DateTime.TryParse(dateElement.Value, out date);
                        item.Date = date;
                    }

                    // Description sources are tried in this order: a media group's description,
                    // then Atom content, then an unnamespaced description, then Atom summary. Only
                    // the media group text is left untrimmed.
                    var group = entry.Element(mrssNamespace + "group");
                    if (group != null)
                    {
                        item.Resume = group.Element(mrssNamespace + "description").Value;
                    }
                    else if (entry.Element(atomNamespace + "content") != null)
                    {
                        item.Resume = entry.Element(atomNamespace + "content").Value.Trim();
                    }
                    else if (entry.Element("description") != null)
                    {
                        item.Resume = entry.Element("description").Value.Trim();
                    }
                    else if (entry.Element(atomNamespace + "summary") != null)
                    {
                        item.Resume = entry.Element(atomNamespace + "summary").Value.Trim();
                    }

                    list.Add(item);
                }
            }
            else if (rss.Name == "rss")
            {
                // Descendants finds item elements at any depth below the root.
                var items = from seg in rss.Descendants("item") select seg;

                foreach (var entry in items)
                {
                    // an item without a link has no article to open
                    if (entry.Element("link") == null)
                        continue;
                    RSSItem item = new RSSItem
                    {
                        Parent = this,
                        Title = System.Net.HttpUtility.HtmlDecode((string)entry.Element("title") ?? ""),
                        Link = entry.Element("link").Value
                    };

                    var pubdateElement = entry.Element("pubDate");
                    if (pubdateElement != null)
                    {
                        try
                        {
                            // A pubDate that fails to parse throws here and is ignored, leaving
                            // Date unset.
                            item.Date = Fuse.W3CDateTime.Parse(pubdateElement.Value).DateTime;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // content:encoded is preferred over description; the first one present is
                    // trimmed and used.
                    var descElements = new XName[] { purlContentNamespace + "encoded", "description" };
                    foreach (var el in descElements)
                    {
                        var content = entry.Element(el);
                        if (content != null)
                        {
                            item.Resume = content.Value.Trim();
                            break;
                        }
                    }

                    list.Add(item);
                }
            }
            else if (rss.Name == rdfNamespace + "RDF")
            {
                var items = from seg in rss.Descendants(purlNamespace + "item") select seg;

                foreach (var entry in items)
                {
                    RSSItem item = new RSSItem
                    {
                        Parent = this,
                        Title = System.Net.HttpUtility.HtmlDecode(entry.Element(purlNamespace + "title").Value),
                        Link = entry.Element(purlNamespace + "link").Value
                    };

                    var dateElement = entry.Element(purlNamespace + "pubDate");
                    if (dateElement != null)
                    {
                        DateTime date;

                        DateTime.TryParse(dateElement.Value, out date);
                        item.Date = date;
                    }

                    // In this branch description comes before content:encoded, and the text is
                    // kept untrimmed.
                    var descElements = new XName[] { purlNamespace + "description", purlContentNamespace + "encoded" };
                    foreach (var el in descElements)
                    {
                        var content = entry.Element(el);
                        if (content != null)
                        {
                            item.Resume = content.Value;
                            break;
                        }
                    }

                    list.Add(item);
                }
            }

            // Items is replaced only after every entry has been built, so an exception partway
            // through leaves the previous list in place.
            this.Items = list;
            return true;
        }
        public int Id { get; set; }
    }

}
