// Stand-in of Silverlight for Windows Phone: the one UI thread, its dispatcher and timers (System.Windows.Threading).
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>The UI thread's queue. The phone shell (or a test) runs it; BeginInvoke from any thread queues work to it.</summary>
    public class Dispatcher
    {
        internal static readonly Dispatcher Main = new Dispatcher();

        private readonly Queue<Action> queue = new Queue<Action>();
        private Thread thread;

        public bool CheckAccess()
        {
            return thread == null || thread == Thread.CurrentThread;
        }

        public void BeginInvoke(Action a)
        {
            lock (queue)
            {
                queue.Enqueue(a);
                Monitor.PulseAll(queue);
            }
        }

        public void BeginInvoke(Delegate d, params object[] args)
        {
            BeginInvoke(() => d.DynamicInvoke(args));
        }

        /// <summary>Makes the calling thread the UI thread.</summary>
        public static void Attach()
        {
            Main.thread = Thread.CurrentThread;
        }

        /// <summary>Runs the queued work on the UI thread until none is left or the time is up; true if it emptied.</summary>
        public static bool RunUntilIdle(TimeSpan wait)
        {
            Attach();
            var end = DateTime.UtcNow + wait;
            while (true)
            {
                Action next = null;
                lock (Main.queue)
                {
                    while (Main.queue.Count == 0)
                    {
                        var left = end - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero || !Monitor.Wait(Main.queue, left))
                            return Main.queue.Count == 0;
                    }
                    next = Main.queue.Dequeue();
                }
                next();
            }
        }
    }

    public class DispatcherTimer
    {
        private Timer timer;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get { return timer != null; } }
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            long ms = Math.Max(1, (long)Interval.TotalMilliseconds);
            timer = new Timer(_ => Dispatcher.Main.BeginInvoke(() =>
            {
                if (timer != null && Tick != null)
                    Tick(this, EventArgs.Empty);
            }), null, ms, ms);
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }
    }
}
