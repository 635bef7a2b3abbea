// The phone's own side (no Windows Phone API): starts the app, lifecycle, back key, the person's taps and typing,
// the screen as text, and the answers to message boxes and choosers. Used by stubs/PhoneShell and by tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;

namespace Microsoft.Phone.Shell
{
    /// <summary>The phone: launches the app, runs its UI thread, acts as the person using it and shows the screen as text.</summary>
    public static class PhoneHost
    {
        private static readonly List<string> log = new List<string>();
        private static readonly Queue<bool> answers = new Queue<bool>();
        private static string nextPhoto;

        /// <summary>The app's frame (the current PhoneApplicationFrame).</summary>
        public static PhoneApplicationFrame Frame { get { return PhoneApplicationFrame.Current; } }

        /// <summary>The page shown, or null.</summary>
        public static PhoneApplicationPage Page { get { return Frame == null ? null : Frame.Content as PhoneApplicationPage; } }

        /// <summary>True once the app has closed (Close, or the back key on the first page).</summary>
        public static bool Closed { get; private set; }

        /// <summary>Makes the calling thread the UI thread, creates the app's Application, raises Launching and navigates to the manifest's first page. Run the UI thread after (RunUntilIdle).</summary>
        public static Application Launch(Assembly app)
        {
            Dispatcher.Attach();
            Dispatcher.Unhandled = Unhandled;
            HttpWatch.Install();
            Closed = false;
            lock (log)
            {
                log.Clear();
            }
            answers.Clear();
            nextPhoto = null;
            lock (Popup.Open)
            {
                Popup.Open.Clear();
            }

            Type[] types;
            try
            {
                types = app.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            // The app class is the single non-abstract Application subclass found by reflection,
            // so zero or two such classes make Launch throw. The phone instead creates the entry
            // point type named in the package's AppManifest.xaml.
            var appTypes = types.Where(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            if (appTypes.Count != 1)
                throw new InvalidOperationException(appTypes.Count + " Application classes in " + app.GetName().Name + ", not one.");
            var application = (Application)Activator.CreateInstance(appTypes[0]);

            var service = Service(application);
            service.RaiseLaunching();

            string page;
            using (var stream = app.GetManifestResourceStream("WMAppManifest.xml"))
            {
                if (stream == null)
                    throw new InvalidOperationException("No WMAppManifest.xml in " + app.GetName().Name + ".");
                var task = XDocument.Load(stream).Descendants().FirstOrDefault(e => e.Name.LocalName == "DefaultTask");
                if (task == null || task.Attribute("NavigationPage") == null)
                    throw new InvalidOperationException("WMAppManifest.xml has no DefaultTask NavigationPage.");
                page = task.Attribute("NavigationPage").Value;
            }
            if (Frame == null)
                throw new InvalidOperationException("The app made no PhoneApplicationFrame.");
            Frame.Navigate(new Uri("/" + page.TrimStart('/'), UriKind.Relative));
            return application;
        }

        /// <summary>Switches away from the app: the page is navigated from, to app://external/, then Deactivated.</summary>
        public static void Deactivate()
        {
            if (Frame != null)
                Frame.Leave();
            Service(Application.Current).RaiseDeactivated();
        }

        /// <summary>Switches back to the app: Activated, then the page is navigated to again (Back).</summary>
        public static void Activate()
        {
            // The app always comes back with its instance kept, so its objects and fields survive.
            // The phone may have tombstoned it and then recreates the Application and the page,
            // which this host never does.
            Service(Application.Current).RaiseActivated();
            if (Frame != null)
                Frame.Return();
        }

        /// <summary>Closes the app: Closing.</summary>
        public static void Close()
        {
            if (Closed)
                return;
            Closed = true;
            // Closing is raised but the app's objects stay alive, and Deactivate, Activate and
            // BackKey still act on them, while on the phone the process ends. A second Close
            // returns early and does not raise Closing again.
            Service(Application.Current).RaiseClosing();
        }

        /// <summary>The hardware back key: the page's OnBackKeyPress, then back, or closing the app on the first page.</summary>
        public static void BackKey()
        {
            if (Frame != null)
                Frame.BackKey();
        }

        /// <summary>How the next OK/Cancel message box is answered (by default OK).</summary>
        public static void AnswerNext(bool ok)
        {
            lock (answers)
            {
                answers.Enqueue(ok);
            }
        }

        /// <summary>The picture the photo chooser returns next time (null: cancelled).</summary>
        public static void NextPhoto(string path)
        {
            nextPhoto = path;
        }

        /// <summary>A toast pushed to the app while it runs (wp:Text1, wp:Text2), to its channels bound to toasts.</summary>
        public static void PushToast(string text1, string text2)
        {
            Microsoft.Phone.Notification.HttpNotificationChannel.DeliverToast(new Dictionary<string, string> { { "wp:Text1", text1 }, { "wp:Text2", text2 } });
        }

        /// <summary>The lines logged since the last call (message boxes, tasks, navigation failures, errors).</summary>
        public static List<string> TakeLog()
        {
            lock (log)
            {
                var lines = new List<string>(log);
                log.Clear();
                return lines;
            }
        }

        /// <summary>Runs the UI thread until it is idle (no work for ~300 ms) or max has passed; true if it went idle.</summary>
        public static bool RunUntilIdle(TimeSpan max)
        {
            Dispatcher.Unhandled = Unhandled;
            return Dispatcher.RunUntilIdle(max);
        }

        /// <summary>Runs the UI thread for that long (replies, timers).</summary>
        public static void Wait(TimeSpan time)
        {
            Dispatcher.Unhandled = Unhandled;
            Dispatcher.RunFor(time);
        }

        /// <summary>Counts the HTTP requests in flight (HttpWebRequest, WebClient and HttpClient all report to .NET's HTTP diagnostic listener) as pending work of the UI thread.</summary>
        private sealed class HttpWatch : IObserver<System.Diagnostics.DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            private static int installed;

            public static void Install()
            {
                if (Interlocked.Exchange(ref installed, 1) == 0)
                    System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
            }

            public void OnNext(System.Diagnostics.DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, (name, a, b) => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref Dispatcher.Pending);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Volatile.Write(ref Dispatcher.LastEnded, DateTime.UtcNow.Ticks);
                    Interlocked.Decrement(ref Dispatcher.Pending);
                }
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }

