using System.Collections.Generic;

namespace TVShow.Models
{
    /// <summary>A titled group of items, for the grouped lists.</summary>
    public class Group<T> : List<T>
    {
        public Group(string title, IEnumerable<T> items)
            : base(items)
        {
            Title = title;
        }

        public string Title { get; set; }
    }
}
