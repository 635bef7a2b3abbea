using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Dalvatia.Jump
{
    /// <summary>
    /// Fills Items from a source list a few at a time through the dispatcher, so a long list shows while it fills.
    /// </summary>
    public class PumpList<T>
    {
        private readonly IList<T> source;
        private int next;

        public PumpList(IList<T> source)
        {
            this.source = source;
            Items = new ObservableCollection<T>();
            MaxPumpItems = 10;
        }

        public ObservableCollection<T> Items { get; private set; }

        /// <summary>How many items one pump adds.</summary>
        public int MaxPumpItems { get; set; }

        public void StartPump()
        {
            Pump();
        }

        private void Pump()
        {
            for (int i = 0; i < MaxPumpItems && next < source.Count; i++)
                Items.Add(source[next++]);
            if (next < source.Count)
                Deployment.Current.Dispatcher.BeginInvoke(Pump);
        }
    }
}
