using System;
using System.Linq;
using Microsoft.Phone.Shell;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>J17-J19: Twitter, Facebook and Trakt: connect, tweets about a show, sharing.</summary>
    public class SocialTests
    {
        private static void Open(string path)
        {
            PhoneHost.Page.NavigationService.Navigate(new Uri(path, UriKind.Relative));
            PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(20));
        }

        [Fact]
        public void TwitterConnectsThroughTheAuthPage()
        {
            var main = Phone.Launch();
            main.TwitterAccess = null;
            main.Pseudo = null;
            Open("/Twitter/TwitterAuthPage.xaml");
            Phone.Do("wait 1");
            foreach (var l in PhoneHost.TakeLog()) Console.Error.WriteLine("LOG " + l);
            Assert.IsType<MainPage>(PhoneHost.Page);
            Assert.Equal("tvshow_viewer", main.TwitterAccess.ScreenName);
            Assert.Equal("tvshow_viewer", main.Pseudo);
        }
    
        [Fact]
        public void FacebookAndTraktConnectThroughTheirPages()
        {
            var main = Phone.Launch();
            main.TraktAccess = null;
            Open("/Facebook/FacebookAuthPage.xaml");
            foreach (var l in PhoneHost.TakeLog()) Console.Error.WriteLine("LOG " + l);
            Assert.IsType<MainPage>(PhoneHost.Page);

            Open("/Trakt/TraktAuthPage.xaml");
            Console.Error.WriteLine(PhoneHost.Screen());
            Phone.Do("type UserName sam");
            Phone.Do("type Password secret");
            Phone.Do("tap Login");
            foreach (var l in PhoneHost.TakeLog()) Console.Error.WriteLine("LOG " + l);
            Assert.IsType<MainPage>(PhoneHost.Page);
            Assert.Equal("sam", main.TraktAccess.Username);
            Assert.Equal("secret", main.TraktAccess.Password);
        }
    }
}
