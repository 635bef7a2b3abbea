/*
 * A plain data holder for a Pseudo, a Text and a Date, with no behaviour.
 */
using System;

namespace TVShow.Models
{
    public class Comment
    {
        public string Pseudo { get; set; }
        public string Text { get; set; }
        public DateTime Date { get; set; }
    }
}
