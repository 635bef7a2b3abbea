// Stand-in of Silverlight for Windows Phone: the element tree (System.Windows). Plain: no drawing, no layout.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextWrapping { NoWrap, Wrap }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size PreviousSize { get; set; }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this() { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; private set; }
        public static implicit operator Duration(TimeSpan timeSpan) { return new Duration(timeSpan); }
    }

    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));

        public Visibility Visibility { get { return Get(Visibility.Visible); } set { Set(value); } }
        /// <summary>
        /// Opacity reads and writes the same "Opacity" slot that SetValue(OpacityProperty) uses, so
        /// both ways agree. The other properties here have no DependencyProperty at all, unlike
        /// Silverlight.
        /// </summary>
        public double Opacity { get { return Get(1.0); } set { Set(value); } }
        public Transform RenderTransform { get { return Get<Transform>(); } set { Set(value); } }

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;
        public event EventHandler<ManipulationDeltaEventArgs> ManipulationDelta;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;
        public event EventHandler<GestureEventArgs> Tap;

        /// <summary>
        /// These Raise methods call only this element's own handlers and never look at Handled,
        /// whereas in Silverlight these input events bubble up to the parent elements.
        /// </summary>
        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e) { if (MouseLeftButtonDown != null) MouseLeftButtonDown(this, e); }
        internal void RaiseMouseLeftButtonUp(MouseButtonEventArgs e) { if (MouseLeftButtonUp != null) MouseLeftButtonUp(this, e); }
        internal void RaiseTap(GestureEventArgs e) { if (Tap != null) Tap(this, e); }
        internal void RaiseKeyDown(KeyEventArgs e) { if (KeyDown != null) KeyDown(this, e); }
        internal void RaiseKeyUp(KeyEventArgs e) { if (KeyUp != null) KeyUp(this, e); }
        internal void RaiseManipulationStarted(ManipulationStartedEventArgs e) { if (ManipulationStarted != null) ManipulationStarted(this, e); }
        internal void RaiseManipulationDelta(ManipulationDeltaEventArgs e) { if (ManipulationDelta != null) ManipulationDelta(this, e); }
        internal void RaiseManipulationCompleted(ManipulationCompletedEventArgs e) { if (ManipulationCompleted != null) ManipulationCompleted(this, e); }
    }

    public partial class FrameworkElement : UIElement
    {
        public string Name { get { return Get<string>(); } set { Set(value); } }
        /// <summary>The element's own DataContext, else its parent's.</summary>
        public object DataContext
        {
            get
            {
                var own = Get<object>();
                var parent = Parent as FrameworkElement;
                return own != null || parent == null ? own : parent.DataContext;
            }
            set { Set(value); }
        }
        public object Tag { get { return Get<object>(); } set { Set(value); } }
        public double Width { get { return Get(double.NaN); } set { Set(value); } }
        public double Height { get { return Get(double.NaN); } set { Set(value); } }
        /// <summary>
        /// No layout runs. ActualWidth is the set Width, or 480 while Width is unset (NaN), and
        /// ActualHeight likewise falls back to 800, whereas Silverlight takes both from layout.
        /// </summary>
        public double ActualWidth { get { return double.IsNaN(Width) ? 480 : Width; } }
        public double ActualHeight { get { return double.IsNaN(Height) ? 800 : Height; } }
        public Thickness Margin { get { return Get<Thickness>(); } set { Set(value); } }
        public VerticalAlignment VerticalAlignment { get { return Get(VerticalAlignment.Stretch); } set { Set(value); } }
        public Style Style { get { return Get<Style>(); } set { Set(value); } }
        public DependencyObject Parent { get; internal set; }

        private ResourceDictionary resources;
        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event SizeChangedEventHandler SizeChanged;

        /// <summary>Loaded (Unloaded) of this element, then of the elements inside it, as the page enters (leaves) the frame.</summary>
        internal void RaiseLoaded()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs { OriginalSource = this });
            foreach (var child in VisualChildren().OfType<FrameworkElement>()) child.RaiseLoaded();
        }
        internal void RaiseUnloaded()
        {
            if (Unloaded != null) Unloaded(this, new RoutedEventArgs { OriginalSource = this });
            foreach (var child in VisualChildren().OfType<FrameworkElement>()) child.RaiseUnloaded();
        }

        /// <summary>The template root, then the content or children.</summary>
        internal virtual List<UIElement> VisualChildren()
        {
            var children = new List<UIElement>();
            if (TemplateRoot != null)
                children.Add(TemplateRoot);
            var menu = Microsoft.Phone.Controls.ContextMenuService.GetContextMenu(this);
            if (menu != null)
                children.Add(menu);
            return children;
        }

        internal UIElement TemplateRoot { get; set; }
    }
}
