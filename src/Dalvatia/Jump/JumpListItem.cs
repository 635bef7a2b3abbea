/*
 * Holds one jump list entry, either a group header or a plain item, with its text, position and
 * untyped payloads, and exposes IsGroup as WPF Visibility values.
 */
using System.Windows;

namespace Dalvatia.Jump
{
    public class JumpListItem
    {
        public string Text { get; set; }
        public bool IsGroup { get; set; }
        public int Position { get; set; }

        public object RefData { get; set; }
        public object Group { get; set; }

        public Visibility IsGroupVisibility { 
            get { 
                return IsGroup ? Visibility.Visible : Visibility.Collapsed; 
            } 
        }
        /// <summary>
        /// Mirror of IsGroupVisibility, so exactly one of the two is Visible for any IsGroup value;
        /// a false flag gives Collapsed there and Visible here.
        /// </summary>
        public Visibility IsGroupVisibilityInverse 
        { 
            get 
            {
                return !IsGroup ? Visibility.Visible : Visibility.Collapsed; 
            } 
        }

        public JumpListItem()
        {
        }

    }
}
