/*
 * Tests the episode page through the Phone helpers. Open launches the app, adds one show and taps
 * an episode in a main page list, after which EpisodeStatic holds the episode that the page shows.
 * The tests then wait for the rating, images and comments fetched from the services, toggle seen
 * through the app bar, and rate through NotePickerPage. A posted comment must later come back from
 * the server as a separate object.
 */
using System.Linq;
using System.Windows;
using Microsoft.Phone.Shell;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>The episode page (details, seen, recap, pictures, comments), rating through the note picker, posting a comment.</summary>
    public class EpisodeTests
    {
        /// <summary>
        /// For PreviousList, Gulls is found by title because its index depends on whether Riptide
        /// has aired yet; other lists open their first entry.
        /// </summary>
        private static EpisodePage Open(string list)
        {
            Phone.Launch();
            Phone.AddShow("24101", "Harbor Lights");
            // Riptide airs today at 20:00 GMT: from then on it comes before Gulls in the previous episodes.
            int index = list == "PreviousList" ? ViewModelLocator.MainStatic.PreviousUnseen.ToList().FindIndex(e => e.Title == "Gulls") : 0;
            Phone.Do("tap " + list + "[" + index + "]");
            return Assert.IsType<EpisodePage>(PhoneHost.Page);
        }

        [Fact]
        public void OpeningAnEpisodeShowsItsPagesAndCommentsAndTogglesSeen()
        {
            EpisodePage page = Open("PreviousList");
            Models.Episode episode = ViewModelLocator.EpisodeStatic.Episode;
            Assert.Equal("Gulls", episode.Title);
            // Waits up to 10 s for three asynchronous replies: the rating, both images and both
            // expected comments. The ?. keeps the condition false while Comments is still null.
            Phone.Until(() => episode.RatingNbrPerson > 0 && episode.Images.Count == 2 && ViewModelLocator.EpisodeStatic.Comments?.Count(c => c.Pseudo == "marie_k" || c.Pseudo == "lighthousefan") == 2);

            Assert.True(episode.RatingNbrPerson > 0);
            // Cross-checks the rating against the episode's own web page, where it must appear
            // with one decimal and a point, then "/10 (" and the vote count.
            Assert.Contains(episode.Rating.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "/10 (" + episode.RatingNbrPerson + " Votes",
                new System.Net.WebClient().DownloadString(episode.Uri));
            string screen = PhoneHost.Screen();
            Assert.Contains("TextBlock \"" + episode.RatingNbrPerson + "\"", screen);
            // The recap text must appear as the TextBlock nested under the LongTextBlock named
            // Recap in the screen dump.
            Assert.Matches("LongTextBlock Recap\n\\s+TextBlock \"The town meeting turns against the Whitfields.\"", screen);
            Assert.Equal(2, episode.Images.Count);
            // The own server's comment and Trakt's shout, newest first.
            Assert.Equal(new[] { "lighthousefan", "marie_k" }, ViewModelLocator.EpisodeStatic.Comments.Select(c => c.Pseudo).ToArray());
            Assert.Equal(Visibility.Collapsed, ViewModelLocator.EpisodeStatic.HasNoComment);
            // The trial hides the subtitles.
            Assert.Equal(Visibility.Collapsed, page.SubtitleGrid.Visibility);
            Assert.Equal(Visibility.Visible, page.SubtitleNeedFull.Visibility);

            // The first toggle marks the episode seen and relabels the first button Unseen; the
            // second toggle clears the mark.
            Phone.Do("appbar 1");
            Assert.True(episode.Seen);
            Assert.Equal("Unseen", ((ApplicationBarIconButton)page.ApplicationBar.Buttons[0]).Text);
            Phone.Do("appbar 1");
            Assert.False(episode.Seen);

            // The episode kept in the state is gone from the show after an update: the view model starts with none.
            PhoneApplicationService.Current.State["episode"] = 9999;
            // Rebuilding the view model with an id that no episode has must leave Episode null.
            ViewModelLocator.ClearEpisode();
            Assert.Null(ViewModelLocator.EpisodeStatic.Episode);
        }

        [Fact]
        public void RatingThroughTheNotePickerSetsTheMarkAndSeenCancelAndBackChangeNothing()
        {
            Open("TodayList");
            Models.Episode episode = ViewModelLocator.EpisodeStatic.Episode;

            // The picker starts on 5 for an episode that has no mark yet (MyRating -1).
            Phone.Do("menu 2");
            var picker = Assert.IsType<NotePickerPage>(PhoneHost.Page);
            Assert.Equal(5, picker.PrimarySelector.DataSource.SelectedItem);
            Phone.Do("select PrimarySelector 3");
            // Going back after picking 3 discards the choice: the episode stays unrated and
            // unseen.
            Phone.Do("back");
            Assert.IsType<EpisodePage>(PhoneHost.Page);
            Assert.Equal(-1, episode.MyRating);
            Assert.False(episode.Seen);

            Phone.Do("menu 2");
            Phone.Do("select PrimarySelector 8");
            // Confirming keeps the mark 8 and also marks the episode seen.
            Phone.Do("appbar 1");
            var page = Assert.IsType<EpisodePage>(PhoneHost.Page);
            Assert.Equal(8, episode.MyRating);
            Assert.True(episode.Seen);
            Assert.Equal("Unseen", ((ApplicationBarIconButton)page.ApplicationBar.Buttons[0]).Text);

            // Reopened, the picker starts at the stored 8. Picking 2 and leaving through app bar 2
            // keeps the mark at 8.
            Phone.Do("tap rate");
            picker = Assert.IsType<NotePickerPage>(PhoneHost.Page);
            Assert.Equal(8, picker.PrimarySelector.DataSource.SelectedItem);
            Phone.Do("select PrimarySelector 2");
            Phone.Do("appbar 2");
            Assert.IsType<EpisodePage>(PhoneHost.Page);
            Assert.Equal(8, episode.MyRating);
        }

        [Fact]
        public void APostedCommentIsShownAtTheTopAndComesBackFromTheServer()
        {
            EpisodePage page = Open("TodayList");
            // With no text typed, Send answers that it is disabled.
            Assert.Equal("Send is disabled", Phone.Do("tap Send"));

            // A random suffix makes the text unique, so the copy found later belongs to this run.
            string text = "Posted by the episode test " + System.Guid.NewGuid().ToString("N").Substring(0, 6);
            Phone.Do("appbar 2");
            Phone.Do("type PseudoMsg tester");
            Phone.Do("type FacebookMsg " + text);
            // The counter shows the typed length out of 120.
            Assert.Equal(text.Length + "/120", page.MessageCounter.Text);
            Phone.Do("tap Send");
            // The posted comment is put at index 0 at once, before any server reply.
            var posted = ViewModelLocator.EpisodeStatic.Comments[0];
            Assert.Equal(text, posted.Text);
            Assert.Contains("[0] tester | ", PhoneHost.Screen());
            Assert.DoesNotContain("No comment yet.", PhoneHost.Screen());

            Phone.Do("back");
            Phone.Do("tap TodayList[0]");
            // Reopening the episode reloads its comments; the wait ends when a different object
            // with the same text arrives.
            Phone.Until(() => ViewModelLocator.EpisodeStatic.Comments.Any(c => c.Text == text && c != posted)); // the server's copy
            // Single also proves that the local copy was replaced rather than kept next to the
            // server's copy.
            var again = ViewModelLocator.EpisodeStatic.Comments.Single(c => c.Text == text);
            Assert.NotSame(posted, again);
            Assert.Equal("tester", again.Pseudo);
            Assert.Contains(text, PhoneHost.Screen());
        }
    }
}
