// Stand-in of Silverlight for Windows Phone: reading views (Application.LoadComponent), names (FindName), templates,
// generated item containers and bindings (System.Windows, System.Windows.Controls, System.Windows.Data).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    public partial class Application
    {
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            // "/TVShow;component/MainPage.xaml": the assembly, then the resource named by the rest of the path.
            string path = resourceLocator.OriginalString.TrimStart('/');
            int sep = path.IndexOf(";component/", StringComparison.Ordinal);
            string assemblyName = path.Substring(0, sep);
            string resource = path.Substring(sep + ";component/".Length);
            var assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == assemblyName);
            using (var stream = assembly.GetManifestResourceStream(resource))
            {
                if (stream == null)
                    throw new IOException("No view " + resource + " in " + assemblyName);
                var root = XDocument.Load(stream).Root;
                var context = new XamlContext(component, Names(component));
                XamlReader.Fill(component, root, context);
            }
            var element = component as FrameworkElement;
            if (element != null)
                element.RefreshBindings();
        }

        private static Dictionary<string, object> Names(object component)
        {
            var element = component as FrameworkElement;
            return element != null ? element.NameScope : new Dictionary<string, object>();
        }
    }

    public partial class DependencyObject
    {
        internal List<BindingExpression> Bindings;
    }

    public partial class FrameworkElement
    {
        private Dictionary<string, object> nameScope;

        public FrameworkElement()
        {
            // A new DataContext reaches the bindings of this element and of the elements under it.
            PropertyValueChanged += (o, name) =>
            {
                if (name != "DataContext")
                    return;
                if (Bindings != null)
                {
                    foreach (var b in Bindings.Where(b => !b.IsDataContext).ToList())
                        b.Refresh();
                }
                foreach (var child in LogicalChildren())
                    child.RefreshBindings();
            };
        }

        internal Dictionary<string, object> NameScope
        {
            get { return nameScope ?? (nameScope = new Dictionary<string, object>()); }
        }

        /// <summary>The element named so in this element's scope or the scopes above it.</summary>
        public object FindName(string name)
        {
            // The search climbs Parent through every scope above, so from a template's copy it
            // reaches the page's names, unlike Silverlight, where the search stays in the name
            // scope the element belongs to.
            for (DependencyObject e = this; e != null; e = (e as FrameworkElement) != null ? ((FrameworkElement)e).Parent : null)
            {
                var fe = e as FrameworkElement;
                object found;
                if (fe != null && fe.nameScope != null && fe.nameScope.TryGetValue(name, out found))
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Returns nothing here, unlike Silverlight, where SetBinding returns the new binding
        /// expression.
        /// </summary>
        public void SetBinding(DependencyProperty dp, Binding binding)
        {
            BindingExpression.Attach(this, dp.Name, binding);
        }

        /// <summary>Evaluates again the bindings of this element and of the elements under it.</summary>
        internal void RefreshBindings()
        {
            if (Bindings != null)
            {
                foreach (var b in Bindings.ToList())
                    b.Refresh();
            }
            foreach (var child in LogicalChildren())
                child.RefreshBindings();
        }

        internal IEnumerable<FrameworkElement> LogicalChildren()
        {
            return VisualChildren().OfType<FrameworkElement>().ToList();
        }

        internal void Adopt(FrameworkElement child)
        {
            child.Parent = this;
            child.RefreshBindings();
        }
    }

    public partial class FrameworkTemplate
    {
        internal XElement Root;
        internal XamlContext Context;

        /// <summary>Builds a new copy of the template's tree.</summary>
        public DependencyObject LoadContent()
        {
            var names = new Dictionary<string, object>();
            var content = (DependencyObject)XamlReader.Create(Root, Context.ForTemplate(names));
            var element = content as FrameworkElement;
            if (element != null)
            {
                foreach (var pair in names)
                    element.NameScope[pair.Key] = pair.Value;
            }
            return content;
        }
    }
}

namespace System.Windows.Controls
{
    public partial class UIElementCollection
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            var element = item as FrameworkElement;
            if (element != null)
                owner.Adopt(element);
        }
    }

    public partial class ItemsControl
    {
        private readonly List<KeyValuePair<object, FrameworkElement>> containers = new List<KeyValuePair<object, FrameworkElement>>();
        private INotifyCollectionChanged watched;
        private bool syncing;

        public ItemsControl()
        {
            // A change to Items while ItemsSource is set is undone here, because Generate refills
            // Items from the source; Silverlight throws on such a change instead.
            Items.CollectionChanged += (s, e) => { if (!syncing) Generate(); };
            PropertyValueChanged += (o, name) =>
            {
                if (name == "ItemsSource" && ItemsSource == null)
                    Items.Clear(); // a source set back to null leaves no item, as on the phone
                if (name == "ItemsSource" || name == "ItemTemplate")
                    Generate();
            };
        }

        /// <summary>The items shown: ItemsSource, else Items.</summary>
        internal IList<object> ShownItems()
        {
            return ItemsSource != null ? ItemsSource.Cast<object>().ToList() : Items.ToList();
        }

        internal override List<UIElement> VisualChildren()
        {
            var list = base.VisualChildren();
            list.AddRange(containers.Select(c => c.Value));
            return list;
        }

        /// <summary>Makes one container an item: the item template built with the item as its DataContext.</summary>
        private void Generate()
        {
            var source = ItemsSource as INotifyCollectionChanged;
            if (source != watched)
            {
                if (watched != null)
                    watched.CollectionChanged -= Source_CollectionChanged;
                watched = source;
                if (watched != null)
                    watched.CollectionChanged += Source_CollectionChanged;
            }
            if (ItemsSource != null)
            {
                // Items holds what ItemsSource holds, as on the phone.
                syncing = true;
                Items.Clear();
                foreach (var item in ItemsSource)
                    Items.Add(item);
                syncing = false;
            }
            containers.Clear();
            ItemContainerGenerator.Containers.Clear();
            // A container is made for every item, unlike a phone ListBox, whose virtualizing panel
            // makes them only for items near the view.
            foreach (var item in ShownItems())
            {
                FrameworkElement content;
                if (ItemTemplate != null)
                    content = (FrameworkElement)ItemTemplate.LoadContent();
                else
                    content = item as FrameworkElement ?? new TextBlock { Text = Convert.ToString(item, CultureInfo.CurrentCulture) };
                FrameworkElement container = content;
                if (this is ListBox && !(content is ListBoxItem))
                    container = new ListBoxItem { Content = content };
                if (!(item is FrameworkElement))
                    container.DataContext = item;
                containers.Add(new KeyValuePair<object, FrameworkElement>(item, container));
                if (item != null && !ItemContainerGenerator.Containers.ContainsKey(item))
                    ItemContainerGenerator.Containers[item] = container;
                Adopt(container);
                if (content != container)
                    container.Adopt(content);
                PrepareContainerForItemOverride(container, item);
            }
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the source rebuilds all containers here, so earlier containers are
            // dropped, unlike Silverlight, which adds or removes only the containers of the items
            // that changed.
            Generate();
            if (this is Primitives.Selector)
                ((Primitives.Selector)this).KeepSelection();
        }
    }
}

