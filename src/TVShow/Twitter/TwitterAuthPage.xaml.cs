/*
 * Runs the three-step OAuth sign-in with Twitter inside this page's web browser control. Arriving
 * on the page requests a request token; the token and secret are kept in fields and the browser
 * opens the authorize page. When the browser tries to load the callback address, that navigation
 * is cancelled and its query string is exchanged, with the stored token, secret and verifier, for
 * an access token. The result is stored as TwitterAccess on the main view model and the page goes
 * back. Request callbacks reach the UI only through Dispatcher.BeginInvoke.
 */
using System.Windows.Navigation;
using System;
using System.Windows;
using Hammock;
using Hammock.Authentication.OAuth;
using GalaSoft.MvvmLight.Messaging;
using TVShow.ViewModels;
using System.Windows.Threading;
using TVShow.Resources;

namespace TVShow
{
    public partial class TwitterAuthPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        /// <summary>
        /// Set from the request-token response and reused when exchanging the verifier for an
        /// access token.
        /// </summary>
        private string _oAuthTokenSecret;
        private string _oAuthToken;

        public TwitterAuthPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every arrival on the page, including coming back to it, starts a new request token.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            GetTwitterToken();
            this.ProgressBar.Visibility = System.Windows.Visibility.Visible;
            this.ProgressBar.IsIndeterminate = true;
        }

        private void GetTwitterToken()
        {
            var credentials = new OAuthCredentials
            {
                Type = OAuthType.RequestToken,
                SignatureMethod = OAuthSignatureMethod.HmacSha1,
                ParameterHandling = OAuthParameterHandling.HttpAuthorizationHeader,
                ConsumerKey = TwitterSettings.ConsumerKey,
                ConsumerSecret = TwitterSettings.ConsumerKeySecret,
                Version = TwitterSettings.OAuthVersion,
                CallbackUrl = TwitterSettings.CallbackUri
            };

            var client = new RestClient
            {
                Authority = "https://api.twitter.com/oauth",
                Credentials = credentials,
                HasElevatedPermissions = true,
            };

            var request = new RestRequest { Path = "/request_token" };
            client.BeginRequest(request, new RestCallback(TwitterRequestTokenCompleted));
        }

        /// <summary>
        /// Both values must be present; otherwise an error box is shown and the browser stays where
        /// it is. The authorize address carries only the token.
        /// </summary>
        private void TwitterRequestTokenCompleted(RestRequest request, RestResponse response, object userstate)
        {
            this._oAuthToken = GetQueryParameter(response.Content, "oauth_token");
            this._oAuthTokenSecret = GetQueryParameter(response.Content, "oauth_token_secret");            
            var authorizeUrl = TwitterSettings.AuthorizeUri + "?oauth_token=" + this._oAuthToken;
            if (string.IsNullOrEmpty(_oAuthToken) || string.IsNullOrEmpty(_oAuthTokenSecret))
            {                
                Dispatcher.BeginInvoke(() => { MessageBox.Show("error calling twitter"); });                
            }
            else
            {
                Dispatcher.BeginInvoke(() => this.BrowserControl.Navigate(new Uri(authorizeUrl)));
            }
        }

        /// <summary>
        /// Splits form-encoded text on &amp; and then =, returning the first value for the name or
        /// an empty string. For oauth_token=abc&amp;oauth_token_secret=xyz and the name oauth_token
        /// it returns abc.
        /// </summary>
        private static string GetQueryParameter(string input, string parameterName)
        {
            foreach (string item in input.Split('&'))
            {
                string[] parts = item.Split('=');
                if (parts[0] == parameterName)
                {
                    return parts[1];
                }
            }
            return string.Empty;
        }

        private void BrowserControl_Navigated(object sender, NavigationEventArgs e)
        {
            this.ProgressBar.IsIndeterminate = false;
            this.ProgressBar.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Any navigation shows the progress bar. A target containing the callback address is
        /// cancelled so the browser never loads it; its query string holds oauth_token and
        /// oauth_verifier, and without a query string nothing more happens.
        /// </summary>
        private void BrowserControl_Navigating(object sender, Microsoft.Phone.Controls.NavigatingEventArgs e)
        {
            this.ProgressBar.IsIndeterminate = true;
            this.ProgressBar.Visibility = System.Windows.Visibility.Visible;
            if (e.Uri.AbsoluteUri.CompareTo(TwitterSettings.AuthorizeUri) == 0)
            {
                this.ProgressBar.IsIndeterminate = true;
                this.ProgressBar.Visibility = System.Windows.Visibility.Visible;
            }

            if (e.Uri.AbsoluteUri.Contains(TwitterSettings.CallbackUri))
            {
                e.Cancel = true;
                var split = e.Uri.AbsoluteUri.Split('?');
                if (split.Length < 2)
                {
                    return;
                }

                this.GetAccessToken(split[1]);
            }
        }        

        /// <summary>
        /// A mismatch only shows a message; the access-token request below is built from the stored
        /// token and secret either way.
        /// </summary>
        private void GetAccessToken(string uri)
        {
            var responseToken = GetQueryParameter(uri, "oauth_token");
            if (responseToken != _oAuthToken)
            {
                MessageBox.Show("Twitter auth tokens don't match");
            }
            var verifierCode = GetQueryParameter(uri, "oauth_verifier");
            var credentials = new OAuthCredentials
            {
                Type = OAuthType.AccessToken,
                SignatureMethod = OAuthSignatureMethod.HmacSha1,
                ParameterHandling = OAuthParameterHandling.HttpAuthorizationHeader,
                ConsumerKey = TwitterSettings.ConsumerKey,
                ConsumerSecret = TwitterSettings.ConsumerKeySecret,
                Token = _oAuthToken,
                TokenSecret = _oAuthTokenSecret,
                Verifier = verifierCode
            };

            var client = new RestClient
            {
                Authority = "https://api.twitter.com/oauth",
                Credentials = credentials,
                HasElevatedPermissions = true,
            };

            var request = new RestRequest { Path = "/access_token" };
            client.BeginRequest(request, new RestCallback(RequestAccessTokenCompleted));
        }

        /// <summary>
        /// A response missing either access value is shown raw in a message box and the page stays
        /// open. On success TwitterAccess is set on this callback's thread, and the screen name
        /// becomes the Pseudo only when none is set yet.
        /// </summary>
        private void RequestAccessTokenCompleted(RestRequest request, RestResponse response, object userstate)
        {
            var twitteruser = new TwitterAccess
            {
                AccessToken = GetQueryParameter(response.Content, "oauth_token"),
                AccessTokenSecret = GetQueryParameter(response.Content, "oauth_token_secret"),
                UserId = GetQueryParameter(response.Content, "user_id"),
                ScreenName = GetQueryParameter(response.Content, "screen_name"),
            };
            if (string.IsNullOrEmpty(twitteruser.AccessToken) || string.IsNullOrEmpty(twitteruser.AccessTokenSecret))
            {                
                Dispatcher.BeginInvoke(
                    () => { MessageBox.Show(response.Content); });
                return;
            }

            ViewModelLocator.MainStatic.TwitterAccess = twitteruser;

            Dispatcher.BeginInvoke(
                () =>
                {
                    if (string.IsNullOrEmpty(ViewModelLocator.MainStatic.Pseudo))
                    {                        
                        ViewModelLocator.MainStatic.Pseudo = twitteruser.ScreenName;
                        ViewModelLocator.MainStatic.UpdatePseudo();
                    }

                    // Returns to the page that opened the sign-in, or to the main page when there
                    // is no back entry.
                    if (this.NavigationService.CanGoBack)
                        this.NavigationService.GoBack();
                    else
                        this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                });
        }
    }
}
