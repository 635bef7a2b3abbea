/*
 * Saves a text box's text and caret position, and the name of the focused control, into a page's
 * State dictionary, then puts them back on return; each Restore call reads the keys its matching
 * Preserve call wrote.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;

namespace TVShow
{
    /// <summary>Keeps a page's text boxes and focus in its State across leave and return.</summary>
    public static class StateUtils
    {
        private const string FocusKey = "FocusedControl";

        public static void PreserveState(IDictionary<string, object> state, TextBox textBox)
        {
            // The keys are the box's Name plus a suffix, so every saved box needs its own Name.
            state[textBox.Name + "_Text"] = textBox.Text;
            state[textBox.Name + "_SelectionStart"] = textBox.SelectionStart;
        }

        public static void RestoreState(IDictionary<string, object> state, TextBox textBox, string defaultValue)
        {
            object text;
            // With no saved text, the box gets defaultValue.
            textBox.Text = state.TryGetValue(textBox.Name + "_Text", out text) ? (string)text : defaultValue;
            object start;
            if (state.TryGetValue(textBox.Name + "_SelectionStart", out start))
                textBox.SelectionStart = (int)start;
        }

        public static void PreserveFocusState(IDictionary<string, object> state, PhoneApplicationPage page)
        {
            var focused = FocusManager.GetFocusedElement() as Control;
            // Only a named control is kept, since it is found again by FindName.
            if (focused != null && !string.IsNullOrEmpty(focused.Name))
                state[FocusKey] = focused.Name;
        }

        public static void RestoreFocusState(IDictionary<string, object> state, PhoneApplicationPage page)
        {
            object name;
            if (state.TryGetValue(FocusKey, out name) && name != null)
            {
                // A saved name that no longer matches a Control is ignored.
                var control = page.FindName((string)name) as Control;
                if (control != null)
                    control.Focus();
            }
        }
    }
}