namespace System.Windows.Data
{
    /// <summary>A binding at work: reads its path from the source and keeps the target up to date; TwoWay writes back.</summary>
    internal class BindingExpression
    {
        private readonly FrameworkElement target;
        private readonly string property;
        private readonly Binding binding;
        private readonly List<INotifyPropertyChanged> watched = new List<INotifyPropertyChanged>();
        private bool updating;

        private BindingExpression(FrameworkElement target, string property, Binding binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        internal bool IsDataContext
        {
            get { return property == "DataContext"; }
        }

        internal static void Attach(FrameworkElement target, string property, Binding binding)
        {
            var expression = new BindingExpression(target, property, binding);
            if (target.Bindings == null)
                target.Bindings = new List<BindingExpression>();
            target.Bindings.RemoveAll(b => b.property == property);
            target.Bindings.Add(expression);
            target.PropertyValueChanged += expression.Target_ValueChanged;
            expression.Refresh();
        }

        private object Source
        {
            get
            {
                if (binding.Source != null)
                    return binding.Source;
                if (binding.ElementName != null)
                    return target.FindName(binding.ElementName);
                // A DataContext binding reads the parent's DataContext.
                var from = property == "DataContext" ? target.Parent as FrameworkElement : target;
                return from == null ? null : from.DataContext;
            }
        }

        private string[] Segments
        {
            get
            {
                string path = binding.Path == null ? "" : binding.Path.Path;
                return path.Length == 0 || path == "." ? new string[0] : path.Split('.');
            }
        }

        internal void Refresh()
        {
            foreach (var w in watched.Where(w => w != null))
                w.PropertyChanged -= Source_PropertyChanged;
            watched.Clear();

            object value = Source;
            foreach (var segment in Segments)
            {
                if (value == null)
                    break;
                // One entry per segment read (null for an object that does not notify), so a change finds its segment.
                var notify = value as INotifyPropertyChanged;
                if (notify != null)
                    notify.PropertyChanged += Source_PropertyChanged;
                watched.Add(notify);
                // Each segment is read as a public property of that name, so indexers such as
                // Items[0] and attached properties in parentheses find none here and give null,
                // although Silverlight paths accept them.
                var prop = value.GetType().GetProperty(segment);
                value = prop == null ? null : prop.GetValue(value, null);
            }

            var targetProp = target.GetType().GetProperty(property);
            if (binding.Converter != null)
                value = binding.Converter.Convert(value, targetProp == null ? typeof(object) : targetProp.PropertyType, binding.ConverterParameter, CultureInfo.CurrentCulture);
            updating = true;
            try
            {
                if (targetProp != null && targetProp.CanWrite)
                    targetProp.SetValue(target, XamlReader.ConvertValue(value, targetProp.PropertyType), null);
                else
                    target.Set(value, property);
            }
            finally
            {
                updating = false;
            }
        }

        private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the property this binding reads on that object (or of all of them).
            int index = watched.IndexOf((INotifyPropertyChanged)sender);
            if (!string.IsNullOrEmpty(e.PropertyName) && (index < 0 || Segments[index] != e.PropertyName))
                return;
            if (Dispatcher.CheckAccess())
                Refresh();
            else
                Dispatcher.BeginInvoke(Refresh);
        }

