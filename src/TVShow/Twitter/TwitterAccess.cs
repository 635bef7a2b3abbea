namespace TVShow
{
    /// <summary>The Twitter account connected on this phone, saved with the app's data.</summary>
    public class TwitterAccess
    {
        public string AccessToken { get; set; }
        public string AccessTokenSecret { get; set; }
        public string UserId { get; set; }
        public string ScreenName { get; set; }
    }
}
