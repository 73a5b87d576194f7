using System;
using System.Collections.Generic;
using System.Threading;

namespace Example
{
    /// <summary>
    /// The phone's UI thread: navigation, the user's inputs, timer ticks and the workers' reports
    /// run on it one at a time, in the order they were queued. Started timers and running workers
    /// count as work still to come.
    /// </summary>
    internal sealed class UiThread : SynchronizationContext
    {
        /// <summary>
        /// How long the phone waits for work still to come before it stops waiting: a worker may
        /// spin for good.
        /// </summary>
        private static readonly TimeSpan IdleBound = TimeSpan.FromSeconds(2);

        /// <summary>
        /// How long the thread waits before the phone glances at the screen.
        /// </summary>
        private static readonly TimeSpan Glance = TimeSpan.FromMilliseconds(100);

        private readonly object gate = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private int operations;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue(() => d(state));
                Monitor.PulseAll(gate);
            }
        }

        public override void OperationStarted()
        {
            lock (gate)
            {
                operations++;
            }
        }

        public override void OperationCompleted()
        {
            lock (gate)
            {
                operations--;
                Monitor.PulseAll(gate);
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        /// <summary>
        /// Runs what is queued, on the calling thread, until the app has settled or until turns
        /// true; idle runs each time the thread has waited a while for work still to come.
        /// </summary>
        public void Run(Func<bool> until, Action idle, Action<Exception> unhandled)
        {
            SynchronizationContext caller = Current;
            SetSynchronizationContext(this);
            try
            {
                RunQueued(until, idle, unhandled);
            }
            finally
            {
                SetSynchronizationContext(caller);
            }
        }

        private void RunQueued(Func<bool> until, Action idle, Action<Exception> unhandled)
        {
            TimeSpan waited = TimeSpan.Zero;
            while (true)
            {
                Action next = null;
                bool timedOut = false;
                lock (gate)
                {
                    if (queue.Count > 0)
                    {
                        next = queue.Dequeue();
                    }
                    else if (operations == 0)
                    {
                        return;
                    }
                    else
                    {
                        timedOut = !Monitor.Wait(gate, Glance);
                    }
                }
                if (next == null)
                {
                    if (timedOut)
                    {
                        waited += Glance;
                        if (waited >= IdleBound)
                        {
                            return;
                        }
                        idle();
                    }
                    continue;
                }
                waited = TimeSpan.Zero;
                try
                {
                    next();
                }
                catch (Exception ex)
                {
                    unhandled(ex);
                }
                if (until != null && until())
                {
                    return;
                }
            }
        }
    }
}
