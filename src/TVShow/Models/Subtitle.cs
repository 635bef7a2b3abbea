/*
 * Describes a subtitle by Id, Title and Lang, and builds a download page address from Id each time
 * Uri is read.
 */
using System;

namespace TVShow.Models
{
    public class Subtitle
    {

        public string Id { get; set; }
        public string Title { get; set; }
        public string Lang { get; set; }
        public string Uri
        {
            get
            {
                return string.Format("http://www.tvsubtitles.net/download-{0}.html",Id);
            }
        }
    }

}