        internal static void Log(string line)
        {
            lock (log)
            {
                log.Add(line);
            }
        }

        internal static bool Answer(bool okCancel)
        {
            lock (answers)
            {
                if (!okCancel)
                    return true;
                // Each OK/Cancel box takes the oldest queued answer, or OK when none is queued;
                // OK-only boxes take none. After AnswerNext(false), two OK/Cancel boxes get Cancel
                // and then OK, where on the phone a person picks each one.
                return answers.Count == 0 || answers.Dequeue();
            }
        }

        internal static string TakePhoto()
        {
            string path = nextPhoto;
            // Each picture set by NextPhoto is handed out once, and the chooser after that gets
            // null, a cancel, where on the phone the person picks each time.
            nextPhoto = null;
            return path;
        }

        private static PhoneApplicationService Service(Application application)
        {
            var service = application == null ? null : application.ApplicationLifetimeObjects.OfType<PhoneApplicationService>().FirstOrDefault();
            if (service == null)
            {
                service = new PhoneApplicationService();
                if (application != null)
                    application.ApplicationLifetimeObjects.Add(service);
            }
            return service;
        }

        /// <summary>An exception the app's code let through: Application.UnhandledException, and the screen log.</summary>
        private static void Unhandled(Exception ex)
        {
            if (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            var args = new ApplicationUnhandledExceptionEventArgs(ex);
            var application = Application.Current;
            if (application != null)
            {
                var field = typeof(Application).GetField("UnhandledException", BindingFlags.Instance | BindingFlags.NonPublic);
                var handler = field == null ? null : field.GetValue(application) as EventHandler<ApplicationUnhandledExceptionEventArgs>;
                if (handler != null)
                {
                    try
                    {
                        handler(application, args);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (!args.Handled)
                Log("unhandled exception: " + ex.GetType().Name + ": " + ex.Message + " at " + FirstFrame(ex));
        }

        private static string FirstFrame(Exception ex)
        {
            var trace = ex.StackTrace ?? "";
            var line = trace.Split('\n').FirstOrDefault() ?? "";
            return line.Trim().Replace("at ", "");
        }

        // ---- The person: commands of the phone shell ----

        /// <summary>Runs one shell command (tap, type, key, select, drag, appbar, menu, back, photo, answer, wait, leave, return, quit); returns null when done, or what went wrong.</summary>
        public static string Execute(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0)
                return null;
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                switch (command)
                {
                    case "tap":
                        return Tap(Unquote(rest));
                    case "type":
                    {
                        string target;
                        string text = SplitTarget(rest, out target);
                        return Type(target, text);
                    }
                    case "key":
                    {
                        var parts = TrailingArgs(rest, 1);
                        return parts == null ? "usage: key T Enter" : Key(parts[0], parts[1]);
                    }
                    case "select":
                    {
                        var parts = TrailingArgs(rest, 1);
                        int n;
                        return parts == null || !int.TryParse(parts[1], out n) ? "usage: select T N" : Select(parts[0], n);
                    }
                    case "drag":
                    {
                        var parts = TrailingArgs(rest, 2);
                        double dx, dy;
                        return parts == null || !double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dx)
                            || !double.TryParse(parts[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dy)
                            ? "usage: drag T DX DY" : Drag(parts[0], dx, dy);
                    }
                    case "appbar":
                    case "menu":
                    {
                        int n;
                        return int.TryParse(rest, out n) ? AppBar(command == "menu", n) : "usage: " + command + " N";
                    }
                    case "back":
                        BackKey();
                        return null;
                    case "photo":
                        NextPhoto(rest.Length == 0 ? null : Unquote(rest));
                        return null;
                    case "answer":
                        if (rest != "ok" && rest != "cancel")
                            return "usage: answer ok|cancel";
                        AnswerNext(rest == "ok");
                        return null;
                    case "wait":
                    {
                        double s;
                        if (!double.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s))
                            return "usage: wait S";
                        Wait(TimeSpan.FromSeconds(s));
                        return null;
                    }
                    case "leave":
                        Deactivate();
                        return null;
                    case "return":
                        Activate();
                        return null;
                    case "quit":
                        Close();
                        return null;
                    default:
                        return "unknown command " + command + " (tap, type, key, select, drag, appbar, menu, back, photo, answer, wait, leave, return, quit)";
                }
            }
            catch (Exception ex)
            {
                Unhandled(ex);
                return null;
            }
        }

        /// <summary>Taps T: a button's Click, a check box's toggle and Click, a list item's selection / Tap / NavigationList navigation.</summary>
        public static string Tap(string target)
        {
            var node = Find(target);
            if (node == null)
                return NotOnScreen(target);
            if (node.Element is Control && !((Control)node.Element).IsEnabled)
                return target + " is disabled";
            var button = node.Element as ButtonBase;
            if (button != null && node.List == null)
            {
                var toggle = button as ToggleButton;
                if (toggle != null)
                    toggle.IsChecked = toggle.IsChecked != true;
                button.RaiseClick();
                return null;
            }
            // The tap goes to the element, then up to the list item it is in.
            for (var n = node; n != null; n = n.Parent)
            {
                var element = n.Element as UIElement;
                if (element != null)
                {
                    element.RaiseMouseLeftButtonDown(new MouseButtonEventArgs { OriginalSource = node.Element });
                    var up = new MouseButtonEventArgs { OriginalSource = node.Element };
                    element.RaiseMouseLeftButtonUp(up);
                    var tap = new System.Windows.Input.GestureEventArgs { OriginalSource = node.Element };
                    element.RaiseTap(tap);
                    if (up.Handled || tap.Handled)
                        return null;
                }
                if (n.List != null)
                {
                    TapItem(n.List, n.Index, n.Item);
                    return null;
                }
                if (n.Item != null && n.Parent != null && n.Parent.Element is LongListSelector)
                {
                    ((LongListSelector)n.Parent.Element).SelectedItem = n.Item;
                    return null;
                }
            }
            return null;
        }

        /// <summary>Types text into text box T (TextChanged).</summary>
        public static string Type(string target, string text)
        {
            var node = Find(target);
            if (node == null)
                return NotOnScreen(target);
            var password = node.Element as PasswordBox;
            // A password box gets its whole Password at once and is not focused, unlike the
            // phone's keyboard, which enters one character at a time.
            if (password != null)
                password.Password = text;
            var box = node.Element as TextBox;
            if (box == null)
                return password != null ? null : target + " is not a text box";
            box.Focus();
            // The whole text is set in one step, with no KeyDown or KeyUp per character as the
            // phone's keyboard would give.
            box.Text = text;
            return null;
        }

        /// <summary>Presses a key (Enter...) in T: KeyDown, then KeyUp.</summary>
        public static string Key(string target, string key)
        {
            var node = Find(target);
            if (node == null)
                return NotOnScreen(target);
            Key k;
            if (!Enum.TryParse(key, true, out k))
                return "unknown key " + key;
            var element = node.Element as UIElement;
            if (element == null)
                return target + " takes no keys";
            // Only KeyDown and KeyUp are raised; a text box's text does not change, whatever key
            // is pressed, unlike a key typed on the phone.
            element.RaiseKeyDown(new KeyEventArgs { Key = k, OriginalSource = element });
            element.RaiseKeyUp(new KeyEventArgs { Key = k, OriginalSource = element });
            return null;
        }

        /// <summary>Picks entry N of a pivot, panorama, list picker or list (SelectionChanged); value N of a looping selector.</summary>
        public static string Select(string target, int n)
        {
            var node = Find(target);
            if (node == null)
                return NotOnScreen(target);
            var selector = node.Element as Selector;
            if (selector != null)
            {
                int count = Items(selector).Count;
                if (n < 0 || n >= count)
                    return target + " has no entry " + n + " (" + count + " entries)";
                selector.Select(n);
                return null;
            }
            var looping = node.Element as LoopingSelector;
            if (looping != null && looping.DataSource != null)
            {
                looping.DataSource.SelectedItem = n;
                return null;
            }
            return target + " is not a pivot, panorama, list or picker";
        }

        /// <summary>Drags on T: ManipulationStarted, Delta and Completed with that translation.</summary>
        public static string Drag(string target, double dx, double dy)
        {
            var node = Find(target);
            if (node == null)
                return NotOnScreen(target);
            var element = node.Element as UIElement;
            if (element == null)
                return target + " cannot be dragged";
            var translation = new Point(dx, dy);
            element.RaiseManipulationStarted(new ManipulationStartedEventArgs { OriginalSource = element, ManipulationContainer = element });
            // The whole translation comes in one Delta with no inertia, while a finger on the
            // phone gives a series of deltas.
            element.RaiseManipulationDelta(new ManipulationDeltaEventArgs
            {
                OriginalSource = element,
                ManipulationContainer = element,
                CumulativeManipulation = new ManipulationDelta { Translation = translation },
                DeltaManipulation = new ManipulationDelta { Translation = translation },
            });
            element.RaiseManipulationCompleted(new ManipulationCompletedEventArgs
            {
                OriginalSource = element,
                ManipulationContainer = element,
                TotalManipulation = new ManipulationDelta { Translation = translation },
            });
            // A list's scroll viewer follows the finger: an item per 100 pixels (a phone list row), within its extent.
            var scroll = element is ItemsControl && VisualTreeHelper.GetChildrenCount(element) > 0 ? VisualTreeHelper.GetChild(element, 0) as ScrollViewer : null;
            if (scroll != null)
                scroll.ScrollToVerticalOffset(Math.Max(0, Math.Min(scroll.ScrollableHeight, scroll.VerticalOffset - Math.Round(dy / 100))));
            return null;
        }

        /// <summary>Taps application bar button n (or menu item n), from 1.</summary>
        public static string AppBar(bool menu, int n)
        {
            var page = Page;
            var bar = page == null ? null : page.ApplicationBar;
            if (bar == null || !bar.IsVisible)
                return "no application bar on screen";
            var list = menu ? bar.MenuItems : bar.Buttons;
            if (n < 1 || n > list.Count)
                return "no " + (menu ? "menu item " : "appbar button ") + n + " on screen";
            var item = list[n - 1] as ApplicationBarMenuItem;
            if (item == null)
                return "appbar item " + n + " cannot be tapped";
            if (!item.IsEnabled)
                return (menu ? "menu item " : "appbar button ") + n + " is disabled";
            item.RaiseClick();
            return null;
        }

        private static void TapItem(ItemsControl list, int index, object item)
        {
            var selector = list as Selector;
            if (selector != null)
            {
                selector.Select(index);
                return;
            }
            var navigate = list.GetType().GetMethod("OnItemTapped", new[] { typeof(object) });
            if (navigate != null)
                navigate.Invoke(list, new[] { item });
        }

        private static string NotOnScreen(string target)
        {
            return "no " + target + " on screen";
        }

        private static string Unquote(string s)
        {
            s = s.Trim();
            return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
        }

        /// <summary>Splits "T rest" (T may be quoted); returns the rest.</summary>
        private static string SplitTarget(string s, out string target)
        {
            s = s.TrimStart();
            if (s.StartsWith("\""))
            {
                int end = s.IndexOf('"', 1);
                if (end > 0)
                {
                    target = s.Substring(1, end - 1);
                    return s.Substring(end + 1).TrimStart();
                }
            }
            int space = s.IndexOf(' ');
            target = space < 0 ? s : s.Substring(0, space);
            return space < 0 ? "" : s.Substring(space + 1);
        }

        /// <summary>"T a b": the target (all but the last count words) and the last count words.</summary>
        private static string[] TrailingArgs(string s, int count)
        {
            var words = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < count + 1)
                return null;
            var result = new string[count + 1];
            result[0] = Unquote(string.Join(" ", words.Take(words.Length - count)));
            for (int i = 0; i < count; i++)
                result[i + 1] = words[words.Length - count + i];
            return result;
        }

