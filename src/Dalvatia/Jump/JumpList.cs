/*
 * Shows a flat list of episodes with a tappable header before each new season, and on a header tap
 * opens a GridLetter overlay that lists the seasons. Setting JumpItemsSource subscribes to
 * collection changes and calls DoBinding. DoBinding flattens a List<Episode> into JumpListItems
 * numbered by Position, hands the season headers to the overlay and feeds the items through a
 * PumpList. Every item container gets tap and manipulation handlers, and a flag shared across them
 * makes taps that end a drag be ignored. Taps on episodes raise SelectedItemChanged with the
 * episode and its container.
 */
using System.Windows;
using System.Windows.Controls;
using TVShow.Models;
using TVShow.Resources;
using System.Collections.Generic;
using System.Windows.Media;
using System.Collections;
using System.Collections.Specialized;
using System.Threading;
using System;
using System.Windows.Input;
using Microsoft.Phone.Controls;

namespace Dalvatia.Jump
{   
    public partial class JumpList : ItemsControl
    {
        /// <summary>
        /// Event raised when selection state has changed.
        /// </summary>
        public event JumpSelectionChangedEventHandler SelectedItemChanged;

        /// <summary>
        /// The grid for displaying the letters.
        /// </summary>
        protected readonly GridLetter gridLetter = new GridLetter();

        /// <summary>
        /// Reports the overlay's own IsVisible, so it follows the Show and Close calls made on
        /// gridLetter.
        /// </summary>
        public bool LettersGridIsVisible
        {
            get
            {
                return gridLetter.IsVisible;
            }
        }
            
        public JumpList()
        {
            InitializeComponent();                            
        }

        /// <summary>
        /// Hooks tap and manipulation handlers onto each generated container; a container that is
        /// not a UIElement gets none and so never reacts to taps.
        /// </summary>
        protected override void PrepareContainerForItemOverride(System.Windows.DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var uie = element as UIElement;
            if (uie == null)
                return;

            uie.MouseLeftButtonUp += Element_MouseLeftButtonUp;
            uie.ManipulationStarted += Element_ManipulationStarted;
            uie.ManipulationDelta += Element_ManipulationDelta;            
        }
                              
        /// <summary>
        /// Shared by all containers: it is reset when a manipulation starts and set on its first
        /// delta, so it tells the tap handler whether the finger moved.
        /// </summary>
        private bool _manipulationDeltaStarted = false;

        private void Element_ManipulationDelta(object sender, System.Windows.Input.ManipulationDeltaEventArgs e)
        {
            _manipulationDeltaStarted = true;
        }

        private void Element_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            _manipulationDeltaStarted = false;
        }

