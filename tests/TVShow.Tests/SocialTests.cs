using System;
using System.Linq;
using System.Net.Http;
using Microsoft.Phone.Shell;
using TVShow.Resources;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>J17-J19: Twitter, Facebook and Trakt accounts from the settings; tweets about a show; a show's message and an
    /// episode's comment shared.</summary>
    public class SocialTests
    {
        private static string Get(string url)
        {
            return new HttpClient().GetStringAsync(url).Result;
        }

        /// <summary>The Facebook wall once it holds the text (posts are answered on a network thread).</summary>
        private static string Wall(string text)
        {
            string wall = "";
            for (int i = 0; i < 50 && !wall.Contains(text); i++)
            {
                PhoneHost.Wait(TimeSpan.FromMilliseconds(100));
                wall = Get("https://graph.facebook.com/me/feed?access_token=t");
            }
            return wall;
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
            main.TwitterAccess = null;
            main.TraktAccess = null;
            main.Pseudo = null;
            Get("https://www.facebook.com/logout.php");
            Phone.Do("tap settings");
            var page = Assert.IsType<SettingPage>(PhoneHost.Page);
            Assert.Equal(AppResources.NotConnected, page.FBName.Text);

            Phone.Do("tap twitter");
            Phone.Do("tap facebook");
            Phone.Do("tap trakt");
            Phone.Do("type UserName sam");
            Phone.Do("type Password secret");
            Phone.Do("tap Login");
            Assert.Same(page, PhoneHost.Page);
            Assert.Equal(new[] { "tvshow_viewer", "Sam Viewer", "sam" }, new[] { page.TwitterName.Text, page.FBName.Text, page.TraktName.Text });
            Assert.Equal("tvshow_viewer", main.Pseudo);
            Assert.Equal("secret", main.TraktAccess.Password);

            foreach (var name in new[] { "twitter", "facebook", "trakt" })
            {
                Phone.Do("answer cancel");
                Phone.Do("tap " + name);
                Assert.DoesNotContain(AppResources.NotConnected, new[] { page.TwitterName.Text, page.FBName.Text, page.TraktName.Text });
            }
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
            string message = "Lamp lit " + DateTime.Now.Ticks;
            Phone.Do("tap facebook");
            Phone.Do("type FacebookMsg " + message);
            Phone.Do("tap FBCheck");
            Phone.Do("tap TwitterCheck");
            Phone.Do("tap ButtonSendFacebook");
            Assert.Contains("\"message\":\"" + message + "\"", Wall(message));

            Phone.Do("tap twitter");
            Assert.IsType<TwitterPage>(PhoneHost.Page);
            Assert.Equal(message + " #HarborLights #TVShow", ViewModelLocator.TVShowStatic.Twitter.Tweets.First().Text);
        }

        [Fact]
        public void TwitterPageLoadsMoreAtTheListsEndAndGoesBackUp()
        {
            Phone.Launch();
            var helper = new TwitterHelper(new TwitterAccess { AccessToken = "40401-a", AccessTokenSecret = "b" });
            for (int i = 0; i < 15; i++)
                helper.NewTweet("#HarborLights tweet " + i);
            OpenShow();
            Phone.Do("tap twitter");
            var tweets = ViewModelLocator.TVShowStatic.Twitter.Tweets;
            Assert.Equal(15, tweets.Count);

            Phone.Do("drag Scroll 0 -800");
            Assert.Equal(15, tweets.Count);
            Phone.Do("drag Scroll 0 -800");
            Assert.True(tweets.Count > 15);
            Assert.Contains("ListBox Scroll (scrolled to item 15)", PhoneHost.Screen());
            Phone.Do("appbar 1");
            Assert.Contains("ListBox Scroll\n", PhoneHost.Screen());
            Phone.Do("appbar 2");
            Assert.Equal(15, tweets.Count);
        }

        [Fact]
        public void EpisodeCommentAndRatingReachTraktAndTheShoutIsListed()
        {
            var main = Phone.Launch();
            main.TraktAccess = new Trakt.TraktAccess { Username = "sam", Password = "pw" };
            OpenShow();
            Phone.Do("tap Jump[5]");
            int votes = ViewModelLocator.EpisodeStatic.Episode.RatingNbrPerson;
            string message = "Breakwater again " + DateTime.Now.Ticks;
            Phone.Do("appbar 2");
            Phone.Do("type PseudoMsg sam");
            Phone.Do("type FacebookMsg " + message);
            Phone.Do("tap TraktCheck");
            Phone.Do("tap ButtonSendFacebook");
            Phone.Do("tap rate");
            Phone.Do("tap TraktCheck");
            Phone.Do("appbar 1");
            Phone.Do("back");
            Phone.Do("tap Jump[5]");
            var comments = ViewModelLocator.EpisodeStatic.Comments;
            Assert.Contains(comments, c => c.Pseudo == "sam" && c.Text == message + " (via TVShow for wp7)");
            Assert.Equal(votes + 1, ViewModelLocator.EpisodeStatic.Episode.RatingNbrPerson);
        }
    }
}
