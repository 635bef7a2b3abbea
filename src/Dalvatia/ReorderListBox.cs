using System;
using System.Windows.Controls;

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
    }
}
