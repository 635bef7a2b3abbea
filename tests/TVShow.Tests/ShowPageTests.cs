/*
 * Exercises a show's page. Open launches the app, adds the show and taps it in the main list; the
 * tests then tap jump-list rows by index. Index 0 is the Season 2 header, rows 1 to 8 are its
 * episodes newest first (Jump[3] is 2x06), and 9 is the Season 1 header. Ep finds one episode,
 * Unseen encodes the unseen ones as numbers, and Scroll reads the list's offset. Other tests pick
 * or import a background and check what storage holds after a restart, and call the translator
 * through a working and a failing proxy.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dalvatia.Jump;
using Microsoft.Phone.Shell;
using TVShow.Models;
using TVShow.ViewModels;
using WPImageCaching;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>The show page of Harbor Lights (seasons 2 and 1, newest first; 2x06 airs today, 2x07 and 2x08 later).</summary>
    public class ShowPageTests
    {
        private static TvShowPage Open(out Models.TVShow show)
        {
            Phone.Launch();
            show = Phone.AddShow("24101", "Harbor Lights");
            Phone.Do("tap ListMyTVShow[0]");
            return Assert.IsType<TvShowPage>(PhoneHost.Page);
        }

        private static Episode Ep(Models.TVShow show, int season, int num)
        {
            // Single throws when no episode or more than one matches, so a wrong season or number
            // fails the test at once.
            return show.Episodes.Single(e => e.Season == season && e.SeasonNum == num);
        }

        private static double Scroll(TvShowPage page)
        {
            // The jump list's first visual child is cast to its ScrollViewer; its VerticalOffset
            // is compared with row positions, such as 9 for the Season 1 header.
            return ((ScrollViewer)VisualTreeHelper.GetChild(page.Jump, 0)).VerticalOffset;
        }

        private static int[] Unseen(Models.TVShow show)
        {
            // Season times 100 plus the number: 2x08 becomes 208 and 1x02 becomes 102, so a set of
            // unseen episodes compares as one int array in list order.
            return show.Episodes.Where(e => !e.Seen).Select(e => e.Season * 100 + e.SeasonNum).ToArray();
        }

        [Fact]
        public void EpisodesBySeasonAndFirstUnseenFollowSeenMarks()
        {
            var page = Open(out var show);
            var items = page.Jump.ItemsSource.Cast<JumpListItem>().ToList();
            Assert.Equal(new[] { "Season 2", "Season 1" }, items.Where(i => i.IsGroup).Select(i => i.Text));
            // Season 1's header sits at 9 because the Season 2 header at 0 is followed by its
            // eight episodes; every row from index 10 on must be a season 1 episode.
            Assert.Equal(new[] { 0, 9 }, items.Where(i => i.IsGroup).Select(i => i.Position));
            Assert.All(items.Skip(10), i => Assert.Equal(1, ((Episode)i.RefData).Season));

            Ep(show, 1, 1).Seen = true;
            Phone.Do("tap go to first unseen");
            Assert.Equal(14, Scroll(page));
            Phone.Do("tap 1x02");
            Assert.Same(Ep(show, 1, 2), ViewModelLocator.EpisodeStatic.Episode);
            Phone.Do("back");
            // Tapping a row opens its episode in EpisodeStatic; row 3 is 2x06, after the header
            // and 2x08 and 2x07.
            Phone.Do("tap Jump[3]");
            Assert.Same(Ep(show, 2, 6), ViewModelLocator.EpisodeStatic.Episode);
            Phone.Do("back");

            // Tapping a group header opens the letters grid; choosing its second entry closes it
            // and scrolls to the Season 1 header at offset 9.
            Phone.Do("tap Jump[0]");
            Assert.True(page.Jump.LettersGridIsVisible);
            Phone.Do("select Letters 1");
            Assert.False(page.Jump.LettersGridIsVisible);
            Assert.Equal(9, Scroll(page));
            // With the grid opened again from the Season 1 header, back closes the grid and keeps
            // the show page instead of leaving it.
            Phone.Do("tap Jump[9]");
            Phone.Do("back");
            Assert.False(page.Jump.LettersGridIsVisible);
            Assert.Same(page, PhoneHost.Page);
        }

        [Fact]
        public void SeenUpToHereThenSeasonSeenLeavesOnlyWhatHasNotAired()
        {
            Open(out var show);
            // Row 4 is 2x05: it and every older episode get marked, leaving 2x08, 2x07 and 2x06
            // unseen, of which UnSeenNbr counts just one.
            Phone.Do("tap Jump[4]/mark all previous as seen");
            Assert.Equal(new[] { 208, 207, 206 }, Unseen(show));
            Assert.Equal(1, show.UnSeenNbr);
            // Marking the whole season from its header still leaves 2x08 and 2x07, which have not
            // aired, and 2x07 becomes the first unseen.
            Phone.Do("tap Jump[0]/mark all as seen");
            Assert.Equal(new[] { 208, 207 }, Unseen(show));
            Assert.Same(Ep(show, 2, 7), show.FirstUnSeenEpisode);
        }

        [Fact]
        public void TvdbBackgroundIsPickedSavedAndReadBackOnTheNextStart()
        {
            Open(out var show);
            // The background choices load after the page opens, so the test waits for them before
            // picking the one whose image ends in -2.jpg.
            Phone.Until(() => show.BackgroundPossibility != null);
            var pick = show.BackgroundPossibility.Single(b => b.Image.EndsWith("-2.jpg"));
            Phone.Do("tap " + pick.Thumb);
            Phone.Until(() => ImageCache.IsInCache(pick.Image));
            Phone.Do("wait 1"); // the picture's file is written
            Assert.Equal(pick.Image, show.Background);
            Assert.True(ImageCache.IsInCache(pick.Image));

            PhoneHost.Close();
            // Closing the host and clearing the main view model makes the next MainStatic read
            // rebuild the shows from saved data, so the background checked must come from storage.
            ViewModelLocator.ClearMain();
            var again = ViewModelLocator.MainStatic.MyTVShows.Single(t => t.Id == "24101");
            Assert.Equal(pick.Image, again.Background);
            Assert.Equal(96, ((BitmapImage)again.BackgroundBrush.ImageSource).PixelWidth);
        }

        [Fact]
        public void ImportSavesTheChosenPhotoDarkenedAndCancelKeepsTheBackground()
        {
            Open(out var show);
            string before = show.Background;
            // Import with no photo chosen must leave the background as it was.
            Phone.Do("tap import");
            Assert.Equal(before, show.Background);

            string path = Path.Combine(Path.GetTempPath(), "tvshow-photo7.png");
            // The photo is written to a temp file for the picker and also loaded into photo, the
            // reference for the colour check below.
            File.WriteAllBytes(path, new HttpClient().GetByteArrayAsync("http://thetvdb.com/banners/photo7.png").Result);
            var photo = new BitmapImage();
            using (var file = File.OpenRead(path))
                photo.SetSource(file);
            Phone.Do("photo " + path);
            Phone.Do("tap import");
            Phone.Until(() => show.Background != before); // darkened and saved on a worker thread
            Assert.StartsWith("/localcache/", show.Background);

            var saved = new BitmapImage();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var file = store.OpenFile(show.Background, FileMode.Open))
                saved.SetSource(file);
            // Each colour a quarter of the photo's, on average (JPEG keeps averages).
            var now = new WriteableBitmap(saved).Pixels;
            var was = new WriteableBitmap(photo).Pixels;
            // Shifts 0, 8 and 16 pick the blue, green and red bytes of each ARGB pixel, leaving
            // alpha out; >> 2 quarters the original, so a channel of 200 is expected near 50,
            // within 2 either way.
            for (int shift = 0; shift < 24; shift += 8)
                Assert.InRange(now.Average(p => p >> shift & 0xFF) - was.Average(p => (p >> shift & 0xFF) >> 2), -2, 2);

            // The show airs today: the main page shows its new background.
            Phone.Do("back");
            // The main page reports the background's size and the first pixel's colour, with alpha
            // masked off by 0xFFFFFF and printed as six hex digits.
            Assert.Contains("Pano (background " + saved.PixelWidth + "x" + saved.PixelHeight + " #" + (now[0] & 0xFFFFFF).ToString("x6") + ")", PhoneHost.Screen());
        }

        [Fact]
        public void TranslateReplacesTheDescriptionOrSaysItFailed()
        {
            var page = Open(out var show);
            Phone.Do("tap translate");
            Phone.Until(() => page.Resume.Text.EndsWith("] " + show.Description));
            Assert.EndsWith("] " + show.Description, page.Resume.Text);

            PhoneHost.TakeLog();
            // A proxy on port 9 of the local machine makes the translation request fail; the
            // finally block points requests back at the port of Phone.Services.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            try
            {
                Phone.Do("tap translate");
                Phone.Do("wait 1");
            }
            finally
            {
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Phone.Services.Port);
            }
            var log = new List<string>();
            // Each poll adds TakeLog's lines to log, so a failure message read in an earlier poll
            // still counts at the end.
            Phone.Until(() => { log.AddRange(PhoneHost.TakeLog()); return log.Any(l => l.Contains(Resources.AppResources.TranslateFailed)); });
            Assert.Contains(log, l => l.Contains(Resources.AppResources.TranslateFailed));
        }
    }
}
