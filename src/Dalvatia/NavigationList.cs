using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dalvatia
{
    public class NavigationListEventArgs : EventArgs
    {
        public NavigationListEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; private set; }
    }

    /// <summary>
    /// A list whose items are not selected but navigated to: a tap on an item raises Navigation with it.
    /// </summary>
    public class NavigationList : ItemsControl
    {
        public event EventHandler<NavigationListEventArgs> Navigation;

        public void OnItemTapped(object item)
        {
            if (Navigation != null)
                Navigation(this, new NavigationListEventArgs(item));
        }
    }
}
