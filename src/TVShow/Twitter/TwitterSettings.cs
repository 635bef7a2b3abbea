namespace TVShow
{
    /// <summary>The app's Twitter application: its keys and the OAuth addresses.</summary>
    public static class TwitterSettings
    {
        public const string ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
        public const string ConsumerKeySecret = "YOUR_TWITTER_CONSUMER_SECRET";
        public const string OAuthVersion = "1.0";
        public const string AuthorizeUri = "https://api.twitter.com/oauth/authorize";
        public const string CallbackUri = "http://www.tvshow.example/twittercallback";
    }
}
