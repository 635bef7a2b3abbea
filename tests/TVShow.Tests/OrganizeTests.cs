/*
 * Exercises the MoveTVShow page and its ReorderListBox on three shows added through the Phone
 * helpers, checking MainStatic.MyTVShows after each command. One test opens the page for a single
 * show, drags it and sorts the list, then checks the main page. The other opens the page for all
 * shows, shuffles them and removes only the show that is selected.
 */
using System.Linq;
using Dalvatia;
using Microsoft.Phone.Shell;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>Organize the shows on MoveTVShow (drag, sort A-Z, shuffle, remove), reached from the main page's move menus.</summary>
    public class OrganizeTests
    {
        /// <summary>
        /// Adds three shows; the first drag, too short to move anything, shows that they stay in
        /// the order they were added.
        /// </summary>
        private static MainViewModel LaunchWithThreeShows()
        {
            var main = Phone.Launch();
            Phone.AddShow("24103", "The Quiet Orchard");
            Phone.AddShow("24102", "Harbor Patrol");
            Phone.AddShow("24101", "Harbor Lights");
            return main;
        }

        private static string[] Titles(MainViewModel main)
        {
            return main.MyTVShows.Select(t => t.Title).ToArray();
        }

        [Fact]
        public void DragAndSortOnThePageReachTheShowsAndTheMainPage()
        {
            var main = LaunchWithThreeShows();

            // The move menu of the third show opens MoveTVShow with that show selected.
            Assert.Null(Phone.Do("tap ListMyTVShow[2]/move"));
            var page = Assert.IsType<MoveTVShow>(PhoneHost.Page);
            var list = (ReorderListBox)page.FindName("List");
            Assert.Same(main.MyTVShows[2], list.SelectedItem);

            // Rows are 80 high: less than half a row stays, two rows up reaches the top; the selection follows the show.
            Assert.Null(Phone.Do("drag List[2] 0 -30"));
            Assert.Equal(new[] { "The Quiet Orchard", "Harbor Patrol", "Harbor Lights" }, Titles(main));
            Assert.Null(Phone.Do("drag List[2] 0 -160"));
            Assert.Equal(new[] { "Harbor Lights", "The Quiet Orchard", "Harbor Patrol" }, Titles(main));
            Assert.Equal(0, list.SelectedIndex);
            // 90 down is more than half a row, so Harbor Lights drops one place to index 1.
            Assert.Null(Phone.Do("drag List[0] 0 90"));
            Assert.Equal(new[] { "The Quiet Orchard", "Harbor Lights", "Harbor Patrol" }, Titles(main));

            // App bar 1 sorts the titles A-Z.
            Assert.Null(Phone.Do("appbar 1"));
            Assert.Equal(new[] { "Harbor Lights", "Harbor Patrol", "The Quiet Orchard" }, Titles(main));

            Phone.Do("back");
            Assert.IsType<MainPage>(PhoneHost.Page);
            // Back on the main page, the first row's menu and title show that the sorted order
            // reached the main list.
            Assert.Contains("[0] remove | all seen | update | move | organize all | HARBOR LIGHTS", PhoneHost.Screen());
        }

        [Fact]
        public void RemoveTakesOnlyTheSelectedShowAndShuffleKeepsThemAll()
        {
            var main = LaunchWithThreeShows();

            // Organize all opens the page with nothing selected, so remove (app bar 3) takes no
            // show.
            Assert.Null(Phone.Do("tap ListMyTVShow[0]/organize all"));
            var list = (ReorderListBox)PhoneHost.Page.FindName("List");
            Assert.Equal(-1, list.SelectedIndex);
            Assert.Null(Phone.Do("appbar 3"));
            Assert.Equal(3, main.MyTVShows.Count);

            // The titles are compared after sorting, so only the set of shows is checked, not the
            // order the shuffle produced.
            Assert.Null(Phone.Do("appbar 2"));
            Assert.Equal(new[] { "Harbor Lights", "Harbor Patrol", "The Quiet Orchard" }, Titles(main).OrderBy(t => t).ToArray());

            // Holds the show now at index 1, the one tapped next; removing it leaves two shows and
            // clears the selection.
            var chosen = main.MyTVShows[1];
            Assert.Null(Phone.Do("tap List[1]"));
            Assert.Null(Phone.Do("appbar 3"));
            Assert.Equal(2, main.MyTVShows.Count);
            Assert.DoesNotContain(chosen, main.MyTVShows);
            Assert.Null(list.SelectedItem);
        }
    }
}
