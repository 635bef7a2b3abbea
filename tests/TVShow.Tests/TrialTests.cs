/*
 * Checks the app while the store answers unpaid. The info page shows the trial version and starts
 * its mail and marketplace tasks. The main page shows the trial ribbon and, once a show is
 * followed, one ad, and paid-only actions are refused. Phone.SetStore(true) is used only to check
 * that the version and the trial flag follow the store, and is undone in a finally block. The last
 * test opens the YouTube page from an episode and from the show.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Shell;
using TVShow.Resources;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>The info page, the trial (the store stand-in answers unpaid), YouTube.</summary>
    public class TrialTests
    {
        [Fact]
        public void InfoPageShowsTheTrialVersionAndLaunchesItsTasks()
        {
            Phone.Launch();
            Phone.Do("tap info");
            var page = Assert.IsType<InfoPage>(PhoneHost.Page);
            // The trailing t marks the trial; the paid store gives "2.6", as the third test
            // checks.
            Assert.Equal("Version 2.6t", page.Version.Text);

            // The log is emptied so that log[0] is the contact mail and log[1] the marketplace
            // task, in tap order.
            PhoneHost.TakeLog();
            Phone.Do("tap Contact us");
            Phone.Do("tap iDaft");
            var log = PhoneHost.TakeLog();
            Assert.StartsWith("email compose: to=support@mail.example", log[0]);
            // The mail body holds the app version and this device's id, each on its own line.
            Assert.Contains("app:TVShow 2.6t\ndeviceid:" + Utils.GetDeviceUniqueID() + "\n", log[0]);
            Assert.Equal("marketplace detail: Applications IDAFT_APP_ID", log[1]);
        }

        [Fact]
        public void TrialMainPageOffersTheFullVersionAndShowsAnAdOnceAShowIsFollowed()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; // not en-US: the app's own Ads control, not AdControl
            try
            {
                Phone.Launch();
                var page = Assert.IsType<MainPage>(PhoneHost.Page);
                Assert.Equal(Visibility.Visible, page.LiteRibbon.Visibility);
                Assert.Equal(Visibility.Visible, page.PanoLite.Visibility);
                // With no show followed yet, the layout holds no Ads control; one appears only
                // after a restart with a show.
                Assert.Empty(page.LayoutRoot.Children.OfType<Ads>());
                PhoneHost.TakeLog();
                Phone.Do("tap buy");
                Assert.Contains("marketplace detail: Applications 00000000-0000-0000-0000-000000000000", PhoneHost.TakeLog());

                Phone.AddShow("24101", "Harbor Lights");
                PhoneHost.Launch(typeof(App).Assembly); // the next start makes the main page with a show
                PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(10));
                page = Assert.IsType<MainPage>(PhoneHost.Page);
                Assert.Single(page.LayoutRoot.Children.OfType<Ads>());
                Phone.Do("tap imageAd");
                Assert.Contains(PhoneHost.TakeLog(), l => l.StartsWith("web browser task: http://soma.smaato.example/click?"));
            }
            finally
            {
                // The culture is restored whatever happens, so other tests run under the culture
                // they started with.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnpaidStoreKeepsTheFullVersionGatesClosed()
        {
            // myChannel is cleared first so the null check below shows that RegisterNotif opened
            // no channel while unpaid.
            Notif.Instance.myChannel = null;
            var main = Phone.Launch();
            Assert.True(AppVersion.IsTryout);
            Assert.Equal("2.6t", AppVersion.Version);
            main.RegisterNotif(); // as the settings' live tile and toast switches call it
            Assert.Null(Notif.Instance.myChannel);
            Phone.Do("tap settings");
            PhoneHost.TakeLog();
            // Cloud export is refused the same way, with the full-version message in the log.
            Phone.Do("tap \"export to cloud\"");
            Assert.Contains(PhoneHost.TakeLog(), l => l.Contains(AppResources.NeedFullVersion));

            // Making the store paid flips IsTryout and drops the t from Version at once, without a
            // relaunch.
            Phone.SetStore(true);
            try
            {
                Assert.False(AppVersion.IsTryout);
                Assert.Equal("2.6", AppVersion.Version);
            }
            finally
            {
                Phone.SetStore(false);
            }
        }

        [Fact]
        public void YoutubePageShowsTheVideosOfTheShowOrEpisodeQuery()
        {
            Phone.Launch();
            Phone.AddShow("24101", "Harbor Lights");
            Phone.Do("tap TodayList[0]");
            // From today's episode, appbar 3 searches YouTube for the episode's title and code,
            // and the other episode's clip must not be listed.
            Phone.Do("appbar 3");
            var page = Assert.IsType<YoutubePage>(PhoneHost.Page);
            Assert.Equal("http://m.youtube.com/results?search_query=Riptide+S02E06", page.Browser.Source.AbsoluteUri);
            string screen = PhoneHost.Screen();
            Assert.Contains("Harbor Lights Riptide S02E06 promo", screen);
            Assert.DoesNotContain("Gulls", screen);

            Phone.Do("back");
            Phone.Do("back");
            Phone.Do("tap ListMyTVShow[0]");
            // From the show page, the search is the show's name: both episodes' clips are listed,
            // but not another show with a similar name.
            Phone.Do("tap videos");
            page = Assert.IsType<YoutubePage>(PhoneHost.Page);
            Assert.Equal("http://m.youtube.com/results?search_query=Harbor+Lights", page.Browser.Source.AbsoluteUri);
            screen = PhoneHost.Screen();
            Assert.Contains("Harbor Lights Riptide S02E06 promo", screen);
            Assert.Contains("Harbor Lights Gulls S02E05 clip", screen);
            Assert.DoesNotContain("Harbor Patrol", screen);
        }
    }
}
