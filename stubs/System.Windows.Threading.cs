// Stands in for the phone: its UI thread's dispatcher (System.Windows.Threading). Run is the
// phone's message loop, which a host here calls in place of the phone.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        internal static readonly Dispatcher UIThread = new Dispatcher();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public void BeginInvoke(Action a) => queue.Add(a);

        // Runs queued work on the calling thread until condition holds; false if timeout passes first.
        public bool Run(Func<bool> condition, TimeSpan timeout)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (!condition())
            {
                if (waited.Elapsed > timeout)
                    return false;
                if (queue.TryTake(out Action work, 10))
                    work();
            }
            return true;
        }
    }

    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }
    }
}
