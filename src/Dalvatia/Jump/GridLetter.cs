using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Dalvatia.Jump
{
    /// <summary>
    /// The grid over the page that lists the groups of a JumpList: picking one scrolls the list to it and closes the grid.
    /// </summary>
    public class GridLetter : Grid
    {
        private readonly ListBox letters = new ListBox();

        public GridLetter()
        {
            Visibility = Visibility.Collapsed;
            letters.SelectionChanged += Letters_SelectionChanged;
            Children.Add(letters);
        }

        public JumpList AssociatedListbox { get; set; }

        public bool IsVisible
        {
            get { return Visibility == Visibility.Visible; }
        }

        public void Show()
        {
            letters.ItemsSource = DataContext as IEnumerable;
            Visibility = Visibility.Visible;
        }

        public void Close()
        {
            Visibility = Visibility.Collapsed;
        }

        private void Letters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            Close();
            AssociatedListbox.ScrollIntoView(e.AddedItems[0]);
            letters.SelectedItem = null;
        }
    }
}
