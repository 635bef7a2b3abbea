/*
 * Supplies the integers 0 to 10 to a looping selector, starting at 5, and stops at both ends
 * instead of wrapping. It keeps the selected value and raises SelectionChanged with the old and
 * new values whenever a different integer is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace TVShow
{
    internal class NoteDataSource : Microsoft.Phone.Controls.Primitives.ILoopingSelectorDataSource
    {
        public object GetNext(object relativeTo)
        {
            var value = (int)relativeTo;
            if (value == 10) return null; //disable looping
            return value + 1; 
        }

        public object GetPrevious(object relativeTo)
        {
            var value = (int)relativeTo;
            if (value == 0) return null; //disable looping
            return value - 1; 
        }

        /// <summary>
        /// Starts at 5, the midpoint of the 0 to 10 range.
        /// </summary>
        private int _selectedItem=5;
        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                var newValue = (int)value; //validate the value.

                // Setting the current value again raises no event.
                if (newValue != _selectedItem)
                {
                    var oldValue = _selectedItem;
                    _selectedItem = newValue;
                    var handler = SelectionChanged;
                    if (handler != null)
                        handler(this, new SelectionChangedEventArgs(new object[] { oldValue }, new object[] { _selectedItem }));
                }
            }
        }

        public event System.EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }
}
