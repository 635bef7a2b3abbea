// Stand-in of the Windows Phone toolkit: looping selector and gestures (Microsoft.Phone.Controls, Microsoft.Phone.Controls.Primitives).
using System;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls.Primitives
{
    public interface ILoopingSelectorDataSource
    {
        object GetNext(object relativeTo);
        object GetPrevious(object relativeTo);
        object SelectedItem { get; set; }
        event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }

    public class LoopingSelector : Control
    {
        public ILoopingSelectorDataSource DataSource { get { return Get<ILoopingSelectorDataSource>(); } set { Set(value); } }

        public bool IsExpanded
        {
            get { return Get(false); }
            set
            {
                bool old = IsExpanded;
                // The event is raised only when Set reports a change. Its arguments carry a null
                // property, unlike the toolkit's, which name the IsExpanded dependency property.
                if (Set(value) && IsExpandedChanged != null)
                    IsExpandedChanged(this, new DependencyPropertyChangedEventArgs(null, old, value));
            }
        }

        public event DependencyPropertyChangedEventHandler IsExpandedChanged;
    }
}

namespace Microsoft.Phone.Controls
{
    public class GestureEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class DragStartedGestureEventArgs : GestureEventArgs { }

    public class DragDeltaGestureEventArgs : GestureEventArgs
    {
        public double HorizontalChange { get; internal set; }
        public double VerticalChange { get; internal set; }
    }

    /// <summary>The toolkit's gesture listener: a drag on its element (the element's manipulations) raises DragStarted and DragDelta.</summary>
    public class GestureListener
    {
        public event EventHandler<DragStartedGestureEventArgs> DragStarted;
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;

        internal void Attach(UIElement element)
        {
            element.ManipulationStarted += (s, e) =>
            {
                if (DragStarted != null)
                    DragStarted(element, new DragStartedGestureEventArgs());
            };
            element.ManipulationDelta += (s, e) =>
            {
                if (DragDelta != null)
                    DragDelta(element, new DragDeltaGestureEventArgs { HorizontalChange = e.DeltaManipulation.Translation.X, VerticalChange = e.DeltaManipulation.Translation.Y });
            };
        }
    }

    public static class GestureService
    {
        public static void SetGestureListener(DependencyObject element, GestureListener value)
        {
            element.Set(value, "GestureService.GestureListener");
            value.Attach((UIElement)element);
        }
    }
}

namespace System.Windows
{
    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);
}

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }
}

namespace Microsoft.Phone.Controls
{
    /// <summary>The toolkit's context menu: its items are reached from the element it is attached to.</summary>
    public class ContextMenu : ItemsControl { }

    public class MenuItem : System.Windows.Controls.Primitives.ButtonBase
    {
        public object Header { get { return Get<object>(); } set { Set(value); } }
    }

    public static class ContextMenuService
    {
        public static ContextMenu GetContextMenu(DependencyObject element) { return element.Get<ContextMenu>(null, "ContextMenuService.ContextMenu"); }
        /// <summary>
        /// The menu is only stored on the element here and nothing opens it. The toolkit's
        /// ContextMenuService opens it when the element is held.
        /// </summary>
        public static void SetContextMenu(DependencyObject element, ContextMenu value) { element.Set(value, "ContextMenuService.ContextMenu"); }
    }
}
