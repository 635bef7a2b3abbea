using System;
using System.Linq;
using System.Reflection.Emit;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using TVShow.Models;
using TVShow.Resources;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>J13 (full version): an episode's subtitles by language; the subtitle page plays one; a missing one says so.</summary>
    public class SubtitleTests
    {
        /// <summary>The store stand-in paid or not, and AppVersion's static constructor run again (from emitted code:
        /// TypeInitializer.Invoke does not run it a second time on this runtime).</summary>
        private static void SetPaid(bool paid)
        {
            LicenseInformation.SetPaidForTests(paid);
            var rerun = new DynamicMethod("RerunAppVersion", null, Type.EmptyTypes, typeof(AppVersion).Module, true);
            var il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, typeof(AppVersion).TypeInitializer);
            il.Emit(OpCodes.Ret);
            rerun.Invoke(null, null);
        }

        /// <summary>The show added, the store paid, the episode's subtitles downloaded.</summary>
        private static Episode PaidEpisode(string title)
        {
            Phone.Launch();
            var show = Phone.AddShow("24101", "Harbor Lights");
            Assert.Equal("1101", show.SubId);
            SetPaid(true);
            var ep = show.Episodes.First(e => e.Title == title);
            ep.DownloadData();
            PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(20));
            return ep;
        }

        [Fact]
        public void EpisodeSubtitlesAreListedByLanguage()
        {
            try
            {
                var ep = PaidEpisode("Pilot");
                Assert.Equal(new[] { "English", "French" }, ep.SubtitlesByLang.Select(g => g.Title).ToArray());
                Assert.Equal("Harbor.Lights.S01E01.HDTV.fr", ep.SubtitlesByLang[1].Single().Title);
            }
            finally
            {
                SetPaid(false);
            }
        }

        [Fact]
        public void PlayingMovesTheShownText()
        {
            try
            {
                var ep = PaidEpisode("Pilot");
                ViewModelLocator.SubtitleStatic.SetSubtitle(ep.Subtitles[0].Uri);
                PhoneHost.Frame.Navigate(new Uri("/SubtitlePage.xaml", UriKind.Relative));
                PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(10));
                Assert.IsType<SubtitlePage>(PhoneHost.Page);
                Assert.DoesNotContain("[en]", PhoneHost.Screen());

                Phone.Do("tap play");
                Phone.Do("wait 1.5");
                Assert.Contains("\"[en] Harbor Lights 1x01 - Pilot\"", PhoneHost.Screen());
                Phone.Do("tap play");
                double paused = ViewModelLocator.SubtitleStatic.Position;
                Phone.Do("wait 0.5");
                Assert.Equal(paused, ViewModelLocator.SubtitleStatic.Position);
            }
            finally
            {
                SetPaid(false);
            }
        }

        [Fact]
        public void SubtitleThatCannotBeDownloadedSaysSo()
        {
            Phone.Launch();
            ViewModelLocator.SubtitleStatic.SetSubtitle(new Subtitle { Id = "1" }.Uri);
            PhoneHost.Frame.Navigate(new Uri("/SubtitlePage.xaml", UriKind.Relative));
            PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(10));
            Assert.Contains(AppResources.CantLoadSubtitle, PhoneHost.Screen());
            Assert.Empty(ViewModelLocator.SubtitleStatic.Elems);
        }
    }
}
