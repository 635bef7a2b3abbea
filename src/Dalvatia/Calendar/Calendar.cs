/*
 * A month view control: it shows a header and one button per day of SelectedMonth in SelectedYear,
 * and each button is coloured through ColorConverter when one is set. Changing the month or year
 * through its setter, NextMonth or PreviousMonth raises MonthChanging and then rebuilds the
 * buttons. Tapping a button writes its date to SelectedDate, which raises SelectionChanged and
 * redraws the buttons so the new selection is coloured. The shown flag links the deferred first
 * display in the constructor to these later paths.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dalvatia.Calendar
{
    public enum BrushType { Background, Foreground }

    /// <summary>Gives the brush of a day of the calendar.</summary>
    public interface IDateToBrushConverter
    {
        Brush Convert(DateTime dateTime, bool isSelected, bool isOtherMonth, Brush defaultValue, BrushType brushType);
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(DateTime selectedDate)
        {
            SelectedDate = selectedDate;
        }

        public DateTime SelectedDate { get; private set; }
    }

    public class MonthChangedEventArgs : EventArgs
    {
        public MonthChangedEventArgs(int year, int month)
        {
            Year = year;
            Month = month;
        }

        public int Year { get; private set; }
        public int Month { get; private set; }
    }

    /// <summary>
    /// A month view: the days of SelectedMonth / SelectedYear, each coloured by the ColorConverter; a tap on a day selects it.
    /// MonthChanging is raised before a month is shown, the first one too.
    /// </summary>
    public class Calendar : UserControl
    {
        private readonly TextBlock header = new TextBlock();
        private readonly StackPanel days = new StackPanel();
        /// <summary>
        /// False until OnMonthChanging first runs. Until then SelectedDate only stores its value,
        /// because no buttons exist to redraw.
        /// </summary>
        private bool shown;

        public Calendar()
        {
            var today = DateTime.Today;
            // Set is called with the property name rather than through the setters, so seeding
            // today's month and year raises no MonthChanging before anyone has subscribed.
            Set(today.Month, "SelectedMonth");
            Set(today.Year, "SelectedYear");
            var root = new StackPanel();
            root.Children.Add(header);
            root.Children.Add(days);
            Content = root;
            // The first month is shown once the page is built and navigated to (a date it asks for comes first).
            Dispatcher.BeginInvoke(() =>
            {
                // If SelectedMonth or SelectedYear was changed before this queued call runs, a
                // month is already shown and nothing is done here.
                if (!shown)
                    OnMonthChanging();
            });
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<MonthChangedEventArgs> MonthChanging;

        public IDateToBrushConverter ColorConverter { get { return Get<IDateToBrushConverter>(); } set { Set(value); } }

        public int SelectedMonth
        {
            get { return Get<int>(); }
            set
            {
                if (Set(value))
                    OnMonthChanging();
            }
        }

        public int SelectedYear
        {
            get { return Get<int>(); }
            set
            {
                if (Set(value))
                    OnMonthChanging();
            }
        }

        public DateTime SelectedDate
        {
            get { return Get<DateTime>(); }
            set
            {
                Set(value);
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs(value));
                // Before the first month is shown, redrawing is left to OnMonthChanging.
                if (shown)
                    ShowDays();
            }
        }

        public void NextMonth()
        {
            // AddMonths on the first of the month rolls the year. Month 12 plus one gives month 1
            // of the next year, and PreviousMonth from month 1 gives month 12 of the year before.
            ShowMonth(new DateTime(SelectedYear, SelectedMonth, 1).AddMonths(1));
        }

        public void PreviousMonth()
        {
            ShowMonth(new DateTime(SelectedYear, SelectedMonth, 1).AddMonths(-1));
        }

        private void ShowMonth(DateTime first)
        {
            // The year goes in through Set without its setter. Only the month setter then raises
            // MonthChanging, once, and by then both new values are in place.
            Set(first.Year, "SelectedYear");
            SelectedMonth = first.Month;
        }

        private void OnMonthChanging()
        {
            if (MonthChanging != null)
                MonthChanging(this, new MonthChangedEventArgs(SelectedYear, SelectedMonth));
            // The flag is set after the handlers run. A handler that sets SelectedDate on the
            // first display does not trigger a redraw of its own, because ShowDays follows anyway.
            shown = true;
            ShowDays();
        }

        private void ShowDays()
        {
            var first = new DateTime(SelectedYear, SelectedMonth, 1);
            header.Text = first.ToString("MMMM yyyy");
            days.Children.Clear();
            // The loop steps one day at a time until the month number changes, so it makes one
            // button per day of the month, for example 30 for a 30-day month. Each button keeps
            // its date in Tag for the click handler.
            for (var day = first; day.Month == first.Month; day = day.AddDays(1))
            {
                var item = new Button { Content = day.Day.ToString(), Tag = day };
                if (ColorConverter != null)
                {
                    // Comparing with SelectedDate.Date marks the selected day even if SelectedDate
                    // carries a time of day. isOtherMonth is always false, because only this
                    // month's days are built.
                    bool isSelected = day == SelectedDate.Date;
                    item.Foreground = ColorConverter.Convert(day, isSelected, false, Foreground, BrushType.Foreground);
                    item.Background = ColorConverter.Convert(day, isSelected, false, Background, BrushType.Background);
                }
                item.Click += (s, e) => SelectedDate = (DateTime)((Button)s).Tag;
                days.Children.Add(item);
            }
        }
    }
}
