// Stand-in for the phone's main (UI) thread: one dedicated thread that runs posted work in order,
// with a SynchronizationContext so that awaits on it come back to it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace dorlaro.Phone
{
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> _Queue = new BlockingCollection<Action>();
        readonly Thread _Thread;

        public MainThread()
        {
            _Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _Thread.Start();
        }

        public bool IsCurrent { get { return Thread.CurrentThread == _Thread; } }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in _Queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    // On a phone this would end the app; here it is shown and the thread goes on.
                    Phone.Fail(ex);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _Queue.Add(() => d(state));
        }

        /// <summary>
        /// Runs the work on the main thread and waits for it; inline when already there.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                _Queue.Add(() =>
                {
                    try { d(state); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new InvalidOperationException("Main thread work failed", error);
        }
    }
}