        /// <summary>
        /// A release after any ManipulationDelta counts as the end of a scroll and is ignored.
        /// Otherwise a season header opens the overlay, which is attached to the page on first use.
        /// An episode raises SelectedItemChanged with the Episode from RefData; with no
        /// subscribers, episode taps do nothing.
        /// </summary>
        private void Element_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_manipulationDeltaStarted)
                return;

            System.Windows.FrameworkElement element = sender as System.Windows.FrameworkElement;
            var jumpItem = element.DataContext as JumpListItem;
            if (jumpItem.IsGroup)
            {
                SetGridLetter();
                gridLetter.AssociatedListbox = this;
                gridLetter.Show();
            }
            else if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new JumpSelectEventArgs()
                {
                    SelectedItem = jumpItem.RefData,
                    Container = this.ItemContainerGenerator.ContainerFromItem(jumpItem)
                });
            }
        }

        #region Binding

        /// <summary>
        /// Bind episodes here rather than to ItemsSource, because DoBinding overwrites ItemsSource
        /// with the flattened header-and-episode list.
        /// </summary>
        public IEnumerable JumpItemsSource
        {
            get 
            { 
                return (IEnumerable)base.GetValue(JumpItemsSourceProperty); 
            }
            set 
            { 
                base.SetValue(JumpItemsSourceProperty, value); 
            }
        }

        // Using a DependencyProperty as the backing store for ItemsSource.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty JumpItemsSourceProperty =
            System.Windows.DependencyProperty.Register("JumpItemsSource", typeof(IEnumerable), typeof(JumpList), new PropertyMetadata(OnJumpItemsSourceChanged));

        protected static void OnJumpItemsSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            JumpList jlist = sender as JumpList;
            if (jlist != null)
                jlist.JumpItemsSourceChanged(sender, e);
        }

        /// <summary>
        /// The old collection is unsubscribed first so its later changes stop rebuilding this list;
        /// then the new one is subscribed and bound at once. A null or non-list value subscribes
        /// nothing and DoBinding returns early.
        /// </summary>
        protected virtual void JumpItemsSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
                UnbindOnChanges(e.OldValue as IEnumerable);
            IEnumerable newValue = e.NewValue as IEnumerable;
            BindOnChanges(newValue);
            DoBinding(newValue);
        }
            
        private void UnbindOnChanges(IEnumerable list)
        {
            INotifyCollectionChanged notifyCollectionChanged = list as INotifyCollectionChanged;
            if (notifyCollectionChanged != null)
                notifyCollectionChanged.CollectionChanged -= new NotifyCollectionChangedEventHandler(notifyCollectionChanged_CollectionChanged);
        }

        private void BindOnChanges(IEnumerable list)
        {
            INotifyCollectionChanged notifyCollectionChanged = list as INotifyCollectionChanged;
            if (notifyCollectionChanged != null)
                notifyCollectionChanged.CollectionChanged += new NotifyCollectionChangedEventHandler(notifyCollectionChanged_CollectionChanged);
        }

        /// <summary>
        /// Move and Replace notifications are ignored; the three accepted actions rebuild the whole
        /// flattened list from the sender.
        /// </summary>
        void notifyCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Reset or Remove authorised
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Reset || e.Action == NotifyCollectionChangedAction.Remove)
            {
                DoBinding(sender as IEnumerable);
            }
        }

        /// <summary>
        /// Only a List&lt;Episode&gt; is accepted; anything else clears DataContext and returns,
        /// leaving ItemsSource as it was. A header is inserted whenever the season differs from the
        /// previous episode's. Seasons 1,1,2 give header S1 at Position 0, episodes at 1 and 2,
        /// header S2 at 3 and its episode at 4. Input such as 1,2,1 yields two season 1 headers.
        /// </summary>
        protected virtual void DoBinding(IEnumerable list)
        {
            // Remove datacontext
            DataContext = null;
            
            List<JumpListItem> retour = new List<JumpListItem>();
                        
            List<Episode> episodes = list as List<Episode>;
            if (episodes == null)
                return;

            // Starting at -1 makes the first episode always open a header, as long as no season is
            // numbered -1.
            int seasonCourante = -1;
            List<JumpListItem> groups = new List<JumpListItem>();
            // One counter numbers headers and episodes together, so Position equals the item's
            // index in retour.
            int i = 0;
            foreach (var ep in episodes)
            {                
                if (seasonCourante != ep.Season)
                {
                    seasonCourante = ep.Season;
                    JumpListItem group = new JumpListItem()
                    {
                        Text = string.Format(AppResources.SeasonNbr, ep.Season),
                        Group = ep.Season,
                        IsGroup = true,
                        Position = i++,
                    };
                    retour.Add(group);
                    groups.Add(group);
                }
                JumpListItem jumpItem = new JumpListItem() 
                { 
                    RefData = ep, 
                    Position = i++
                };
                retour.Add(jumpItem);
            }
                        
            // Set datasource for the letters display
            gridLetter.DataContext = groups;            
                 
            // ItemsSource is pointed at pump.Items, not at retour, so the control shows whatever
            // the PumpList places in that collection once StartPump runs.
            PumpList<JumpListItem> pump = new PumpList<JumpListItem>(retour);
            pump.MaxPumpItems = 30;
            ItemsSource = pump.Items;
            pump.StartPump();            
        }

        #endregion


        /// <summary>
        /// Scrolls to show the indicated item in the list.
        /// </summary>
        /// <param name="item"></param>
        public void ScrollIntoView(object item)
        {
            // Expects the template's first visual child to be the ScrollViewer and item to be a
            // JumpListItem from this list; its Position, the flattened index from DoBinding, is
            // used directly as the vertical offset.
            var scrollViewer = VisualTreeHelper.GetChild(this, 0) as ScrollViewer;
            var jitem = item as JumpListItem;
            scrollViewer.ScrollToVerticalOffset(jitem.Position);
        }

     
        /// <summary>
        /// Runs once, because it returns as soon as the overlay has a parent. It walks up the
        /// Parent chain from this list, stops below the PhoneApplicationPage and keeps the last
        /// Grid it saw, which is the outermost Grid of the page content. Spanning all of that
        /// Grid's rows and columns lets the overlay cover it completely.
        /// </summary>
        private void SetGridLetter()
        {
            if (gridLetter.Parent != null)
                return;

            FrameworkElement parent = this.Parent as FrameworkElement;
            Grid grid = null;
            while (parent.Parent != null)
            {
                Grid g = parent as Grid;
                if (g != null)
                    grid = g;
                if (parent.Parent is PhoneApplicationPage)
                    break;
                parent = parent.Parent as FrameworkElement;
            }
            if (grid.RowDefinitions.Count > 0)
                Grid.SetRowSpan(gridLetter, grid.RowDefinitions.Count);
            if (grid.ColumnDefinitions.Count > 0)
                Grid.SetColumnSpan(gridLetter, grid.ColumnDefinitions.Count);
            grid.Children.Add(gridLetter);
        }

        internal void CloseLettersGrid()
        {
            gridLetter.Close();
        }
    }

    /// <summary>
    /// Payload of SelectedItemChanged: SelectedItem is the tapped Episode and Container is its
    /// generated container, which is null if no container exists for the item.
    /// </summary>
    public class JumpSelectEventArgs : EventArgs
    {
        public object SelectedItem { get; set; }
        public DependencyObject Container { get; set; }
    }
}