        // ---- The screen ----

        /// <summary>One element (or list item) on screen.</summary>
        private sealed class Node
        {
            public DependencyObject Element;
            public Node Parent;
            public int Depth;
            public string Line;
            public string Text;
            public string Name;
            public ItemsControl List;
            public int Index;
            public object Item;
        }

        /// <summary>The screen as text: the page's class, its visible elements with names or texts, lists, app bar, popups, then the log since the last screen.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            var page = Page;
            if (Closed)
                sb.AppendLine("== the app is closed ==");
            else if (page == null)
                sb.AppendLine("== no page ==");
            else
            {
                sb.AppendLine("== " + page.GetType().Name + " ==");
                foreach (var node in Nodes())
                {
                    if (node.Line != null)
                        sb.AppendLine(new string(' ', 2 * node.Depth) + node.Line);
                }
                var bar = page.ApplicationBar;
                if (bar != null && bar.IsVisible)
                {
                    int i = 0;
                    foreach (var item in bar.Buttons.OfType<IApplicationBarMenuItem>())
                        sb.AppendLine("appbar " + ++i + ": " + item.Text + (item.IsEnabled ? "" : " (disabled)"));
                    i = 0;
                    foreach (var item in bar.MenuItems.OfType<IApplicationBarMenuItem>())
                        sb.AppendLine("menu " + ++i + ": " + item.Text + (item.IsEnabled ? "" : " (disabled)"));
                }
            }
            foreach (var line in TakeLog())
                sb.AppendLine("-- " + line);
            return sb.ToString();
        }

