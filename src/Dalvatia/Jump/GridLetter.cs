using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Dalvatia.Jump
{
    /// <summary>
    /// The grid over the page that lists the groups of a JumpList: picking one scrolls the list to it and closes the grid.
    /// </summary>
    public class GridLetter : Grid
    {
        private readonly ListBox letters = new ListBox() { Name = "Letters" };
        private List<JumpListItem> groups = new List<JumpListItem>();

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
            // The list shows the groups' texts; a pick is found back by its position.
            groups = DataContext as List<JumpListItem> ?? new List<JumpListItem>();
            letters.ItemsSource = groups.Select(g => g.Text).ToList();
            Visibility = Visibility.Visible;
        }

        public void Close()
        {
            Visibility = Visibility.Collapsed;
        }

        private void Letters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0 || letters.SelectedIndex < 0)
                return;
            Close();
            AssociatedListbox.ScrollIntoView(groups[letters.SelectedIndex]);
            letters.SelectedIndex = -1;
            letters.SelectedItem = null;
        }
    }
}
