/*
 * Hosts a browser for FBHelper's connect step: the constructor hands the browser control to the
 * helper, and once the page loads, ConnectMe runs and its callback navigates back. A progress bar
 * shows on arrival and during each browser navigation, and hides when a navigation completes.
 */
using Dalvatia;
using Microsoft.Phone.Controls;
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace TVShow {
    public class FacebookAuthPage : PhoneApplicationPage {
        private FBHelper FBHelp;
        internal Grid LayoutRoot;
        internal PerformanceProgressBar ProgressBar;
        internal StackPanel TitlePanel;
        internal TextBlock ApplicationTitle;
        internal Grid ContentPanel;
        internal WebBrowser BrowserControl;
        private bool _contentLoaded;
        public FacebookAuthPage() {
            this.InitializeComponent();
            this.FBHelp = new FBHelper();
            // InitializeComponent must run first, because BrowserControl stays null until it is
            // looked up from the XAML.
            this.FBHelp.SetBrowser(this.BrowserControl);
            this.Loaded += new RoutedEventHandler(this.FacebookAuthPage_Loaded);
        }

        private void FacebookAuthPage_Loaded(object sender, RoutedEventArgs e) {
            this.FBHelp.ConnectMe(delegate(bool b) {
                // The flag is ignored, so the page goes back whatever result the helper reports.
                base.NavigationService.GoBack();
            });
        }

        protected override void OnNavigatedTo(NavigationEventArgs e) {
            this.ProgressBar.Visibility = Visibility.Visible;
            this.ProgressBar.IsIndeterminate = true;
        }

        private void BrowserControl_Navigated(object sender, NavigationEventArgs e) {
            this.ProgressBar.IsIndeterminate = false;
            this.ProgressBar.Visibility = Visibility.Collapsed;
        }

        private void BrowserControl_Navigating(object sender, NavigatingEventArgs e) {
            this.ProgressBar.IsIndeterminate = true;
            this.ProgressBar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The _contentLoaded guard means repeated calls load the XAML and find the named elements
        /// only once.
        /// </summary>
        [DebuggerNonUserCode]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            Application.LoadComponent(this, new Uri("/TVShow;component/Facebook/FacebookAuthPage.xaml", UriKind.Relative));
            this.LayoutRoot = (Grid)base.FindName("LayoutRoot");
            this.ProgressBar = (PerformanceProgressBar)base.FindName("ProgressBar");
            this.TitlePanel = (StackPanel)base.FindName("TitlePanel");
            this.ApplicationTitle = (TextBlock)base.FindName("ApplicationTitle");
            this.ContentPanel = (Grid)base.FindName("ContentPanel");
            this.BrowserControl = (WebBrowser)base.FindName("BrowserControl");
        }
    }
}
