// Stand-in of the Windows Phone SDK and toolkit: pages, frame, pivot, panorama, web browser and toolkit controls (Microsoft.Phone.Controls).
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
        public IDictionary<string, object> State { get; internal set; }
        public SupportedPageOrientation SupportedOrientations { get; set; }
        public PageOrientation Orientation { get; set; }

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;
        public event NavigationStoppedEventHandler NavigationStopped;

        public bool CanGoBack { get { return false; } }

        public bool Navigate(Uri source)
        {
            return false;
        }

        public void GoBack()
        {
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
        public void SetDefaultItem(object item) { }
    }

    public class NavigatingEventArgs : CancelEventArgs
    {
        public NavigatingEventArgs(Uri uri) { Uri = uri; }
        public Uri Uri { get; private set; }
    }

    public class WebBrowser : Control
    {
        public Uri Source { get { return Get<Uri>(); } set { Set(value); } }
        public bool IsScriptEnabled { get { return Get(false); } set { Set(value); } }
        public event EventHandler<NavigatingEventArgs> Navigating;
        public event EventHandler<NavigationEventArgs> Navigated;

        public void Navigate(Uri uri) { Source = uri; }
        public void NavigateToString(string html) { }
        public object InvokeScript(string scriptName, params string[] args) { return null; }
    }

    public class PerformanceProgressBar : ProgressBar
    {
        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(PerformanceProgressBar), new PropertyMetadata(false));
    }

    public static class TiltEffect
    {
        public static readonly List<Type> TiltableItems = new List<Type>();
    }

    public class NavigationTransition : DependencyObject { }
    public class NavigationInTransition : NavigationTransition { }
    public class NavigationOutTransition : NavigationTransition { }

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
