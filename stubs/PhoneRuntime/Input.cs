// Stand-in of Silverlight for Windows Phone: input events (System.Windows.Input).
using System;

namespace System.Windows.Input
{
    /// <summary>
    /// Only five keys exist here, far fewer than in Silverlight's Key.
    /// </summary>
    public enum Key { None, Enter, Back, Escape, Unknown }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseButtonEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; set; }
        public bool Handled { get; set; }
    }

    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public class ManipulationDelta
    {
        public Point Translation { get; set; }
    }

    public class ManipulationStartedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public UIElement ManipulationContainer { get; set; }
    }

    public class ManipulationDeltaEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public ManipulationDelta CumulativeManipulation { get; set; }
        public ManipulationDelta DeltaManipulation { get; set; }
        public UIElement ManipulationContainer { get; set; }
    }

    public class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public ManipulationDelta TotalManipulation { get; set; }
        public UIElement ManipulationContainer { get; set; }
    }

    public static class FocusManager
    {
        internal static object Focused;

        /// <summary>
        /// GetFocusedElement returns whatever was last stored in Focused, which is null until
        /// something sets it; no focus tracking runs, unlike Silverlight.
        /// </summary>
        public static object GetFocusedElement() { return Focused; }
    }
}
