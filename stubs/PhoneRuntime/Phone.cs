// Stand-in of the Windows Phone SDK and toolkit: pages, frame, pivot, panorama, web browser and toolkit controls (Microsoft.Phone.Controls).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public enum SupportedPageOrientation { Portrait, Landscape, PortraitOrLandscape }
    public enum PageOrientation { None, Portrait, Landscape, PortraitUp, LandscapeLeft, LandscapeRight }

    public class PhoneApplicationPage : Page
    {
        public IApplicationBar ApplicationBar { get { return Get<IApplicationBar>(); } set { Set(value); } }
        /// <summary>
        /// State is a plain dictionary that the frame makes empty on the page's first show and
        /// keeps with the page instance. The phone throws when State is used outside the span from
        /// OnNavigatedTo to OnNavigatedFrom, and keeps it across tombstoning; neither happens here.
        /// </summary>
        public IDictionary<string, object> State { get; internal set; }
        public SupportedPageOrientation SupportedOrientations { get; set; }
        public PageOrientation Orientation { get; set; }

        /// <summary>
        /// Only this override hears the back key; the real page also raises a BackKeyPress event,
        /// which this stub lacks.
        /// </summary>
        protected virtual void OnBackKeyPress(CancelEventArgs e) { }

        /// <summary>Runs OnBackKeyPress; true when the page cancelled it.</summary>
        internal bool BackKeyPress()
        {
            var e = new CancelEventArgs();
            OnBackKeyPress(e);
            return e.Cancel;
        }
    }

    /// <summary>The page host: navigates by URI to the view's x:Class, keeps a back stack of page instances.</summary>
    public class PhoneApplicationFrame : ContentControl
    {
        internal static PhoneApplicationFrame Current;
        internal static readonly Uri External = new Uri("app://external/");

        /// <summary>
        /// Going back shows the same page instance again. Unlike the phone's frame, this one has no
        /// BackStack or RemoveBackEntry and never drops pages for tombstoning.
        /// </summary>
        private readonly Stack<KeyValuePair<Page, Uri>> backStack = new Stack<KeyValuePair<Page, Uri>>();

        public PhoneApplicationFrame()
        {
            Current = this;
        }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;
        public event NavigationStoppedEventHandler NavigationStopped;

        public bool CanGoBack { get { return backStack.Count > 0; } }

        /// <summary>The URI of the page shown.</summary>
        internal Uri CurrentSource { get; private set; }

        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() => NavigateNow(source));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack)
                throw new InvalidOperationException("Cannot go back: the back stack is empty.");
            Dispatcher.BeginInvoke(GoBackNow);
        }

        internal void BackKey()
        {
            var page = Content as PhoneApplicationPage;
            if (page != null && page.BackKeyPress())
                return;
            if (CanGoBack)
                GoBackNow();
            else
                PhoneHost.Close();
        }

        /// <summary>Leaving the app: the page hears it is navigated from, to app://external/.</summary>
        internal void Leave()
        {
            var page = Content as Page;
            if (page == null)
                return;
            page.NavigatingFrom(new NavigatingCancelEventArgs(External, NavigationMode.New));
            page.NavigatedFrom(new NavigationEventArgs(null, External, NavigationMode.New));
        }

        /// <summary>Coming back to the app: the page is navigated to again.</summary>
        internal void Return()
        {
            var page = Content as Page;
            if (page == null)
                return;
            var e = new NavigationEventArgs(page, CurrentSource, NavigationMode.Back);
            page.NavigatedTo(e);
            RaiseNavigated(e);
        }

        private void NavigateNow(Uri source)
        {
            if (source.IsAbsoluteUri && source.Scheme == "app")
            {
                Leave();
                return;
            }
            string text = source.OriginalString;
            int q = text.IndexOf('?');
            string path = q < 0 ? text : text.Substring(0, q);
            var query = new Dictionary<string, string>();
            if (q >= 0)
            {
                foreach (var pair in text.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                    string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                    query[key] = value;
                }
            }

            var current = Content as Page;
            if (current != null)
            {
                var cancel = new NavigatingCancelEventArgs(source, NavigationMode.New);
                current.NavigatingFrom(cancel);
                if (cancel.Cancel)
                    return;
            }

            Page page;
            try
            {
                page = CreatePage(path.TrimStart('/'));
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                PhoneHost.Log("navigation failed: " + text + ": " + ex.GetType().Name + ": " + ex.Message);
                if (NavigationFailed != null)
                    NavigationFailed(this, new NavigationFailedEventArgs(source, ex));
                return;
            }

            if (current != null)
            {
                current.NavigatedFrom(new NavigationEventArgs(page, source, NavigationMode.New));
                current.RaiseUnloaded();
                backStack.Push(new KeyValuePair<Page, Uri>(current, CurrentSource));
            }
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(query);
            Show(page, source, NavigationMode.New);
        }

        private void GoBackNow()
        {
            if (backStack.Count == 0)
                return;
            var entry = backStack.Peek();
            var current = Content as Page;
            if (current != null)
            {
                var cancel = new NavigatingCancelEventArgs(entry.Value, NavigationMode.Back);
                current.NavigatingFrom(cancel);
                if (cancel.Cancel)
                    return;
                current.NavigatedFrom(new NavigationEventArgs(entry.Key, entry.Value, NavigationMode.Back));
                current.RaiseUnloaded();
            }
            backStack.Pop();
            Show(entry.Key, entry.Value, NavigationMode.Back);
        }

        private void Show(Page page, Uri source, NavigationMode mode)
        {
            var phonePage = page as PhoneApplicationPage;
            if (phonePage != null && phonePage.State == null)
                phonePage.State = new Dictionary<string, object>();
            CurrentSource = source;
            Content = page;
            var e = new NavigationEventArgs(page, source, mode);
            // As on the phone: the frame's Navigated, then the page's OnNavigatedTo, then Loaded.
            RaiseNavigated(e);
            page.NavigatedTo(e);
            page.RaiseLoaded();
        }

        private void RaiseNavigated(NavigationEventArgs e)
        {
            if (Navigated != null)
                Navigated(this, e);
        }

        private static Page CreatePage(string resource)
        {
            var assembly = Application.Current.GetType().Assembly;
            string className;
            using (var stream = assembly.GetManifestResourceStream(resource))
            {
                if (stream == null)
                    throw new InvalidOperationException("No view " + resource + " in " + assembly.GetName().Name + ".");
                var root = XDocument.Load(stream).Root;
                var attribute = root.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml"));
                if (attribute == null)
                    throw new InvalidOperationException("The view " + resource + " has no x:Class.");
                className = attribute.Value;
            }
            var type = assembly.GetType(className);
            if (type == null || !typeof(Page).IsAssignableFrom(type))
                throw new InvalidOperationException("No page class " + className + " for " + resource + ".");
            return (Page)Activator.CreateInstance(type);
        }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get { return Get<object>(); } set { Set(value); } }
    }

    public class Pivot : Selector
    {
        public object Title { get { return Get<object>(); } set { Set(value); } }
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get { return Get<object>(); } set { Set(value); } }
    }

    public class Panorama : Selector
    {
        public object Title { get { return Get<object>(); } set { Set(value); } }
    }

    public class NavigatingEventArgs : CancelEventArgs
    {
        public NavigatingEventArgs(Uri uri) { Uri = uri; }
        public Uri Uri { get; private set; }
    }

    /// <summary>The browser control: fetches pages over HTTP (through the phone's proxy) off the UI thread, raises its events on it.</summary>
    public class WebBrowser : Control
    {
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });

        /// <summary>
        /// Setting Source here only stores it, while on the phone setting Source loads that page;
        /// Fetch stores it after a load.
        /// </summary>
        public Uri Source { get { return Get<Uri>(); } set { Set(value); } }
        public event EventHandler<NavigatingEventArgs> Navigating;
        public event EventHandler<NavigationEventArgs> Navigated;

        /// <summary>The HTML shown.</summary>
        internal string Html { get; private set; }

        /// <summary>The page's text without its tags, shortened, for the screen.</summary>
        internal string ShownText
        {
            get
            {
                if (string.IsNullOrEmpty(Html))
                    return "";
                string text = Regex.Replace(Html, "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                text = Regex.Replace(text, "<[^>]*>", " ");
                text = Regex.Replace(System.Net.WebUtility.HtmlDecode(text), "\\s+", " ").Trim();
                return text.Length > 200 ? text.Substring(0, 200) + "..." : text;
            }
        }

        public void Navigate(Uri uri)
        {
            if (RaiseNavigating(uri))
                Fetch(uri, 0);
        }

        public void NavigateToString(string html)
        {
            Dispatcher.BeginInvoke(() =>
            {
                Html = html;
                RaiseNavigated(new Uri("about:blank"));
            });
        }


        private bool RaiseNavigating(Uri uri)
        {
            var e = new NavigatingEventArgs(uri);
            if (Navigating != null)
                Navigating(this, e);
            return !e.Cancel;
        }

        private void RaiseNavigated(Uri uri)
        {
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs(null, uri, NavigationMode.New));
        }

        private void Fetch(Uri uri, int redirects)
        {
            Interlocked.Increment(ref System.Windows.Threading.Dispatcher.Pending);
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.GetAsync(uri))
                    {
                        int status = (int)response.StatusCode;
                        if (status >= 300 && status < 400 && response.Headers.Location != null && redirects < 20)
                        {
                            var next = response.Headers.Location.IsAbsoluteUri ? response.Headers.Location : new Uri(uri, response.Headers.Location);
                            Dispatcher.BeginInvoke(() =>
                            {
                                if (RaiseNavigating(next))
                                    Fetch(next, redirects + 1);
                            });
                            return;
                        }
                        string html = await response.Content.ReadAsStringAsync();
                        Dispatcher.BeginInvoke(() =>
                        {
                            Html = html;
                            Source = uri;
                            RaiseNavigated(uri);
                        });
                    }
                }
                catch (Exception ex)
                {
                    // A failed fetch is only logged. The phone's control raises NavigationFailed,
                    // which this stub does not have, and it renders the page and runs its scripts,
                    // where this one keeps the HTML as text.
                    PhoneHost.Log("web browser failed: " + uri + ": " + ex.Message);
                }
                finally
                {
                    Interlocked.Decrement(ref System.Windows.Threading.Dispatcher.Pending);
                }
            });
        }
    }

    public class PerformanceProgressBar : ProgressBar
    {
        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(PerformanceProgressBar), new PropertyMetadata(false));
    }

    public static class TiltEffect
    {
        /// <summary>
        /// Only the type list exists in this stub; it has no IsTiltEnabled attached property as the
        /// toolkit's TiltEffect does.
        /// </summary>
        public static readonly List<Type> TiltableItems = new List<Type>();
    }

    public class NavigationTransition : DependencyObject { }
    public class NavigationInTransition : NavigationTransition { }
    public class NavigationOutTransition : NavigationTransition { }

    /// <summary>
    /// Transitions are only stored on the element and this frame never reads them, whereas the
    /// toolkit's TransitionFrame animates page changes with them.
    /// </summary>
    public static class TransitionService
    {
        public static NavigationInTransition GetNavigationInTransition(UIElement element) { return element.Get<NavigationInTransition>(null, "TransitionService.NavigationInTransition"); }
        public static NavigationOutTransition GetNavigationOutTransition(UIElement element) { return element.Get<NavigationOutTransition>(null, "TransitionService.NavigationOutTransition"); }
        public static void SetNavigationInTransition(UIElement element, NavigationInTransition value) { element.Set(value, "TransitionService.NavigationInTransition"); }
        public static void SetNavigationOutTransition(UIElement element, NavigationOutTransition value) { element.Set(value, "TransitionService.NavigationOutTransition"); }
    }

    public class ToggleSwitch : ToggleButton
    {
        public object Header { get { return Get<object>(); } set { Set(value); } }
    }

    public class ListPicker : Selector
    {
        public object Header { get { return Get<object>(); } set { Set(value); } }
    }

    public class LongListSelector : Control
    {
        public object SelectedItem { get { return Get<object>(); } set { Set(value); } }
        public System.Collections.IEnumerable ItemsSource { get { return Get<System.Collections.IEnumerable>(); } set { Set(value); } }
    }
}
