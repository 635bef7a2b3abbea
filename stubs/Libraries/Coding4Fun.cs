// Replacement of Coding4Fun Toolkit for Windows Phone (Coding4Fun.Phone.Controls): the TimeSpanPicker control, which
// keeps its value and raises ValueChanged when it changes (SubtitlePage.TimeSpanPicker_ValueChanged).
using System;
using System.Windows.Controls;
using Coding4Fun.Phone.Controls.Toolkit;

namespace Coding4Fun.Phone.Controls
{
    public class TimeSpanPicker : Control
    {
        /// <summary>The picked time span (none until one is set or picked); a change raises ValueChanged.</summary>
        public TimeSpan? Value
        {
            get { return Get<TimeSpan?>(); }
            set
            {
                if (Set(value))
                {
                    EventHandler<ValueChangedEventArgs<TimeSpan>> handler = ValueChanged;
                    if (handler != null)
                        handler(this, new ValueChangedEventArgs<TimeSpan>(value));
                }
            }
        }

        public event EventHandler<ValueChangedEventArgs<TimeSpan>> ValueChanged;
    }
}

namespace Coding4Fun.Phone.Controls.Toolkit
{
    /// <summary>The new value of a picker (SubtitlePage reads NewValue.HasValue).</summary>
    public class ValueChangedEventArgs<T> : EventArgs where T : struct
    {
        public ValueChangedEventArgs(T? newValue)
        {
            NewValue = newValue;
        }

        public T? NewValue { get; private set; }
    }
}
