// Stand-in for Silverlight: the UI dispatcher and its timer (System.Windows.Threading). Work is
// queued from any thread and run in order on the one thread that runs the loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        internal static readonly Dispatcher s_current = new Dispatcher();

        private readonly object l_queue = new object();
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly List<DispatcherTimer> _timers = new List<DispatcherTimer>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();

        private Dispatcher()
        {
        }

        internal TimeSpan Now
        {
            get { return _clock.Elapsed; }
        }

        public void BeginInvoke(Action a_action)
        {
            lock (l_queue)
            {
                _queue.Enqueue(a_action);
                Monitor.PulseAll(l_queue);
            }
        }

        /// <summary>
        /// Runs the loop on the calling thread: each batch of queued work and due timers, then a
        /// layout pass, then a_until. Returns true once a_until does, false when a_timeout passes
        /// (a negative one never does). An exception that no UnhandledException handler marks
        /// handled stops the loop.
        /// </summary>
        public bool Run(Func<bool> a_until, TimeSpan a_timeout)
        {
            var end = a_timeout < TimeSpan.Zero ? TimeSpan.MaxValue : Now + a_timeout;
            while (true)
            {
                Action[] batch;
                lock (l_queue)
                {
                    batch = _queue.ToArray();
                    _queue.Clear();
                }
                foreach (var action in batch)
                    Invoke(action);
                foreach (var timer in _timers.Where(timer => timer.Due <= Now).ToArray())
                    Invoke(timer.RaiseTick);

                PluginWindow.UpdateLayout();

                if (a_until())
                    return true;
                if (Now > end)
                    return false;

                lock (l_queue)
                {
                    if (_queue.Count == 0)
                        Monitor.Wait(l_queue, 10);
                }
            }
        }

        internal void AddTimer(DispatcherTimer a_timer)
        {
            if (!_timers.Contains(a_timer))
                _timers.Add(a_timer);
        }

        internal void RemoveTimer(DispatcherTimer a_timer)
        {
            _timers.Remove(a_timer);
        }

        private static void Invoke(Action a_action)
        {
            try
            {
                a_action();
            }
            catch (Exception exception)
            {
                if (!Application.RaiseUnhandledException(exception))
                    throw;
            }
        }
    }

    /// <summary>
    /// Ticks on the dispatcher's loop each Interval after Start, until Stop.
    /// </summary>
    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        internal TimeSpan Due { get; private set; }

        public void Start()
        {
            Due = Dispatcher.s_current.Now + Interval;
            Dispatcher.s_current.AddTimer(this);
        }

        public void Stop()
        {
            Dispatcher.s_current.RemoveTimer(this);
        }

        internal void RaiseTick()
        {
            Due += Interval;
            if (Tick != null)
                Tick(this, EventArgs.Empty);
        }
    }
}