        private static Threading.Dispatcher Dispatcher
        {
            get { return Threading.Dispatcher.Main; }
        }

        private void Target_ValueChanged(DependencyObject sender, string name)
        {
            // Writes back on every change of the target property, unlike Silverlight, where a
            // TwoWay binding on TextBox.Text writes back only when the box loses focus.
            if (updating || name != property || binding.Mode != BindingMode.TwoWay)
                return;
            var segments = Segments;
            object owner = Source;
            for (int i = 0; i < segments.Length - 1 && owner != null; i++)
                owner = owner.GetType().GetProperty(segments[i]).GetValue(owner, null);
            if (owner == null || segments.Length == 0)
                return;
            var prop = owner.GetType().GetProperty(segments[segments.Length - 1]);
            object value = target.GetType().GetProperty(property).GetValue(target, null);
            if (binding.Converter != null)
                value = binding.Converter.ConvertBack(value, prop.PropertyType, binding.ConverterParameter, CultureInfo.CurrentCulture);
            prop.SetValue(owner, XamlReader.ConvertValue(value, prop.PropertyType), null);
        }
    }
}

namespace System.Windows
{
    internal class XamlContext
    {
        internal XamlContext(object component, Dictionary<string, object> names)
        {
            Component = component;
            Names = names;
            ResourceOwners = new List<object>();
        }

        /// <summary>The object whose methods handle the events (the page, the control, the application).</summary>
        internal object Component { get; private set; }
        internal Dictionary<string, object> Names { get; private set; }

        /// <summary>The elements being built, innermost last, whose resources StaticResource searches.</summary>
        internal List<object> ResourceOwners { get; private set; }

        internal XamlContext ForTemplate(Dictionary<string, object> names)
        {
            var context = new XamlContext(Component, names);
            context.ResourceOwners.AddRange(ResourceOwners);
            return context;
        }

        internal object FindResource(string key)
        {
            for (int i = ResourceOwners.Count - 1; i >= 0; i--)
            {
                var dictionary = Resources(ResourceOwners[i]);
                if (dictionary != null && dictionary.ContainsKey(key))
                    return dictionary[key];
            }
            if (Application.Current != null && Application.Current.Resources.ContainsKey(key))
                return Application.Current.Resources[key];
            // Throws InvalidOperationException here, unlike Silverlight, where a missing
            // StaticResource fails the load with a XamlParseException.
            throw new InvalidOperationException("No resource " + key);
        }

