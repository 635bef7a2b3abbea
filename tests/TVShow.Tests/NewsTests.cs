/*
 * Covers news at two levels. Through the phone shell, it checks the main page's merged list as
 * feeds are registered and unregistered, the show page's list built from two feeds, and an article
 * opened in NewsPage. Directly on RSSManager types, it checks RSS.Update and ParseData on several
 * feed formats, their failure cases, the newest-20 merge of MergedRSS, and the time zones read by
 * W3CDateTime.Parse. Tests that register feeds set RSSRegistered on the shared MainStatic before
 * launching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Shell;
using RSSManager;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>The main page's news (merged feeds, choice of feeds, an article); the feed formats, the merge and the dates they rest on.</summary>
    public class NewsTests
    {
        /// <summary>
        /// After the command, waits until the merged feed has finished loading, since its items
        /// arrive after the shell goes idle.
        /// </summary>
        private static void Do(string line)
        {
            Phone.Do(line);
            Phone.Until(() => !ViewModelLocator.MainStatic.MergedRSS.IsLoading);
        }

        [Fact]
        public void RegisteringAFeedMergesItsItemsByDateAndTheArticleOpens()
        {
            // Starts with only feed 2 registered; tapping the source at index 2 adds feed 3, as
            // the reloaded list shows at the end.
            ViewModelLocator.MainStatic.RSSRegistered = new List<int> { 2 };
            Phone.Launch();
            Do("select Pano 4");
            Phone.Do("tap sources");
            Do("tap NewsSources[2]/tvguide");
            var page = (MainPage)PhoneHost.Page;
            // The merged list must hold exactly these three titles, in this order.
            Assert.Equal(new[] { "Harbor Patrol: what to expect from Mayday", "Harbor Lights renewed for a third season", "Harbor Lights star on the season finale" },
                ((IEnumerable<RSSItem>)page.ListRSS.ItemsSource).Select(i => i.Title));
            Phone.Do("back");
            // Going back closes the sources panel.
            Assert.Equal(Visibility.Collapsed, page.AddNewsGrid.Visibility);

            AssertArticle("The marine unit answers a distress call", "www.tvguide.com");

            // After closing the app, MainStatic is rebuilt, so the feed choice 2, 3 has to be read
            // back from what the app kept.
            PhoneHost.Close();
            ViewModelLocator.ClearMain();
            Assert.Equal(new[] { 2, 3 }, ViewModelLocator.MainStatic.RSSRegistered);
        }

        /// <summary>Taps the first news item: NewsPage shows the part of the article page its feed's LoadItem cuts out.</summary>
        private static void AssertArticle(string text, string host)
        {
            // Waits up to 10 s for the text, then takes the single screen line of the WebBrowser
            // named Browser. That line must hold the article text but not the host, showing that
            // only the cut-out part reached the browser.
            Phone.Do("tap ListRSS[0]");
            Phone.Until(() => PhoneHost.Screen().Contains(text));
            string browser = PhoneHost.Screen().Split('\n').Single(l => l.Contains("WebBrowser Browser"));
            Assert.Contains(text, browser);
            Assert.DoesNotContain(host, browser);
        }

        /// <summary>The show page's news item merges the show's tvguide and buddy TV feeds.</summary>
        [Fact]
        public void TheShowPageNewsMergesTheShowsFeedsAndOpensAnArticle()
        {
            Phone.Launch();
            Phone.AddShow("24102", "Harbor Patrol");
            Phone.Do("tap ListMyTVShow[0]");
            var page = Assert.IsType<TvShowPage>(PhoneHost.Page);
            Phone.Do("select Pano 3");
            Func<List<RSSItem>> items = () => page.ListRSS.Items.Cast<RSSItem>().ToList();
            // Waits up to 10 s for the four items of the show's feeds.
            Phone.Until(() => items().Count == 4);

            // Exactly two feeds, identified by their Parent titles, contribute to the list.
            Assert.Equal(new[] { "buddy TV", "tvguide" }, items().Select(i => i.Parent.Title).Distinct().OrderBy(t => t));
            // The list must already be sorted newest first.
            Assert.Equal(items().OrderByDescending(i => i.Date), items());
            Assert.Equal("Harbor Patrol: what to expect from Mayday", items()[0].Title);
            AssertArticle("The marine unit answers a distress call", "www.");
        }

        [Fact]
        public void UnregisteringEveryFeedEmptiesTheList()
        {
            ViewModelLocator.MainStatic.RSSRegistered = new List<int> { 2 };
            Phone.Launch();
            Do("select Pano 4");
            // With only feed 2 registered, its item line is tagged tv.com.
            Assert.Contains("renewed for a third season | tv.com", PhoneHost.Screen());
            Phone.Do("tap sources");
            // Tapping tv.com unregisters it, which leaves no feed and an empty list.
            Phone.Do("tap NewsSources[1]/tv.com");
            Assert.Empty(ViewModelLocator.MainStatic.RSSRegistered);
            Assert.Empty((IEnumerable<RSSItem>)((MainPage)PhoneHost.Page).ListRSS.ItemsSource);
        }

        [Theory]
        [InlineData("http://rss.tvguide.com/breakingnews", "Harbor Patrol: what to expect from Mayday", -1, 10, "distress call")]
        [InlineData("http://www.spoilertv.com/feeds/posts/default/", "Harbor Lights 2x06 promo and photos", -4, 13, "<p>Sam goes out")]
        [InlineData("http://feeds.feedburner.com/maxiseries", "The Quiet Orchard : retour sur une série culte", -2, 11, "<p>Deux saisons")]
        public void UpdateReadsRss2AtomAndRdf(string uri, string title, int day, int hours, string resume)
        {
            // Reading Services starts the in-process service host and makes it the default web
            // proxy before any request.
            Phone.Services.ToString();
            var rss = new RSS { Uri = uri };
            bool? ok = null;
            // Update reports through the callback. The loop polls for up to 10 s, and ok stays
            // null if no reply comes, which fails the assert.
            rss.Update(b => ok = b);
            for (int i = 0; i < 100 && ok == null; i++)
                PhoneHost.Wait(TimeSpan.FromMilliseconds(100));

            Assert.True(ok);
            var item = rss.Items[0];
            Assert.Equal(title, item.Title);
            // The expected date is today plus day days and hours hours; for the first row that is
            // yesterday at 10:00.
            Assert.Equal(DateTime.Today.AddDays(day).AddHours(hours), item.Date);
            Assert.EndsWith(".html", item.Link);
            Assert.Contains(resume, item.Resume);
            // Each item keeps a reference to the feed it came from.
            Assert.Same(rss, item.Parent);
        }

        /// <summary>
        /// Lets a test pass XML straight to ParseData through the constructor, with no request.
        /// </summary>
        private class Feed : RSS
        {
            public Feed(string xml)
            {
                ParseData(xml);
            }
        }

        [Fact]
        public void ItemsWithoutTitleOrLinkTypeAreRead()
        {
            var rss2 = new Feed("<rss version=\"2.0\"><channel><item><link>http://www.tv.com/story/1.html</link></item>"
                + "<item><title>No link</title></item><item><title>Second</title><link>http://www.tv.com/story/2.html</link></item></channel></rss>");
            // The item without a link is dropped, while the item without a title is kept with an
            // empty title.
            Assert.Equal(new[] { "", "Second" }, rss2.Items.Select(i => i.Title));
            Assert.Equal("http://www.tv.com/story/1.html", rss2.Items[0].Link);

            var atom = new Feed("<feed xmlns=\"http://www.w3.org/2005/Atom\"><entry><title>Promo</title>"
                + "<link rel=\"alternate\" href=\"http://www.spoilertv.com/story/6.html\"/></entry></feed>");
            // The Atom link is read from the href of the alternate link element.
            Assert.Equal("http://www.spoilertv.com/story/6.html", atom.Items.Single().Link);
        }

        [Fact]
        public void APageThatIsNoFeedOrAnArticleThatCantBeReadFails()
        {
            Phone.Services.ToString();
            // This page is an article, not a feed, so Update reports failure and keeps the items
            // it had.
            var rss = new RSS { Uri = "http://www.tvguide.com/story/2.html" };
            rss.Items.Add(new RSSItem { Title = "kept" });
            bool? ok = null;
            rss.Update(b => ok = b);
            Phone.Until(() => ok != null);
            Assert.False(ok);
            Assert.Equal("kept", rss.Items.Single().Title);

            // The first feed's article page is missing: the page gets null.
            var feed = ViewModelLocator.MainStatic.MergedRSS.RSSs.Single(r => r.Id == 1);
            string html = "";
            feed.LoadItem(new RSSItem { Parent = feed, Link = "http://www.allocine.fr/story/0.html" }, h => html = h);
            // html starts as "" so that the wait can tell a reply came, since null is also a
            // reply.
            Phone.Until(() => html != "");
            Assert.Null(html);
        }

        [Fact]
        public void MergedRSSKeepsTheNewest20ItemsOfTheRegisteredFeeds()
        {
            var merged = new MergedRSS();
            for (int id = 1; id <= 3; id++)
            {
                var rss = new RSS { Id = id };
                // Item d of feed id is d × id days old, so feed 1 spans 0 to 14 days back and feed
                // 3 spans 0 to 42 in steps of 3.
                rss.Items.AddRange(Enumerable.Range(0, 15).Select(d => new RSSItem { Parent = rss, Date = DateTime.Today.AddDays(-d * id) }));
                merged.RSSs.Add(rss);
            }
            merged.SetRegistered(new List<int> { 1, 3 });

            var items = merged.MergedRSSItem;
            // Feeds 1 and 3 give 30 items. All 15 of feed 1 plus the 0, 3, 6, 9 and 12 day items
            // of feed 3 make the newest 20, so the oldest kept is feed 1's 14-day item.
            Assert.Equal(20, items.Count);
            Assert.DoesNotContain(items, i => i.Parent.Id == 2);
            Assert.Equal(items.OrderByDescending(i => i.Date), items);
            Assert.Equal(DateTime.Today.AddDays(-14), items[19].Date);

            // An empty registration empties the merge.
            merged.SetRegistered(new List<int>());
            Assert.Empty(merged.MergedRSSItem);
        }

        [Theory]
        [InlineData("Tue, 10 Jun 2003 04:00:00 GMT", 4)]
        [InlineData("Tue, 10 Jun 2003 04:00:00 +0200", 2)]
        [InlineData("Tue, 10 Jun 2003 04:00:00 -0330", 7.5)]
        [InlineData("10 June 03 04:00 EDT", 8)]
        [InlineData("Tue, 10 Jun 2003 04:00:00 PST", 12)]
        public void W3CDateTimeReadsRfc822Zones(string s, double utcHours)
        {
            // Each zone shifts the 04:00 time to UTC: +0200 gives 2, -0330 gives 7.5, EDT gives 8
            // and PST gives 12.
            Assert.Equal(new DateTime(2003, 6, 10).AddHours(utcHours), Fuse.W3CDateTime.Parse(s).DateTime.ToUniversalTime());
        }
    }
}
