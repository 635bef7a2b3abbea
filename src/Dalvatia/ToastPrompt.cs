/*
 * Shows Title and Message, joined by ": ", as a text block in the popup. A new dispatcher timer is
 * created on each Show and closes the popup after MillisecondsUntilHidden milliseconds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace Dalvatia
{
    /// <summary>
    /// A toast shown on top of the page in a popup, hidden after MillisecondsUntilHidden.
    /// </summary>
    public class ToastPrompt : Popup
    {
        public ToastPrompt()
        {
            // The default is four seconds. A new value must be set before Show, because Show reads
            // it when it creates the timer.
            MillisecondsUntilHidden = 4000;
        }

        public string Title { get; set; }
        public string Message { get; set; }
        public ImageSource ImageSource { get; set; }
        public Orientation TextOrientation { get; set; }
        public int MillisecondsUntilHidden { get; set; }

        public void Show(bool waitForNavigation)
        {
            Child = new TextBlock { Text = Title + ": " + Message };
            IsOpen = true;
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(MillisecondsUntilHidden) };
            timer.Tick += (s, e) =>
            {
                // Stopping the timer on its first tick makes it fire only once.
                timer.Stop();
                IsOpen = false;
            };
            timer.Start();
        }
    }
}
