/*
 * Drives the search page and the main page's panels on shows added through the Phone helpers. The
 * panel checks depend on the two shows having episodes at fixed day offsets from today, and the
 * status and notice checks compare against AppResources texts. FollowingDisplay is changed inside
 * a try, so the shared MainStatic is set back to 0 even when an assert fails.
 */
using System;
using System.Linq;
using Microsoft.Phone.Shell;
using TVShow.Resources;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>Search and add a show; the main page's panels from episodes at known offsets; its menus.</summary>
    public class SearchTests
    {
        [Fact]
        public void SearchesAndAddsAShowThroughTheSearchPage()
        {
            var main = Phone.Launch();
            Phone.Do("tap NoTVShowButton");
            // A search typed before the last one's reply: that reply is not listed.
            foreach (string text in new[] { "orchard", "harbor" })
            {
                // Execute rather than Do, so the second search is typed before the first reply has
                // been handled.
                PhoneHost.Execute("type SearchTextBox " + text);
                PhoneHost.Execute("key SearchTextBox Enter");
            }
            PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(20));
            var search = ViewModelLocator.SearchStatic;
            // Waits until Status leaves Searching.
            Phone.Until(() => search.Status != AppResources.Searching);
            Assert.Equal(new[] { "Harbor Lights", "Harbor Patrol" }, search.Results.Select(r => r.Title).ToArray());
            // With no result selected, the add button answers that it is disabled.
            Assert.Contains("disabled", Phone.Do("appbar 1"));

            Phone.Do("select SearchList 1");
            Phone.Do("appbar 1");
            var show = main.MyTVShows.Single();
            // Waits up to 10 s for the episodes, then lets the app run for one more second.
            for (int i = 0; i < 50 && show.Episodes.Count == 0; i++)
                PhoneHost.Wait(TimeSpan.FromMilliseconds(200));
            Phone.Do("wait 1");

            Assert.IsType<MainPage>(PhoneHost.Page);
            Assert.Equal("24102", show.Id);
            Assert.Contains(string.Format(AppResources.TVShowAdded, "Harbor Patrol"), PhoneHost.Screen());
            // Adding clears the results, and Harbor Patrol's Mayday is the only episode in the
            // first Following group.
            Assert.Empty(search.Results);
            Assert.Equal("Mayday", main.Following.First().Single().Title);
        }

        [Fact]
        public void SearchStatusSaysNoResultAndEmptyTextSearchesNothing()
        {
            Phone.Launch();
            Phone.Do("tap NoTVShowButton");
            var search = ViewModelLocator.SearchStatic;
            Phone.Do("type SearchTextBox zebra");
            Phone.Do("key SearchTextBox Enter");
            Phone.Until(() => search.Status != AppResources.Searching);
            // A search with no match sets the no-result status.
            Assert.Equal(AppResources.SearchNoResult, search.Status);

            // Leaving the app and coming back keeps the typed text.
            Phone.Do("leave");
            Phone.Do("return");
            Assert.Equal("zebra", ((SearchTvShow)PhoneHost.Page).SearchTextBox.Text);

            // A blank text searches nothing: the status stays null and there are no results.
            Phone.Do("type SearchTextBox  ");
            Phone.Do("key SearchTextBox Enter");
            Assert.Null(search.Status);
            Assert.Empty(search.Results);
            Phone.Do("back");
        }

        [Fact]
        public void PanelsFillFromEpisodesAtKnownOffsets()
        {
            var main = Phone.Launch();
            Phone.AddShow("24101", "Harbor Lights");
            Phone.AddShow("24102", "Harbor Patrol");

            Assert.Equal("today", main.HomePanelChoice);
            Assert.Equal(new[] { "Riptide" }, main.Today.Select(e => e.Title).ToArray());
            Assert.Equal(new[] { "Pilot", "Night Shift" }, main.ToSee.Select(e => e.Title).ToArray());
            // newest first; today's episode joins once aired
            Assert.Equal(new[] { "Dry Dock", "Gulls", "Man Overboard" }, main.PreviousUnseen.SkipWhile(e => e.Title == "Riptide").Take(3).Select(e => e.Title).ToArray());
            // The two shows have 16 unseen episodes in all, and the screen states the same count.
            Assert.Equal(16, main.MyTVShows.Sum(t => t.UnSeenNbr));
            Assert.Contains("UnseenCount \"You therefore have 16 episodes not seen.\"", PhoneHost.Screen());
            try
            {
                // tomorrow, within 7 days, within 14 days
                main.FollowingDisplay = 0;
                Assert.Equal(new[] { "Mayday", "Shore Leave", "Nor'easter|Slack Water" }, Titles(main));
                // tomorrow, this week, next week (weeks start on Monday): in 4 days is this week from Monday to Wednesday
                main.FollowingDisplay = 1;
                // Monday-based weekday: Sunday's 0 becomes 6 and Monday's 1 becomes 0.
                int weekday = ((int)DateTime.Now.DayOfWeek + 6) % 7;
                // From Monday to Wednesday (below 3), the 4-day episode is still this week. From
                // Thursday to Saturday it moves to next week along with Nor'easter and Slack
                // Water. On Sunday, Slack Water falls beyond next week.
                Assert.Equal(weekday < 3 ? new[] { "Mayday", "Shore Leave", "Nor'easter|Slack Water" }
                    : weekday < 6 ? new[] { "Mayday", "", "Shore Leave|Nor'easter|Slack Water" }
                    : new[] { "Mayday", "", "Shore Leave|Nor'easter" }, Titles(main));
                // tomorrow, then the next five days by name
                main.FollowingDisplay = 2;
                // Six groups, tomorrow and then one per day, with Shore Leave in the fourth.
                Assert.Equal(new[] { "Mayday", "", "", "Shore Leave", "", "" }, Titles(main));
                // The second group's title is the lower-case name of the day after tomorrow in the
                // current culture.
                Assert.Equal(DateTime.Now.AddDays(2).ToString("dddd").ToLower(), main.Following[1].Title);
            }
            finally
            {
                main.FollowingDisplay = 0;
            }
        }

        [Fact]
        public void MenusMarkSeenAndRemoveAShow()
        {
            var main = Phone.Launch();
            var lights = Phone.AddShow("24101", "Harbor Lights");
            var patrol = Phone.AddShow("24102", "Harbor Patrol");

            // Dry Dock is looked up by title because its index shifts once Riptide has aired.
            int dryDock = main.PreviousUnseen.ToList().FindIndex(e => e.Title == "Dry Dock");
            Phone.Do("tap PreviousList[" + dryDock + "]/mark as seen");
            // One fewer unseen episode leaves 15.
            Assert.Equal(15, main.MyTVShows.Sum(t => t.UnSeenNbr));
            Assert.DoesNotContain(main.PreviousUnseen, e => e.Title == "Dry Dock");

            // All seen on Harbor Patrol leaves it with 0 unseen and only Pilot in ToSee.
            Phone.Do("tap ListMyTVShow[1]/all seen");
            Assert.Equal(0, patrol.UnSeenNbr);
            Assert.Equal(new[] { "Pilot" }, main.ToSee.Select(e => e.Title).ToArray());

            Phone.Do("tap ListMyTVShow[1]/remove");
            Assert.Equal(new[] { lights }, main.MyTVShows.ToArray());
            // With Harbor Patrol gone, the first Following group that held Mayday is empty.
            Assert.Empty(Titles(main)[0]);

            Phone.Do("tap ListMyTVShow[0]");
            // Tapping the remaining show opens it as TVShowStatic's show.
            Assert.Same(lights, ViewModelLocator.TVShowStatic.TVShow);
        }

        /// <summary>
        /// Joins each Following group's titles with |, giving an empty string for an empty group.
        /// </summary>
        private static string[] Titles(MainViewModel main)
        {
            return main.Following.Select(g => string.Join("|", g.Select(e => e.Title))).ToArray();
        }
    }
}
