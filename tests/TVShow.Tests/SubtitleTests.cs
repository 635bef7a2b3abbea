/*
 * Checks subtitles in the full version. An episode page lists one row per language, and tapping a
 * row opens the subtitle page. There, play starts and pauses the timed text, and the position and
 * text survive rebuilding the subtitle view model. The store is made paid after the show is added
 * and made unpaid again in a finally block. A second test opens the subtitle page for a subtitle
 * whose download fails.
 */
using System;
using System.Reflection;
using Microsoft.Phone.Shell;
using TVShow.Models;
using TVShow.Resources;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>Full version: an episode's subtitles by language; the subtitle page plays one; a missing one says so.</summary>
    public class SubtitleTests
    {
        [Fact]
        public void PaidEpisodePageListsSubtitlesByLanguageAndPlaysOne()
        {
            // The subtitle site's show list loaded anew by the start, as on a new phone.
            typeof(SubtitlePresenter).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Phone.Launch();
            // The show is added while the store is unpaid, and its SubId must already be filled in
            // from the subtitle site's list.
            Assert.Equal("1101", Phone.AddShow("24101", "Harbor Lights").SubId);
            Phone.SetStore(true);
            try
            {
                Phone.Do("tap PreviousList[0]");
                Assert.IsType<EpisodePage>(PhoneHost.Page);
                Episode ep = ViewModelLocator.EpisodeStatic.Episode;
                // Builds the release name shared by both rows, with zero-padded numbers: season 2
                // episode 5 gives Harbor.Lights.S02E05.HDTV., followed by the language code.
                string name = string.Format("Harbor.Lights.S{0:00}E{1:00}.HDTV.", ep.Season, ep.SeasonNum);
                string screen = "";
                // The list is complete once the second row, French, is shown; the screen text read
                // at that moment is the one checked.
                Phone.Until(() => (screen = PhoneHost.Screen()).Contains("[1] French | "));
                Assert.Contains("[0] English | " + name + "en\n", screen);
                Assert.Contains("[1] French | " + name + "fr\n", screen);

                Phone.Do("tap " + name + "en");
                // Status equals DataLoading while the subtitle loads; before play no line is
                // shown.
                Phone.Until(() => ViewModelLocator.SubtitleStatic.Status != AppResources.DataLoading);
                Assert.IsType<SubtitlePage>(PhoneHost.Page);
                Assert.DoesNotContain("[en]", PhoneHost.Screen());
                Phone.Do("tap play");
                Phone.Do("wait 1.5");
                string first = string.Format("[en] Harbor Lights {0}x{1:00} - {2}", ep.Season, ep.SeasonNum, ep.Title);
                Assert.Contains("\"" + first + "\"", PhoneHost.Screen());
                // A second play tap pauses, so Position stays the same over a further second.
                Phone.Do("tap play");
                double paused = ViewModelLocator.SubtitleStatic.Position;
                Phone.Do("wait 1");
                Assert.Equal(paused, ViewModelLocator.SubtitleStatic.Position);

                // Leaving keeps the subtitle and its position for a new player, as after the app was stopped.
                Phone.Do("leave");
                // ClearSubtitle makes SubtitleStatic a new view model, so matching values can only
                // come from what leaving stored.
                ViewModelLocator.ClearSubtitle();
                Assert.Equal(paused, ViewModelLocator.SubtitleStatic.Position);
                Assert.Equal(first, ViewModelLocator.SubtitleStatic.Text);
                Phone.Do("return");
            }
            finally
            {
                Phone.SetStore(false);
            }
        }

        [Fact]
        public void SubtitleThatCannotBeDownloadedSaysSo()
        {
            Phone.Launch();
            // The subtitle with Id 1 cannot be downloaded, as the assertions below expect;
            // navigating straight to the page skips the episode page's list.
            ViewModelLocator.SubtitleStatic.SetSubtitle(new Subtitle { Id = "1" }.Uri);
            PhoneHost.Frame.Navigate(new Uri("/SubtitlePage.xaml", UriKind.Relative));
            Phone.Until(() => ViewModelLocator.SubtitleStatic.Status != AppResources.DataLoading);
            Assert.Contains(AppResources.CantLoadSubtitle, PhoneHost.Screen());
            Assert.Empty(ViewModelLocator.SubtitleStatic.Elems);
        }
    }
}
