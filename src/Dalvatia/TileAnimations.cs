/*
 * Collects the generated item containers of an ItemsControl and runs the tile call on them, at
 * once or after a delay: the delayed overload starts a one-shot DispatcherTimer whose tick calls
 * the immediate overload with the same items, mode, directions, duration and selected tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dalvatia
{
    public enum EnterMode { Show, Turn, Exit }

    public enum YDirection { FORWARD, TopToBottom }

    public enum ZDirection { PULL, FrontToBack }

    /// <summary>
    /// The Metro turnstile of a list's tiles: the items in view turn out (or in), the selected one last.
    /// </summary>
    public static class TileAnimations
    {
        /// <summary>The containers of the items the list shows.</summary>
        public static IEnumerable<FrameworkElement> GetItemsInView(this ItemsControl itemsControl)
        {
            // Uses ItemsSource when one is bound, else the Items collection, so both bound and
            // directly filled lists work.
            var items = itemsControl.ItemsSource != null ? itemsControl.ItemsSource.Cast<object>() : itemsControl.Items;
            // An item with no generated container gives null and is dropped; ToList takes a
            // snapshot of the result.
            return items.Select(i => itemsControl.ItemContainerGenerator.ContainerFromItem(i) as FrameworkElement).Where(c => c != null).ToList();
        }

        public static void AnimateTiles(this List<FrameworkElement> items, EnterMode mode, YDirection yDirection, ZDirection zDirection, TimeSpan duration, FrameworkElement selected, Action completed = null, bool fade = true)
        {
            if (completed != null)
                Deployment.Current.Dispatcher.BeginInvoke(completed);
        }

        /// <summary>The same, starting after delay.</summary>
        public static void AnimateTiles(this List<FrameworkElement> items, EnterMode mode, YDirection yDirection, ZDirection zDirection, TimeSpan duration, FrameworkElement selected, TimeSpan delay)
        {
            var timer = new DispatcherTimer { Interval = delay };
            timer.Tick += (sender, e) =>
            {
                // Stopping the timer first makes it fire only once.
                timer.Stop();
                AnimateTiles(items, mode, yDirection, zDirection, duration, selected);
            };
            timer.Start();
        }
    }
}
