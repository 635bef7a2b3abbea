/*
 * Checks the social features of the running app against the services the tests reach over HTTP,
 * reading results back with Get. Accounts are signed in and out from the settings page. The other
 * tests set TwitterAccess or TraktAccess on the main view model directly, open the show with
 * OpenShow and send messages, comments and ratings from its pages. Each sent text carries
 * DateTime.Now.Ticks, so a search finds only what this run posted. The tests poll with Phone.Until
 * because posts and lists arrive after the taps return.
 */
using System;
using System.Linq;
using System.Net.Http;
using Microsoft.Phone.Shell;
using TVShow.Resources;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>Twitter, Facebook and Trakt accounts from the settings; tweets about a show; a show's message and an
    /// episode's comment shared.</summary>
    public class SocialTests
    {
        private static string Get(string url)
        {
            // Blocks on Result, so a failed request throws here and fails the test.
            return new HttpClient().GetStringAsync(url).Result;
        }

        private static void OpenShow()
        {
            Phone.AddShow("24101", "Harbor Lights");
            Phone.Do("tap ListMyTVShow[0]");
        }

        [Fact]
        public void AccountsConnectAndDisconnectFromTheSettings()
        {
            var main = Phone.Launch();
            // Clearing the stored accounts and logging out of Facebook makes all three start
            // unconnected, which the first assertion checks once the Facebook name has been read.
            main.TwitterAccess = null;
            main.TraktAccess = null;
            main.Pseudo = null;
            Get("https://www.facebook.com/logout.php");
            Phone.Do("tap settings");
            var page = Assert.IsType<SettingPage>(PhoneHost.Page);
            // FBName starts empty and is filled after the page loads, so the test waits for any
            // text before comparing.
            Phone.Until(() => page.FBName.Text != "");
            Assert.Equal(AppResources.NotConnected, page.FBName.Text);

            // Each sign-in page goes back to the settings once its last reply, read on a network thread, is in.
            Phone.Do("tap twitter");
            Phone.Until(() => PhoneHost.Page == page);
            Phone.Do("tap facebook");
            Phone.Until(() => PhoneHost.Page == page);
            Phone.Do("tap trakt");
            Phone.Do("type UserName sam");
            Phone.Do("type Password secret");
            Phone.Do("tap Login");
            // The Facebook and Twitter names are filled in after their replies arrive, so the wait
            // covers both before the three names and the stored Trakt password are checked.
            Phone.Until(() => page.FBName.Text == "Sam Viewer" && page.TwitterName.Text == "tvshow_viewer");
            Assert.Same(page, PhoneHost.Page);
            Assert.Equal(new[] { "tvshow_viewer", "Sam Viewer", "sam" }, new[] { page.TwitterName.Text, page.FBName.Text, page.TraktName.Text });
            Assert.Equal("tvshow_viewer", main.Pseudo);
            Assert.Equal("secret", main.TraktAccess.Password);

            foreach (var name in new[] { "twitter", "facebook", "trakt" })
            {
                // Sets the reply to the next prompt to cancel; cancelling keeps each account, so
                // no name may show NotConnected.
                Phone.Do("answer cancel");
                Phone.Do("tap " + name);
                Assert.DoesNotContain(AppResources.NotConnected, new[] { page.TwitterName.Text, page.FBName.Text, page.TraktName.Text });
            }
            // Without a cancel, each tap disconnects its account: Distinct collapses the three
            // labels to one NotConnected, and both stored accesses become null.
            foreach (var name in new[] { "twitter", "facebook", "trakt" })
                Phone.Do("tap " + name);
            Assert.Equal(new[] { AppResources.NotConnected }, new[] { page.TwitterName.Text, page.FBName.Text, page.TraktName.Text }.Distinct());
            Assert.Null(main.TwitterAccess);
            Assert.Null(main.TraktAccess);
        }

        [Fact]
        public void ShowMessageGoesToFacebookAndTwitterAndTheTweetIsListed()
        {
            var main = Phone.Launch();
            main.TwitterAccess = new TwitterAccess { AccessToken = "40401-a", AccessTokenSecret = "b", ScreenName = "tvshow_viewer" };
            OpenShow();
            // The ticks make the message unique, so the feed and search checks cannot match an
            // earlier run's post.
            string message = "Lamp lit " + DateTime.Now.Ticks;
            Phone.Do("tap facebook");
            // The send button stays disabled until a message is typed, and Phone.Do returns that
            // state instead of tapping.
            Assert.Equal("ButtonSendFacebook is disabled", Phone.Do("tap ButtonSendFacebook"));
            Phone.Do("type FacebookMsg " + message);
            // Ticking both boxes sends the same text to Facebook and Twitter with one tap.
            Phone.Do("tap FBCheck");
            Phone.Do("tap TwitterCheck");
            Phone.Do("tap ButtonSendFacebook");
            // message.Split(' ')[2] is the ticks number, the third word of "Lamp lit <ticks>",
            // used as the search term; the tweet must carry the show's and the app's hashtags
            // after the text.
            Phone.Until(() => Get("https://graph.facebook.com/me/feed?access_token=t").Contains("\"message\":\"" + message + "\"")
                && Get("http://search.twitter.com/search.json?q=" + message.Split(' ')[2]).Contains(message + " #HarborLights #TVShow"));

            Phone.Do("tap twitter");
            Assert.IsType<TwitterPage>(PhoneHost.Page);
            var tweets = ViewModelLocator.TVShowStatic.Twitter.Tweets;
            // The tweet list loads after the page opens; its first item must be the message just
            // sent.
            Phone.Until(() => tweets.Count > 0);
            Assert.Equal(message + " #HarborLights #TVShow", tweets.First().Text);
            Assert.Contains("\"message\":\"" + message + "\"", Get("https://graph.facebook.com/me/feed?access_token=t"));
        }

        [Fact]
        public void TwitterPageLoadsMoreAtTheListsEndAndGoesBackUp()
        {
            Phone.Launch();
            var helper = new TwitterHelper(new TwitterAccess { AccessToken = "40401-a", AccessTokenSecret = "b" });
            string run = "run" + DateTime.Now.Ticks;
            // Posts fifteen tweets sharing one run token; splitting the search reply on from_user
            // gives 16 parts once all 15 are found.
            for (int i = 0; i < 15; i++)
                helper.NewTweet("#HarborLights " + run + " " + i);
            Phone.Until(() => Get("http://search.twitter.com/search.json?rpp=100&q=" + run).Split("from_user\"").Length == 16);
            OpenShow();
            Phone.Do("tap twitter");
            var tweets = ViewModelLocator.TVShowStatic.Twitter.Tweets;
            Phone.Until(() => tweets.Count > 0);
            Assert.Equal(15, tweets.Count);

            // The first drag does not reach the list's end, so nothing more loads; the second
            // does, and the list reports item 15 as scrolled to.
            Phone.Do("drag Scroll 0 -800");
            Assert.Equal(15, tweets.Count);
            Phone.Do("drag Scroll 0 -800");
            Phone.Until(() => tweets.Count > 15);
            Assert.True(tweets.Count > 15);
            Assert.Contains("ListBox Scroll (scrolled to item 15)", PhoneHost.Screen());
            // appbar 1 returns to the top, so the screen no longer reports a scrolled item; appbar
            // 2 reloads and the list drops back to 15.
            Phone.Do("appbar 1");
            Assert.Contains("ListBox Scroll\n", PhoneHost.Screen());
            Phone.Do("appbar 2");
            Phone.Until(() => tweets.Count == 15);
            Assert.Equal(15, tweets.Count);
            // After the refresh, the list's end loads more again.
            Phone.Do("drag Scroll 0 -1600");
            Phone.Until(() => tweets.Count > 15);
            Assert.True(tweets.Count > 15);
        }

        [Fact]
        public void EpisodeCommentAndRatingReachTraktAndTheShoutIsListed()
        {
            var main = Phone.Launch();
            // Both accounts are set directly: Trakt gets the comment and the rating, and the
            // rating is also tweeted.
            main.TraktAccess = new Trakt.TraktAccess { Username = "sam", Password = "pw" };
            main.TwitterAccess = new TwitterAccess { AccessToken = "40401-a", AccessTokenSecret = "b", ScreenName = "tvshow_viewer" };
            OpenShow();
            // Row 5 is 2x04, after the Season 2 header and 2x08 to 2x05; its vote count is read
            // once loaded, as the baseline for the +1 check.
            Phone.Do("tap Jump[5]");
            Phone.Until(() => ViewModelLocator.EpisodeStatic.Episode.RatingNbrPerson > 0);
            int votes = ViewModelLocator.EpisodeStatic.Episode.RatingNbrPerson;
            string message = "Breakwater again " + DateTime.Now.Ticks;
            // appbar 2 opens the comment form; with TraktCheck ticked the comment goes to Trakt.
            Phone.Do("appbar 2");
            Phone.Do("type PseudoMsg sam");
            Phone.Do("type FacebookMsg " + message);
            Phone.Do("tap TraktCheck");
            Phone.Do("tap ButtonSendFacebook");
            Phone.Do("tap rate");
            Phone.Do("tap TraktCheck");
            Phone.Do("tap TwitterCheck");
            Phone.Do("appbar 1");
            // Leaving and reopening the episode reloads its comments and rating, where the shout
            // must appear with " (via TVShow for wp7)" appended and exactly one more vote.
            Phone.Do("back");
            Phone.Do("tap Jump[5]");
            string shout = message + " (via TVShow for wp7)";
            Phone.Until(() => ViewModelLocator.EpisodeStatic.Comments.Any(c => c.Text == shout) && ViewModelLocator.EpisodeStatic.Episode.RatingNbrPerson > votes);
            Assert.Contains(ViewModelLocator.EpisodeStatic.Comments, c => c.Pseudo == "sam" && c.Text == shout);
            Assert.Equal(votes + 1, ViewModelLocator.EpisodeStatic.Episode.RatingNbrPerson);
            Phone.Until(() => Get("http://search.twitter.com/search.json?q=S02E04").Contains("My rating"));
            Assert.Matches("#HarborLights S02E04 : My rating: \\d+ #TVShow", Get("http://search.twitter.com/search.json?q=S02E04"));
        }
    }
}
