/*
 * Shows a month calendar of episode air days and lists the episodes of the selected day. On
 * arrival and on each month change the page asks the main view model for a map from day of month
 * to episodes; the month-change handler also copies that map into the static field read by
 * CalendarColorConverter, which tints days more strongly the more episodes they have. A vertical
 * drag beyond 50 units flips the month once per drag. Tapping a listed episode hands it to the
 * episode view model before navigating to its page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Media.Animation;
using System.Windows.Media;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using Dalvatia;
using Dalvatia.Calendar;

using TVShow.Models;
using TVShow.ViewModels;
using TVShow.Resources;

namespace TVShow
{
    public partial class CalendarPage : PhoneApplicationPage
    {
        /// <summary>
        /// Keyed by day of month for the displayed month; a day may have no entry, so every reader
        /// checks ContainsKey before indexing.
        /// </summary>
        public Dictionary<int, List<Episode>> episodesOfTheDay
        {
            get;
            set;
        }

        public CalendarPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            StoryboardFrom.Begin();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e) 
        {
            base.OnNavigatedTo(e);
            // Loaded for the month the calendar shows before any query-string date is applied.
            episodesOfTheDay = ViewModelLocator.MainStatic.EpisodeOfTheMonth(MyCalendar.SelectedMonth, MyCalendar.SelectedYear);

            if (NavigationContext.QueryString.ContainsKey("date"))
            {
                // DateTime.Parse throws a FormatException if the "date" value cannot be parsed.
                DateTime sel = DateTime.Parse(NavigationContext.QueryString["date"]);
                // Month and year are set before SelectedDate so the calendar is already on the
                // month containing the date it selects.
                MyCalendar.SelectedMonth = sel.Month;
                MyCalendar.SelectedYear = sel.Year;
                MyCalendar.SelectedDate = sel;
            }

            StoryboardTo.Begin();
        }

        /// <summary>
        /// Vertical distance accumulated during the current drag, or -1 once this drag has changed
        /// the month; DragStarted resets it to 0.
        /// </summary>
        double beginDrag;

        private void GestureListener_DragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            if (beginDrag == -1) return;
            beginDrag += e.VerticalChange;
            // Example: vertical changes of +20, +20 and +15 sum to 55, which is over 50, so the
            // previous month is shown and the drag is locked at -1; a total below -50 shows the
            // next month.
            if (beginDrag > 50)
            {
                MyCalendar.PreviousMonth();
                beginDrag = -1;
            }
            else if (beginDrag < -50)
            {
                MyCalendar.NextMonth();
                beginDrag = -1;
            }
        }

        private void GestureListener_DragStarted(object sender, DragStartedGestureEventArgs e)
        {
            beginDrag = 0;
        }

        private void Calendar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the day number is looked up, so the map must belong to the selected date's
            // month; a day without entries clears the list.
            if (episodesOfTheDay.ContainsKey(e.SelectedDate.Day))
            {
                ListEpisodes.ItemsSource = episodesOfTheDay[e.SelectedDate.Day];
            }
            else
            {
                ListEpisodes.ItemsSource = null;
            }
        }

        private void Calendar_MonthChanging(object sender, MonthChangedEventArgs e)
        {
            // The new month's map replaces the page's copy and is published to the converter's
            // static field so day brushes follow the new month.
            episodesOfTheDay = ViewModelLocator.MainStatic.EpisodeOfTheMonth(e.Month, e.Year);
            CalendarColorConverter.episodesOfTheDay = episodesOfTheDay;
        }

        private void ListEpisodes_Navigation(object sender, NavigationListEventArgs e)
        {
            // The episode is stored in the shared episode view model and its data download is
            // started before navigating to /EpisodePage.xaml.
            var ep = e.Item as Episode;
            ViewModelLocator.EpisodeStatic.Episode = ep;
            ep.DownloadData();
            NavigationService.Navigate(new Uri("/EpisodePage.xaml", UriKind.Relative));
        }
    }

    /// <summary>
    /// Changes only foreground brushes of unselected days in the current month; every other case
    /// returns the calendar's default brush.
    /// </summary>
    public class CalendarColorConverter : IDateToBrushConverter
    {
        /// <summary>
        /// Static and shared by all converter instances; it must be set before a foreground
        /// conversion of an unselected current-month day reaches ContainsKey.
        /// </summary>
        public static Dictionary<int, List<Episode>> episodesOfTheDay;
        public System.Windows.Media.Brush Convert(DateTime dateTime, bool isSelected, bool isOtherMonth, System.Windows.Media.Brush defaultValue, BrushType brushType)
        {
            if (brushType == BrushType.Foreground)
            {
                if (isSelected || isOtherMonth)
                {
                    return defaultValue;
                }
                else if (episodesOfTheDay.ContainsKey(dateTime.Day))
                {
                    // White with alpha growing with the count: one episode gives 0x28 (40), two
                    // give 0x50 (80), three or more give 0x78 (120).
                    switch (episodesOfTheDay[dateTime.Day].Count)
                    {
                        case 1: return new SolidColorBrush(Color.FromArgb(0x28, 0xff, 0xff, 0xff));
                        case 2: return new SolidColorBrush(Color.FromArgb(0x50, 0xff, 0xff, 0xff));
                        default: return new SolidColorBrush(Color.FromArgb(0x78, 0xff, 0xff, 0xff));
                    }
                }
                else return defaultValue;
            }
            return defaultValue;
        }
    }
}
