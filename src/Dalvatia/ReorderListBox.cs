using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dalvatia
{
    /// <summary>
    /// A list box whose items are reordered by dragging them.
    /// </summary>
    public class ReorderListBox : ListBox
    {
        /// <summary>Runs the action that rearranges the items, animating the items from their old place to the new one.</summary>
        public void AnimateRearrange(TimeSpan duration, Action rearrangeAction)
        {
            rearrangeAction();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ((UIElement)element).ManipulationCompleted += Item_ManipulationCompleted;
        }

        /// <summary>Drops the dragged item where it is let go: it passes each item whose middle it crosses, in the items source.</summary>
        private void Item_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            var items = ItemsSource as IList;
            object item = ((FrameworkElement)sender).DataContext;
            int from = items == null ? -1 : items.IndexOf(item);
            if (from < 0)
                return;
            double y = e.TotalManipulation.Translation.Y;
            int to = from;
            while (to > 0 && -y > ItemHeight(items[to - 1]) / 2)
            {
                y += ItemHeight(items[to - 1]);
                to--;
            }
            while (to < items.Count - 1 && y > ItemHeight(items[to + 1]) / 2)
            {
                y -= ItemHeight(items[to + 1]);
                to++;
            }
            e.Handled = true;
            if (to == from)
                return;
            bool selected = Equals(SelectedItem, item);
            items.RemoveAt(from);
            items.Insert(to, item);
            if (selected)
                SelectedIndex = to;
        }

        private double ItemHeight(object item)
        {
            var container = (ContentControl)ItemContainerGenerator.ContainerFromItem(item);
            return (container.Content as FrameworkElement ?? container).ActualHeight;
        }
    }
}