        /// <summary>Every visible element of the page and of the open popups, in tree order.</summary>
        private static List<Node> Nodes()
        {
            var nodes = new List<Node>();
            var page = Page;
            if (page == null)
                return nodes;
            Walk(page, null, 0, nodes, false);
            List<Popup> popups;
            lock (Popup.Open)
            {
                popups = new List<Popup>(Popup.Open);
            }
            foreach (var popup in popups)
            {
                var node = new Node { Element = popup, Depth = 0, Name = popup.Name, Line = "popup" + (string.IsNullOrEmpty(popup.Name) ? "" : " " + popup.Name) };
                nodes.Add(node);
                if (popup.Child != null)
                    Walk(popup.Child, node, 1, nodes, false);
            }
            return nodes;
        }

        private static void Walk(DependencyObject element, Node parent, int depth, List<Node> nodes, bool hidden)
        {
            var ui = element as UIElement;
            if (ui != null && ui.Visibility == Visibility.Collapsed)
                return;
            var fe = element as FrameworkElement;
            string name = fe == null ? null : fe.Name;
            string text = ShownText(element);
            var node = new Node { Element = element, Parent = parent, Depth = depth, Name = name, Text = text };
            bool shown = !string.IsNullOrEmpty(name) || text != null;
            if (shown && !hidden && !(element is PhoneApplicationPage))
            {
                node.Line = element.GetType().Name + (string.IsNullOrEmpty(name) ? "" : " " + name) + (text == null ? "" : " \"" + text + "\"");
                if (element is Selector && ((Selector)element).SelectedIndex >= 0 && !(element is ListPicker))
                    node.Line += " (selected " + ((Selector)element).SelectedIndex + ")";
                var brush = element is Control ? ((Control)element).Foreground as SolidColorBrush : null;
                if (brush != null)
                    node.Line += string.Format(" (foreground #{0:X2}{1:X2}{2:X2}{3:X2})", brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B);
                var scroll = element is ItemsControl && VisualTreeHelper.GetChildrenCount(element) > 0 ? VisualTreeHelper.GetChild(element, 0) as ScrollViewer : null;
                if (scroll != null && scroll.VerticalOffset > 0)
                    node.Line += " (scrolled to item " + scroll.VerticalOffset + ")";
                var background = (element is Panel ? ((Panel)element).Background : element is Control ? ((Control)element).Background : null) as ImageBrush;
                if (background != null)
                    node.Line += " (background " + Picture(background.ImageSource as System.Windows.Media.Imaging.BitmapImage) + ")";
            }
            nodes.Add(node);
            int childDepth = node.Line != null ? depth + 1 : depth;

            var itemsControl = element as ItemsControl;
            if (itemsControl != null && !(element is ListPicker))
            {
                var items = Items(itemsControl);
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    var itemElement = item as UIElement;
                    if (itemElement != null)
                    {
                        Walk(itemElement, node, childDepth, nodes, hidden);
                        continue;
                    }
                    var container = itemsControl.ItemContainerGenerator.ContainerFromItem(item);
                    var itemNode = new Node { Element = container, Parent = node, Depth = childDepth, List = itemsControl, Index = i, Item = item };
                    nodes.Add(itemNode);
                    var inner = new List<Node>();
                    if (container != null)
                        Walk(container, itemNode, childDepth + 1, inner, true);
                    var texts = inner.Where(n => !string.IsNullOrEmpty(n.Text) && (n.List == null || n.Element == null)).Select(n => n.Text).ToList();
                    if (texts.Count == 0)
                        texts.Add(ItemText(item));
                    itemNode.Text = string.Join(" | ", texts);
                    bool selected = itemsControl is Selector && ((Selector)itemsControl).SelectedIndex == i;
                    if (!hidden)
                        itemNode.Line = "[" + i + "]" + (selected ? "* " : " ") + itemNode.Text;
                    nodes.AddRange(inner);
                }
                return;
            }
            var longList = element as LongListSelector;
            if (longList != null && longList.ItemsSource != null)
            {
                int i = 0;
                foreach (var item in longList.ItemsSource)
                {
                    var itemNode = new Node { Parent = node, Depth = childDepth, Index = i, Item = item, Text = ItemText(item) };
                    if (!hidden)
                        itemNode.Line = "[" + i + "] " + itemNode.Text;
                    nodes.Add(itemNode);
                    i++;
                }
                return;
            }
            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child != null)
                    Walk(child, node, childDepth, nodes, hidden);
            }
        }

        /// <summary>A picture as a person tells it: its file, or its size and the colour of its first pixel.</summary>
        private static string Picture(System.Windows.Media.Imaging.BitmapImage image)
        {
            if (image == null)
                return "none";
            if (image.Argb == null || image.Argb.Length == 0)
                return image.UriSource == null ? "loading" : image.UriSource.OriginalString;
            return image.PixelWidth + "x" + image.PixelHeight + " #" + (image.Argb[0] & 0xFFFFFF).ToString("x6");
        }

        private static List<object> Items(ItemsControl itemsControl)
        {
            var items = new List<object>();
            foreach (var item in itemsControl.ItemsSource ?? itemsControl.Items)
                items.Add(item);
            return items;
        }

        private static string ItemText(object item)
        {
            if (item == null)
                return "";
            string s = item.ToString();
            return s == item.GetType().FullName ? "(" + item.GetType().Name + ")" : OneLine(s);
        }

        private static string OneLine(string s)
        {
            s = Regex.Replace(s ?? "", "\\s+", " ").Trim();
            return s.Length > 120 ? s.Substring(0, 120) + "..." : s;
        }

        /// <summary>What the element shows as text, or null.</summary>
        private static string ShownText(DependencyObject element)
        {
            var textBlock = element as TextBlock;
            if (textBlock != null)
                return textBlock.Text.Length == 0 ? null : OneLine(textBlock.Text);
            var textBox = element as TextBox;
            if (textBox != null)
                return OneLine(textBox.Text);
            var browser = element as WebBrowser;
            if (browser != null)
                return browser.ShownText.Length == 0 ? null : browser.ShownText;
            var picker = element as ListPicker;
            if (picker != null)
            {
                // A list picker always shows an entry: the one at SelectedIndex, else the selected item, else the first.
                var entries = Items(picker);
                object shown = picker.SelectedIndex >= 0 && picker.SelectedIndex < entries.Count ? entries[picker.SelectedIndex] : picker.SelectedItem ?? entries.FirstOrDefault();
                return (picker.Header is string ? picker.Header + ": " : "") + (shown == null ? "" : ItemText(shown));
            }
            var looping = element as LoopingSelector;
            if (looping != null && looping.DataSource != null)
                return ItemText(looping.DataSource.SelectedItem);
            var toggle = element as ToggleButton;
            if (toggle != null)
            {
                object label = toggle is ToggleSwitch ? ((ToggleSwitch)toggle).Header : toggle.Content;
                return (toggle.IsChecked == true ? "[x]" : "[ ]") + (IsText(label) ? " " + OneLine(label.ToString()) : "");
            }
            var pivotItem = element as PivotItem;
            if (pivotItem != null)
                return IsText(pivotItem.Header) ? OneLine(pivotItem.Header.ToString()) : null;
            var panoramaItem = element as PanoramaItem;
            if (panoramaItem != null)
                return IsText(panoramaItem.Header) ? OneLine(panoramaItem.Header.ToString()) : null;
            var menuItem = element as MenuItem;
            if (menuItem != null)
                return IsText(menuItem.Header) ? OneLine(menuItem.Header.ToString()) : null;
            var content = element as ContentControl;
            if (content != null && !(element is PhoneApplicationFrame))
                return IsText(content.Content) ? OneLine(content.Content.ToString()) : null;
            var range = element as RangeBase;
            if (range != null && !string.IsNullOrEmpty(range.Name))
                return range.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return null;
        }

        private static bool IsText(object value)
        {
            return value is string || (value != null && value.GetType().IsPrimitive);
        }

        /// <summary>Finds T on screen: "L[i]" (item i of list L), "L[i]/T" (T inside it), an x:Name, or a shown text.</summary>
        private static Node Find(string target)
        {
            if (Closed || string.IsNullOrEmpty(target))
                return null;
            var nodes = Nodes();
            var m = Regex.Match(target, "^(.+?)\\[(\\d+)\\](?:/(.+))?$");
            if (m.Success)
            {
                var list = FindIn(nodes, m.Groups[1].Value);
                if (list != null)
                {
                    int index = int.Parse(m.Groups[2].Value);
                    var item = nodes.FirstOrDefault(n => n.Parent == list && n.List != null && n.Index == index)
                        ?? nodes.FirstOrDefault(n => n.Parent == list && n.Item != null && n.Index == index);
                    if (item == null)
                        return null;
                    if (!m.Groups[3].Success)
                        return item;
                    return FindIn(nodes.Where(n => IsUnder(n, item)).ToList(), m.Groups[3].Value);
                }
            }
            return FindIn(nodes, target);
        }

        private static Node FindIn(List<Node> nodes, string target)
        {
            return nodes.FirstOrDefault(n => n.Name == target)
                ?? nodes.FirstOrDefault(n => n.Text == target && n.List == null)
                ?? nodes.FirstOrDefault(n => n.Text == target)
                ?? nodes.FirstOrDefault(n => n.Text != null && string.Equals(n.Text, target, StringComparison.OrdinalIgnoreCase))
                ?? nodes.FirstOrDefault(n => n.Text != null && n.Text.StartsWith("[") && n.Text.EndsWith("] " + target));
        }

        private static bool IsUnder(Node node, Node ancestor)
        {
            for (var n = node.Parent; n != null; n = n.Parent)
            {
                if (n == ancestor)
                    return true;
            }
            return false;
        }
    }
}
