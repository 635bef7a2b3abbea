using System;

namespace RSSManager
{
    /// <summary>An entry of a feed; Parent is the feed, whose LoadItem loads the article.</summary>
    public class RSSItem
    {
        public RSS Parent { get; set; }
        public string Title { get; set; }
        public string Link { get; set; }
        public DateTime Date { get; set; }
        public string Resume { get; set; }
    }
}