        internal static ResourceDictionary Resources(object owner)
        {
            if (owner is FrameworkElement)
                return ((FrameworkElement)owner).Resources;
            if (owner is Application)
                return ((Application)owner).Resources;
            return null;
        }
    }

    internal static class XamlReader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string XamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Media",
            "System.Windows.Media.Animation", "System.Windows.Media.Imaging", "System.Windows.Data", "System.Windows.Input"
        };

        internal static Type ResolveType(XNamespace ns, string name)
        {
            IEnumerable<string> namespaces;
            if (ns.NamespaceName == Presentation || ns == XNamespace.None)
                namespaces = PresentationNamespaces;
            else
            {
                string clr = ns.NamespaceName.Split(';')[0];
                namespaces = new[] { clr.Substring(clr.IndexOf(':') + 1) };
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var n in namespaces)
                {
                    var type = assembly.GetType(n + "." + name);
                    if (type != null)
                        return type;
                }
            }
            throw new InvalidOperationException("Unknown XAML type " + ns.NamespaceName + " " + name);
        }

        internal static object Create(XElement x, XamlContext context)
        {
            var type = ResolveType(x.Name.Namespace, x.Name.LocalName);
            if (type == typeof(string))
                return x.Value; // <sys:String>entry</sys:String>
            if (typeof(FrameworkTemplate).IsAssignableFrom(type))
            {
                var template = (FrameworkTemplate)Activator.CreateInstance(type);
                template.Root = x.Elements().FirstOrDefault();
                template.Context = context.ForTemplate(context.Names);
                return template;
            }
            var o = Activator.CreateInstance(type);
            Fill(o, x, context);
            return o;
        }

        internal static void Fill(object o, XElement x, XamlContext context)
        {
            context.ResourceOwners.Add(o);
            try
            {
                // Resources first: the attributes and children may name them.
                foreach (var child in x.Elements().Where(c => c.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal)))
                    AddResources(o, child, context);

                foreach (var attribute in x.Attributes())
                    SetAttribute(o, attribute, context);

                foreach (var child in x.Elements())
                {
                    string local = child.Name.LocalName;
                    if (local.EndsWith(".Resources", StringComparison.Ordinal))
                        continue;
                    if (local.Contains("."))
                        SetPropertyElement(o, child, context);
                    else
                        AddContent(o, Create(child, context));
                }

                if (!x.HasElements && !string.IsNullOrWhiteSpace(x.Value))
                    SetProperty(o, o is TextBlock || o.GetType().GetProperty("Text") != null ? "Text" : "Content", x.Value.Trim(), context);
            }
            finally
            {
                context.ResourceOwners.RemoveAt(context.ResourceOwners.Count - 1);
            }
        }

        private static void AddResources(object owner, XElement element, XamlContext context)
        {
            var dictionary = XamlContext.Resources(owner);
            foreach (var child in element.Elements())
            {
                var value = Create(child, context);
                var key = (string)child.Attribute(XName.Get("Key", XamlNs)) ?? (string)child.Attribute(XName.Get("Name", XamlNs));
                dictionary[key] = value;
            }
        }

        private static void SetAttribute(object o, XAttribute attribute, XamlContext context)
        {
            if (attribute.IsNamespaceDeclaration)
                return;
            string name = attribute.Name.LocalName;
            if (attribute.Name.NamespaceName == XamlNs || name == "Name")
            {
                if (name == "Name")
                {
                    context.Names[attribute.Value] = o;
                    if (o is FrameworkElement)
                        ((FrameworkElement)o).Name = attribute.Value;
                }
                return;
            }
            if (name.Contains("."))
            {
                // Attached property: Grid.Row, shell:SystemTray.IsVisible.
                var parts = name.Split('.');
                var ns = attribute.Name.Namespace == XNamespace.None ? (XNamespace)Presentation : attribute.Name.Namespace;
                var owner = ResolveType(ns, parts[0]);
                var setter = owner.GetMethod("Set" + parts[1], BindingFlags.Public | BindingFlags.Static);
                if (setter != null)
                    setter.Invoke(null, new[] { o, ConvertValue(attribute.Value, setter.GetParameters()[1].ParameterType) });
                else if (o is DependencyObject)
                    ((DependencyObject)o).Set<object>(attribute.Value, name);
                return;
            }
            var evt = o.GetType().GetEvent(name);
            if (evt != null)
            {
                var handler = Delegate.CreateDelegate(evt.EventHandlerType, context.Component, attribute.Value);
                evt.AddEventHandler(o, handler);
                return;
            }
            SetProperty(o, name, attribute.Value, context);
        }

        private static void SetProperty(object o, string name, string text, XamlContext context)
        {
            var prop = o.GetType().GetProperty(name);
            // Silverlight's parser instead fails on an attribute the type does not have.
            if (prop == null)
                return; // a layout or drawing property the plain stand-in does not have
            if (text.StartsWith("{", StringComparison.Ordinal) && !text.StartsWith("{}", StringComparison.Ordinal))
            {
                var value = Markup(text, context);
                var binding = value as Binding;
                if (binding != null)
                {
                    if (o is FrameworkElement)
                        BindingExpression.Attach((FrameworkElement)o, name, binding);
                    return;
                }
                if (prop.CanWrite)
                    prop.SetValue(o, ConvertValue(value, prop.PropertyType), null);
                return;
            }
            // A text opened by {} keeps those two characters here, whereas XAML drops them as the
            // escape that lets a value start with a brace.
            if (prop.CanWrite)
                prop.SetValue(o, ConvertValue(text, prop.PropertyType), null);
        }

        private static void SetPropertyElement(object o, XElement element, XamlContext context)
        {
            var parts = element.Name.LocalName.Split('.');
            var values = element.Elements().Select(c => Create(c, context)).ToList();
            if (parts[0] == "VisualStateManager")
            {
                VisualStateManager.GetVisualStateGroups((FrameworkElement)o).AddRange(values.Cast<VisualStateGroup>());
                return;
            }
            var prop = o.GetType().GetProperty(parts[1]);
            if (prop == null)
            {
                // Attached: toolkit:ContextMenuService.ContextMenu.
                var owner = ResolveType(element.Name.Namespace, parts[0]);
                var setter = owner.GetMethod("Set" + parts[1], BindingFlags.Public | BindingFlags.Static);
                if (setter != null)
                    setter.Invoke(null, new[] { o, values.FirstOrDefault() });
                var menu = values.FirstOrDefault() as FrameworkElement;
                if (menu != null && o is FrameworkElement)
                    ((FrameworkElement)o).Adopt(menu);
                return;
            }
            var current = prop.CanRead ? prop.GetValue(o, null) : null;
            var list = current as IList;
            if (list != null && !(current is string) && (!prop.CanWrite || values.Count != 1 || !prop.PropertyType.IsInstanceOfType(values[0])))
            {
                foreach (var value in values)
                    list.Add(value);
                return;
            }
            if (prop.CanWrite && values.Count > 0)
                prop.SetValue(o, values[0], null);
        }

        private static void AddContent(object o, object child)
        {
            if (o is Panel)
                ((Panel)o).Children.Add((UIElement)child);
            else if (o is ItemsControl)
                ((ItemsControl)o).Items.Add(child);
            else if (o is ContentControl)
                ((ContentControl)o).Content = child;
            else if (o is UserControl)
                ((UserControl)o).Content = (UIElement)child;
            else if (o is Border)
                ((Border)o).Child = (UIElement)child;
            else if (o is Controls.Primitives.Popup)
                ((Controls.Primitives.Popup)o).Child = (UIElement)child;
            else if (o is Media.Animation.Storyboard)
                ((Media.Animation.Storyboard)o).Children.Add((Media.Animation.Timeline)child);
            else if (o is VisualStateGroup)
                ((VisualStateGroup)o).States.Add((VisualState)child);
            else if (o is VisualState)
                ((VisualState)o).Storyboard = (Media.Animation.Storyboard)child;
            else if (o is Microsoft.Phone.Shell.ApplicationBar)
            {
                var bar = (Microsoft.Phone.Shell.ApplicationBar)o;
                (child is Microsoft.Phone.Shell.ApplicationBarIconButton ? bar.Buttons : bar.MenuItems).Add(child);
            }
            else if (o is Application)
                ((Application)o).ApplicationLifetimeObjects.Add(child);
            else
                throw new InvalidOperationException("No content for " + o.GetType().Name);

            var element = child as FrameworkElement;
            if (element != null && o is FrameworkElement && !(o is Panel))
                ((FrameworkElement)o).Adopt(element);
        }

        /// <summary>{StaticResource K}, {Binding ...}, {x:Null}.</summary>
        private static object Markup(string text, XamlContext context)
        {
            string inner = text.Trim().Substring(1, text.Trim().Length - 2).Trim();
            int space = inner.IndexOf(' ');
            string kind = space < 0 ? inner : inner.Substring(0, space);
            var args = SplitArguments(space < 0 ? "" : inner.Substring(space + 1));
            switch (kind)
            {
                case "StaticResource":
                    return context.FindResource(args[0]);
                case "x:Null":
                    return null;
                case "Binding":
                    var binding = new Binding();
                    foreach (var arg in args)
                    {
                        int eq = arg.IndexOf('=');
                        string key = eq < 0 ? "Path" : arg.Substring(0, eq).Trim();
                        string value = eq < 0 ? arg : arg.Substring(eq + 1).Trim();
                        object parsed = value.StartsWith("{", StringComparison.Ordinal) ? Markup(value, context) : value;
                        // Other keys, such as StringFormat, FallbackValue or RelativeSource, are
                        // skipped here without error, although Silverlight honours them.
                        switch (key)
                        {
                            case "Path": binding.Path = new PropertyPath(value); break;
                            case "Source": binding.Source = parsed; break;
                            case "Converter": binding.Converter = (IValueConverter)parsed; break;
                            case "ConverterParameter": binding.ConverterParameter = parsed; break;
                            case "ElementName": binding.ElementName = value; break;
                            case "Mode": binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), value); break;
                        }
                    }
                    return binding;
                default:
                    return null; // TemplateBinding and the like: nothing is drawn
            }
        }

        private static List<string> SplitArguments(string text)
        {
            var args = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '{') depth++;
                else if (text[i] == '}') depth--;
                else if (text[i] == ',' && depth == 0)
                {
                    args.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            if (text.Trim().Length > 0)
                args.Add(text.Substring(start).Trim());
            return args;
        }

        /// <summary>Converts a XAML text or a bound value to the property's type.</summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            string text = value as string;
            if (text == null)
            {
                if (underlying == typeof(string))
                    return Convert.ToString(value, CultureInfo.CurrentCulture);
                // A bool becomes Visible or Collapsed here, unlike Silverlight, where binding a
                // bool to Visibility needs a converter.
                if (underlying == typeof(Visibility) && value is bool)
                    return (bool)value ? Visibility.Visible : Visibility.Collapsed;
                return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
            }
            if (underlying.IsEnum)
                return Enum.Parse(underlying, text);
            if (underlying == typeof(Uri))
                return new Uri(text, UriKind.RelativeOrAbsolute);
            if (underlying == typeof(Thickness))
            {
                // Only one or four numbers are read here, while XAML also takes two, giving left
                // and right, then top and bottom.
                var n = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (underlying == typeof(FontFamily))
                return new FontFamily(text);
            if (typeof(Brush).IsAssignableFrom(underlying))
                return new SolidColorBrush(ParseColor(text));
            if (underlying == typeof(Color))
                return ParseColor(text);
            if (underlying == typeof(TimeSpan))
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (underlying == typeof(Duration))
                return new Duration(TimeSpan.Parse(text, CultureInfo.InvariantCulture));
            if (underlying == typeof(object))
                return text;
            return Convert.ChangeType(text, underlying, CultureInfo.InvariantCulture);
        }

        private static Color ParseColor(string text)
        {
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                uint v = uint.Parse(text.Substring(1), NumberStyles.HexNumber);
                if (text.Length == 7)
                    v |= 0xFF000000;
                return Color.FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
            var named = typeof(Colors).GetProperty(text);
            // An unknown name gives Transparent here, unlike Silverlight's parser, which fails on
            // it.
            return named != null ? (Color)named.GetValue(null, null) : Colors.Transparent;
        }
    }
}
