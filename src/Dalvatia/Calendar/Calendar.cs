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
    /// A month view: the days of SelectedMonth / SelectedYear, each coloured by the ColorConverter.
    /// MonthChanging is raised before a month is shown, the first one too.
    /// </summary>
    public class Calendar : Control
    {
        public Calendar()
        {
            var today = DateTime.Today;
            Set(today.Month, "SelectedMonth");
            Set(today.Year, "SelectedYear");
            Loaded += (s, e) => OnMonthChanging();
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
            }
        }

        public void NextMonth()
        {
            ShowMonth(new DateTime(SelectedYear, SelectedMonth, 1).AddMonths(1));
        }

        public void PreviousMonth()
        {
            ShowMonth(new DateTime(SelectedYear, SelectedMonth, 1).AddMonths(-1));
        }

        private void ShowMonth(DateTime first)
        {
            Set(first.Year, "SelectedYear");
            SelectedMonth = first.Month;
        }

        private void OnMonthChanging()
        {
            if (MonthChanging != null)
                MonthChanging(this, new MonthChangedEventArgs(SelectedYear, SelectedMonth));
        }
    }
}
