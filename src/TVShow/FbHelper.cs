/*
 * Logs a user in to Facebook inside an embedded WebBrowser and posts to their feed. SetBrowser
 * must supply the browser before ConnectMe, which navigates it to an OAuth login URL and stores
 * the callback. Browser_Navigated then reads every navigation. When the navigation carries an
 * OAuth result, it hides the browser, stores the access token on the shared FacebookClient and
 * reports the outcome through that callback. Login pages are shown at once and the dialog page
 * after a delay. PostMessage runs a fresh login and posts once it succeeds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Facebook;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Dalvatia
{
    public class FBHelper
    {
        public static String AppId = "YOUR_FACEBOOK_APP_ID";

        /// <summary>
        /// Pending delayed reveal for the dialog page; null when none is scheduled.
        /// </summary>
        DispatcherTimer Timer;

        protected WebBrowser Browser;

        private FacebookClient FBClient;
        private Action<bool> CallbackLogin;

        /// <summary>
        /// Permissions requested in the login URL built by ConnectMe.
        /// </summary>
        private readonly string[] _extendedPermissions = new[] { "user_about_me", "publish_stream" };

        public FBHelper()
        {
            FBClient = new FacebookClient();
        }

        public void SetBrowser(WebBrowser bro)
        {
            // Returning early keeps the handler from being attached twice to the same browser.
            if (Browser == bro)
                return;

            // Detaches from the previous browser so its navigations no longer drive the login
            // flow.
            if (Browser != null)
                Browser.Navigated -= new EventHandler<NavigationEventArgs>(Browser_Navigated);
            Browser = bro;
            Browser.Navigated += new EventHandler<NavigationEventArgs>(Browser_Navigated);
        }

        void Browser_Navigated(object sender, NavigationEventArgs e)
        {
           // Any new navigation cancels a pending reveal, so a dialog page the browser has already
           // left is not shown.
           if (Timer!=null)
            {
                Timer.Stop();
                Timer = null;
            }

            FacebookOAuthResult oauthResult;
            if (FacebookOAuthResult.TryParse(e.Uri, out oauthResult))
            {
                // The browser is hidden whether the result is success or failure, and that ends
                // the flow.
                Browser.Visibility = Visibility.Collapsed;
                if (oauthResult.IsSuccess)
                {
                    FBClient.AccessToken = oauthResult.AccessToken;
                    if (this.CallbackLogin != null)
                        this.CallbackLogin(true);
                }
                else
                {
                    this.CallbackLogin(false);
                }
            }
            else
            {
                if (e.Uri.LocalPath.StartsWith("/login.php"))
                {
                    Browser.Visibility = Visibility.Visible;
                }
                else if(e.Uri.LocalPath=="/connect/uiserver.php")
                {
                    // The dialog page is revealed only if no other navigation arrives within 600
                    // ms.
                    Timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(600) };
                    Timer.Tick += new EventHandler(t_Tick);
                    Timer.Start();

                }
            }
        }

        void t_Tick(object sender, EventArgs e)
        {
            Browser.Visibility = Visibility.Visible;
        }

        public void ConnectMe(Action<bool> callback)
        {
            // Asking for a token response puts the access token in the redirect URI, where
            // TryParse reads it.
            Dictionary<string, object> parameters = new Dictionary<string, object>() { { "response_type", "token" } };
            this.CallbackLogin = callback;


            var fbLoginUri = FacebookOAuthClient.GetLoginUrl(AppId, null, _extendedPermissions, parameters);

            Browser.Navigate(fbLoginUri);
        }

        public void PostMessage(string message, string icon, string name, string caption, Action<bool> callback=null)
        {
            ConnectMe((res) =>
            {
                if (res)
                {
                    IDictionary<string, object> fbParams = new Dictionary<string, object>();
                    fbParams["message"] = message;
                    fbParams["picture"] = icon;
                    fbParams["name"] = name;
                    fbParams["caption"] = caption;
                    fbParams["link"] = "http://www.facebook.com/apps/application.php?id=YOUR_FACEBOOK_APP_ID";
                    // The post is started without waiting for it, so callback(true) below reports
                    // a successful login, not a completed post.
                    this.FBClient.PostAsync("me/feed",
                        fbParams);
                    if (callback != null)
                        callback(true);
                }
                else
                {
                    if (callback != null)
                        callback(false);
                }
            });
        }

        internal void DisconnectBrowser()
        {
            if (Browser == null)
                return;
            
                // Only the handler is removed: Browser keeps its reference, and SetBrowser with
                // the same browser returns early.
                Browser.Navigated -= new EventHandler<NavigationEventArgs>(Browser_Navigated);
        }
    }
}
