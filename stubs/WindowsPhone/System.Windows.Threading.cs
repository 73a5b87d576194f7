// Stand-in of the Windows Phone platform: Silverlight's DispatcherTimer, ticking on the UI thread
// through the SynchronizationContext that the phone installs there.
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        private SynchronizationContext context;
        private Timer timer;

        public event EventHandler Tick;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled
        {
            get { return timer != null; }
        }

        public void Start()
        {
            Stop();
            context = SynchronizationContext.Current;
            // The UI thread counts a started timer as work still to come.
            context.OperationStarted();
            Timer started = null;
            started = new Timer(state => context.Post(s => OnTick(started), null));
            timer = started;
            started.Change(Interval, Interval == TimeSpan.Zero ? Timeout.InfiniteTimeSpan : Interval);
        }

        public void Stop()
        {
            if (timer == null)
            {
                return;
            }
            timer.Dispose();
            timer = null;
            context.OperationCompleted();
        }

        private void OnTick(Timer started)
        {
            // A tick queued before Stop belongs to a timer that no longer runs.
            if (timer == started && Tick != null)
            {
                Tick(this, EventArgs.Empty);
            }
        }
    }
}
