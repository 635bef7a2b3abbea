// Stand-in of Silverlight for Windows Phone: the controls (System.Windows.Controls). They keep their values and raise their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public partial class UIElementCollection : Collection<UIElement>
    {
    }

    public class Panel : FrameworkElement
    {
        private readonly UIElementCollection children;

        public Panel()
        {
            children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get { return children; } }

        internal override List<UIElement> VisualChildren()
        {
            var list = base.VisualChildren();
            list.AddRange(children);
            return list;
        }
        public Brush Background { get { return Get<Brush>(); } set { Set(value); } }
    }

    public class RowDefinition : DependencyObject { }
    public class ColumnDefinition : DependencyObject { }

    public class Grid : Panel
    {
        private readonly List<RowDefinition> rowDefinitions = new List<RowDefinition>();
        private readonly List<ColumnDefinition> columnDefinitions = new List<ColumnDefinition>();
        public List<RowDefinition> RowDefinitions { get { return rowDefinitions; } }
        public List<ColumnDefinition> ColumnDefinitions { get { return columnDefinitions; } }
        public static void SetRowSpan(FrameworkElement element, int value) { element.Set(value, "Grid.RowSpan"); }
        public static void SetColumnSpan(FrameworkElement element, int value) { element.Set(value, "Grid.ColumnSpan"); }
        public static void SetRow(FrameworkElement element, int value) { element.Set(value, "Grid.Row"); }
    }

    public class StackPanel : Panel { }

    public class Canvas : Panel
    {
        public static void SetZIndex(UIElement element, int value) { element.Set(value, "Canvas.ZIndex"); }
    }

    public class Control : FrameworkElement
    {
        public Control()
        {
            // The template's tree becomes the control's first visual child.
            PropertyValueChanged += (o, name) =>
            {
                if (name != "Template")
                    return;
                var root = Template == null ? null : Template.LoadContent() as FrameworkElement;
                TemplateRoot = root;
                if (root != null)
                    Adopt(root);
            };
        }

        public Brush Background { get { return Get<Brush>(); } set { Set(value); } }
        public Brush Foreground { get { return Get<Brush>(); } set { Set(value); } }
        public double FontSize { get { return Get(20.0); } set { Set(value); } }
        public FontFamily FontFamily { get { return Get<FontFamily>(); } set { Set(value); } }
        public bool IsEnabled { get { return Get(true); } set { Set(value); } }
        public ControlTemplate Template { get { return Get<ControlTemplate>(); } set { Set(value); } }

        /// <summary>
        /// Always reports success, while Silverlight returns false when the control cannot take
        /// focus, for example when it is disabled.
        /// </summary>
        public bool Focus()
        {
            FocusManager.Focused = this;
            return true;
        }
    }

    public class ControlTemplate : FrameworkTemplate { }

    public class ContentControl : Control
    {
        public object Content { get { return Get<object>(); } set { Set(value); } }

        internal override List<UIElement> VisualChildren()
        {
            var list = base.VisualChildren();
            if (TemplateRoot == null && Content is UIElement)
                list.Add((UIElement)Content);
            return list;
        }
    }

    public class UserControl : Control
    {
        public UIElement Content { get { return Get<UIElement>(); } set { Set(value); } }

        internal override List<UIElement> VisualChildren()
        {
            var list = base.VisualChildren();
            if (Content != null)
                list.Add(Content);
            return list;
        }
    }

    public class Border : FrameworkElement
    {
        public UIElement Child { get { return Get<UIElement>(); } set { Set(value); } }

        internal override List<UIElement> VisualChildren()
        {
            var list = base.VisualChildren();
            if (Child != null)
                list.Add(Child);
            return list;
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get { return Get(""); } set { Set(value ?? ""); } }
        public double FontSize { get { return Get(20.0); } set { Set(value); } }
        public TextWrapping TextWrapping { get { return Get(TextWrapping.NoWrap); } set { Set(value); } }
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs { }

    public class TextBox : Control
    {
        public string Text
        {
            get { return Get(""); }
            set
            {
                if (Set(value ?? "") && TextChanged != null)
                    TextChanged(this, new TextChangedEventArgs());
            }
        }
        public int SelectionStart { get { return Get(0); } set { Set(value); } }
        public event TextChangedEventHandler TextChanged;
    }

    /// <summary>A text box whose text is not shown (TraktAuthPage).</summary>
    public class PasswordBox : Control
    {
        public string Password { get { return Get(""); } set { Set(value ?? ""); } }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get { return Get<ImageSource>(); } set { Set(value); } }
    }

    public class Button : ButtonBase { }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class CheckBox : ToggleButton { }

    /// <summary>Scrolls by items, as the phone's virtualized lists do: a list's extent is its item count (no layout, no viewport).
    /// Its template's vertical scroll bar follows the offset.</summary>
    public class ScrollViewer : ContentControl
    {
        private readonly ScrollBar bar = new ScrollBar();

        public double VerticalOffset { get { return Get(0.0); } private set { Set(value); } }
        public double ScrollableHeight { get { var list = Parent as ItemsControl; return list == null ? 0 : list.ShownItems().Count; } }
        public void ScrollToVerticalOffset(double offset) { VerticalOffset = offset; bar.Value = offset; }

        internal override List<UIElement> VisualChildren()
        {
            var list = base.VisualChildren();
            list.Add(bar);
            return list;
        }
    }

    public class ProgressBar : RangeBase
    {
        public bool IsIndeterminate { get { return Get(false); } set { Set(value); } }
    }

    public class Slider : RangeBase { }

    public class ItemCollection : ObservableCollection<object> { }

    public class ItemContainerGenerator
    {
        internal readonly Dictionary<object, DependencyObject> Containers = new Dictionary<object, DependencyObject>();

        public DependencyObject ContainerFromItem(object item)
        {
            DependencyObject container;
            return item != null && Containers.TryGetValue(item, out container) ? container : null;
        }
    }

    public partial class ItemsControl : Control
    {
        private readonly ItemCollection items = new ItemCollection();
        private readonly ItemContainerGenerator generator = new ItemContainerGenerator();

        public IEnumerable ItemsSource { get { return Get<IEnumerable>(); } set { Set(value); } }
        public ItemCollection Items { get { return items; } }
        public DataTemplate ItemTemplate { get { return Get<DataTemplate>(); } set { Set(value); } }
        public ItemContainerGenerator ItemContainerGenerator { get { return generator; } }

        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item) { }
    }

    public class ItemsPresenter : FrameworkElement { }

    public class ListBoxItem : ContentControl
    {
    }

    public class ListBox : Selector
    {
        /// <summary>Single selection: the selected item, if any.</summary>
        public IList SelectedItems { get { return SelectedItem == null ? new List<object>() : new List<object> { SelectedItem }; } }

        /// <summary>Scrolls the template's scroll viewer to the item.</summary>
        public void ScrollIntoView(object item)
        {
            var scroll = TemplateRoot as ScrollViewer;
            // Sets the offset to the item's index, putting it at the top even when it is already
            // in view; Silverlight scrolls only as far as needed. Nothing happens when the
            // template's root is not a ScrollViewer.
            int index = ShownItems().IndexOf(item);
            if (scroll != null && index >= 0)
                scroll.ScrollToVerticalOffset(index);
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }
        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class Page : UserControl
    {
        public System.Windows.Navigation.NavigationService NavigationService { get; internal set; }
        public System.Windows.Navigation.NavigationContext NavigationContext { get; internal set; }

        protected virtual void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e) { }
        protected virtual void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e) { }

        internal void NavigatedTo(System.Windows.Navigation.NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void NavigatedFrom(System.Windows.Navigation.NavigationEventArgs e) { OnNavigatedFrom(e); }
        internal void NavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e) { OnNavigatingFrom(e); }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        protected internal void RaiseClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class ToggleButton : ButtonBase
    {
        public bool? IsChecked
        {
            get { return Get<bool?>(false); }
            set
            {
                if (Set(value))
                {
                    // A null value raises Unchecked in this stub; Silverlight raises Indeterminate
                    // for null, an event this stub lacks.
                    var handler = value == true ? Checked : Unchecked;
                    if (handler != null)
                        handler(this, new RoutedEventArgs { OriginalSource = this });
                }
            }
        }
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;
    }

    public class RangeBase : Control
    {
        public double Maximum { get { return Get(1.0); } set { Set(value); } }
        public double Value
        {
            get { return Get(0.0); }
            // Any number is stored: this stub has no Minimum and does not clamp, while Silverlight
            // keeps Value between Minimum and Maximum.
            set
            {
                double old = Value;
                if (Set(value) && ValueChanged != null)
                    ValueChanged(this, new RoutedPropertyChangedEventArgs<double>(old, value));
            }
        }
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
    }

    public class Selector : ItemsControl
    {
        /// <summary>Setting the index selects the item there (SelectionChanged).</summary>
        public int SelectedIndex
        {
            get { return Get(-1); }
            set
            {
                if (!Set(value))
                    return;
                var items = ShownItems();
                object old = SelectedItem;
                object now = value >= 0 && value < items.Count ? items[value] : null;
                SelectedItem = now;
                if (!Equals(old, now))
                    RaiseSelectionChanged(new SelectionChangedEventArgs(old == null ? new List<object>() : new List<object> { old }, now == null ? new List<object>() : new List<object> { now }));
            }
        }
        public object SelectedItem { get { return Get<object>(); } set { Set(value); } }
        public event SelectionChangedEventHandler SelectionChanged;

        protected void RaiseSelectionChanged(SelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        /// <summary>Selects entry index of the items as a tap does and raises SelectionChanged with the removed and added items.</summary>
        internal void Select(int index)
        {
            SelectedIndex = index >= 0 && index < ShownItems().Count ? index : -1;
        }

        /// <summary>After the items changed: the selected item keeps its selection where it is now, or loses it when it is gone.</summary>
        internal void KeepSelection()
        {
            if (SelectedItem == null)
                return;
            int index = ShownItems().IndexOf(SelectedItem);
            if (index >= 0)
                Set(index, "SelectedIndex");
            else
                SelectedIndex = -1;
        }
    }

    public class ScrollBar : RangeBase { }

    public class Popup : FrameworkElement
    {
        /// <summary>The popups open now, in the order they opened (the phone shell shows them).</summary>
        internal static readonly List<Popup> Open = new List<Popup>();

        public bool IsOpen
        {
            get { return Get(false); }
            set
            {
                Set(value);
                lock (Open)
                {
                    Open.Remove(this);
                    if (value)
                        Open.Add(this);
                }
            }
        }
        public UIElement Child { get { return Get<UIElement>(); } set { Set(value); } }
    }
}

namespace System.Windows
{
    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }

    public partial class FrameworkTemplate : DependencyObject { }
    public class DataTemplate : FrameworkTemplate { }

    public class Style : DependencyObject { }

    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }
    }
}
