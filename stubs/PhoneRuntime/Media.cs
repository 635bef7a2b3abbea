// Stand-in of Silverlight for Windows Phone: brushes, colours, transforms and animations (System.Windows.Media*).
using System;
using System.Collections.Generic;

namespace System.Windows.Media
{
    public struct Color : IEquatable<Color>
    {
        public bool Equals(Color other) { return A == other.A && R == other.R && G == other.G && B == other.B; }
        public override bool Equals(object obj) { return obj is Color && Equals((Color)obj); }
        public override int GetHashCode() { return (A << 24) | (R << 16) | (G << 8) | B; }
        public static bool operator ==(Color a, Color b) { return a.Equals(b); }
        public static bool operator !=(Color a, Color b) { return !a.Equals(b); }

        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }

    public class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get { return Get<Color>(); } set { Set(value); } }
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public class ImageSource : DependencyObject { }

    public enum AlignmentY { Top, Center, Bottom }

    public class ImageBrush : Brush
    {
        public AlignmentY AlignmentY { get { return Get(AlignmentY.Center); } set { Set(value); } }
        public ImageSource ImageSource { get { return Get<ImageSource>(); } set { Set(value); } }
        public Stretch Stretch { get { return Get(Stretch.Fill); } set { Set(value); } }
    }

    public class FontFamily
    {
        public FontFamily(string source) { Source = source; }
        public string Source { get; private set; }
    }

    public class Transform : DependencyObject { }

    /// <summary>The tree of elements as the views build it: a control's template root first, then its content or children.</summary>
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            var element = reference as FrameworkElement;
            return element == null ? 0 : element.VisualChildren().Count;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((FrameworkElement)reference).VisualChildren()[childIndex];
        }
    }

    public class TranslateTransform : Transform
    {
        public double X { get { return Get<double>(); } set { Set(value); } }
        public double Y { get { return Get<double>(); } set { Set(value); } }
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>Animations finish at once: Begin raises Completed through the dispatcher.</summary>
    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        public FillBehavior FillBehavior { get; set; }
        public TimeSpan? BeginTime { get { return Get<TimeSpan?>(TimeSpan.Zero); } set { Set(value); } }
        public event EventHandler Completed;

        internal void RaiseCompleted()
        {
            var handler = Completed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    public enum FillBehavior { HoldEnd, Stop }
    public enum EasingMode { EaseOut, EaseIn, EaseInOut }

    public class EasingFunctionBase : DependencyObject
    {
        public EasingMode EasingMode { get; set; }
    }

    public class BackEase : EasingFunctionBase
    {
        public double Amplitude { get; set; }
    }

    public class CircleEase : EasingFunctionBase { }

    public class DoubleAnimation : Timeline
    {
        public double? To { get; set; }
        public EasingFunctionBase EasingFunction { get; set; }
    }

    public class TimelineCollection : List<Timeline> { }

    public class Storyboard : Timeline
    {
        private readonly TimelineCollection children = new TimelineCollection();

        public TimelineCollection Children { get { return children; } }

        public static void SetTarget(Timeline timeline, DependencyObject target) { timeline.Set(target, "Storyboard.Target"); }
        public static void SetTargetProperty(Timeline timeline, PropertyPath path) { timeline.Set(path, "Storyboard.TargetProperty"); }

        public void Begin()
        {
            // No property is animated here: To is never applied and the children get no Completed.
            // In Silverlight the target would move to To.
            Dispatcher.BeginInvoke(RaiseCompleted);
        }

        /// <summary>
        /// Stop does nothing in this stub, so a Completed that Begin has already queued still
        /// fires.
        /// </summary>
        public void Stop() { }
    }
}
