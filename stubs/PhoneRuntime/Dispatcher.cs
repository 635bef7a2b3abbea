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
            // Before Attach, any thread counts as the UI thread here. The real dispatcher returns
            // true only on its own thread.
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

        /// <summary>Makes the calling thread the UI thread; work started on it that reports through its synchronization context
        /// (WebClient's events) comes back to it, as on the phone.</summary>
        public static void Attach()
        {
            Main.thread = Thread.CurrentThread;
            if (!(SynchronizationContext.Current is UiContext))
                SynchronizationContext.SetSynchronizationContext(new UiContext());
        }

        private sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Main.BeginInvoke(() => d(state));
            }
        }

        /// <summary>How long the queue must stay empty for the UI thread to count as idle (work from other threads may still come).</summary>
        internal static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);

        /// <summary>Work under way on other threads that will come back through BeginInvoke (HTTP requests, the browser's fetches): not idle while above 0.</summary>
        internal static int Pending;

        /// <summary>When the last of that work ended (UTC ticks): its reply is still being read and handed over for a Quiet time after.</summary>
        internal static long LastEnded;

        /// <summary>Gets the exceptions the queued work throws (the phone host); when unset they propagate.</summary>
        internal static Action<Exception> Unhandled;

        /// <summary>Runs the queued work on the UI thread until the queue is empty, no work came for ~300 ms and none is pending on other threads, or the time is up; true if it went idle.</summary>
        public static bool RunUntilIdle(TimeSpan wait)
        {
            return Run(wait, true);
        }

        /// <summary>Runs the queued work on the UI thread for that long.</summary>
        internal static void RunFor(TimeSpan time)
        {
            Run(time, false);
        }

        private static bool Run(TimeSpan wait, bool untilIdle)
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
                        var now = DateTime.UtcNow;
                        var left = end - now;
                        bool quiet = untilIdle && left > Quiet;
                        if (left <= TimeSpan.Zero)
                            return false;
                        if (!Monitor.Wait(Main.queue, quiet ? Quiet : left) && Main.queue.Count == 0)
                        {
                            if (untilIdle && (Volatile.Read(ref Pending) > 0 || DateTime.UtcNow.Ticks - Volatile.Read(ref LastEnded) < Quiet.Ticks) && DateTime.UtcNow < end)
                                continue;
                            return untilIdle;
                        }
                    }
                    if (DateTime.UtcNow > end)
                        return false;
                    next = Main.queue.Dequeue();
                }
                if (Unhandled == null)
                {
                    next();
                    continue;
                }
                try
                {
                    next();
                }
                catch (Exception ex)
                {
                    Unhandled(ex);
                }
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
