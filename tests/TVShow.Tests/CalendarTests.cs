/*
 * Drives the calendar page through the Phone helpers: a show is added, the page is opened by a tap
 * or by a URI carrying a date, days are tapped and the month is dragged. After each step, the
 * page's ListEpisodes is compared with the episodes whose computed air date falls on that day.
 * Listed and On return both sides of that comparison as title lists, so the page must list a day's
 * episodes in the show's episode order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.Shell;
using TVShow.Models;
using TVShow.ViewModels;
using Xunit;

namespace TVShow.Tests
{
    /// <summary>The calendar shows the month's days coloured by their episodes; a day lists its episodes; the month changes.</summary>
    public class CalendarTests
    {
        /// <summary>
        /// Titles the page currently lists, read from the list control's items.
        /// </summary>
        private static List<string> Listed(CalendarPage page)
        {
            return page.ListEpisodes.Items.Cast<Episode>().Select(e => e.Title).ToList();
        }

        /// <summary>
        /// Titles of the show's episodes whose DiffusionComputed falls on that date, in the show's
        /// order; the time of day is ignored.
        /// </summary>
        private static List<string> On(Models.TVShow show, DateTime day)
        {
            return show.Episodes.Where(e => e.DiffusionComputed.Date == day.Date).Select(e => e.Title).ToList();
        }

        [Fact]
        public void PickingADayListsItsEpisodes()
        {
            Phone.Launch();
            var show = Phone.AddShow("24101", "Harbor Lights");
            Phone.Do("tap calendar");
            var page = Assert.IsType<CalendarPage>(PhoneHost.Page);

            var today = DateTime.Today;
            // First episode date in the current month. The show must have one there, or First
            // throws.
            var day = show.Episodes.Select(e => e.DiffusionComputed.Date).First(d => d.Month == today.Month && d.Year == today.Year);
            // Coloured from the first month's MonthChanging.
            Assert.Contains("Button \"" + day.Day + "\" (foreground #28FFFFFF)", PhoneHost.Screen());

            // Do returns what the command answered; a plain tap is expected to answer nothing.
            Assert.Null(Phone.Do("tap " + day.Day));
            Assert.Equal(On(show, day), Listed(page));
            Assert.NotEmpty(Listed(page));

            // Finds a day from the 1st to the 28th with no episode; stopping at 28 keeps every
            // date valid in any month.
            var empty = Enumerable.Range(1, 28).Select(d => new DateTime(today.Year, today.Month, d)).First(d => On(show, d).Count == 0);
            Assert.Null(Phone.Do("tap " + empty.Day));
            Assert.Empty(Listed(page));
        }

        [Fact]
        public void DateLinkAndMonthChangeListTheirMonth()
        {
            Phone.Launch();
            var show = Phone.AddShow("24101", "Harbor Lights");
            var low = show.Episodes.First(e => e.Title == "Low Tide").DiffusionComputed.Date;
            // The date goes into the query string in the current culture's short date pattern.
            PhoneHost.Frame.Navigate(new Uri("/CalendarPage.xaml?date=" + low.ToShortDateString(), UriKind.Relative));
            PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(10));
            var page = Assert.IsType<CalendarPage>(PhoneHost.Page);
            Assert.Equal(new[] { "Low Tide" }, Listed(page));
            // Opened from the calendar, the episode gets its rating.
            Phone.Do("tap ListEpisodes[0]");
            Assert.IsType<EpisodePage>(PhoneHost.Page);
            // The rating arrives asynchronously, so Until polls for up to 10 s before the assert.
            Phone.Until(() => ViewModelLocator.EpisodeStatic.Episode.RatingNbrPerson > 0);
            Assert.True(ViewModelLocator.EpisodeStatic.Episode.RatingNbrPerson > 0);
            Phone.Do("back");

            // Dragging up shows the next month, whose days list their own episodes.
            Phone.Do("drag MyCalendar 0 -100");
            // Counts from the 1st of low's month so that AddMonths never clips a day: low on 31
            // January becomes 1 January, then 1 February.
            var next = new DateTime(low.Year, low.Month, 1).AddMonths(1);
            Assert.Equal(next.Month, page.MyCalendar.SelectedMonth);
            // The show must also have an episode in the next month.
            var day = show.Episodes.Select(e => e.DiffusionComputed.Date).First(d => d.Month == next.Month && d.Year == next.Year);
            Phone.Do("tap " + day.Day);
            Assert.Equal(On(show, day), Listed(page));
        }
    }
}
