// Stand-in for the phone's UI thread: the thread that calls Phone.Init is the main thread; work
// posted to it (await continuations, BeginInvokeOnMainThread from other threads) runs when it pumps.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace StandInPhone
{
    class MainThread : SynchronizationContext
    {
        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        readonly Thread thread = Thread.CurrentThread;

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback callback, object state) => queue.Enqueue(() => callback(state));

        public override void Send(SendOrPostCallback callback, object state) => callback(state);

        public void Run(Action action)
        {
            if (IsCurrent)
            {
                action();
            }
            else
            {
                queue.Enqueue(action);
            }
        }

        /// <summary>Runs what is waiting; true when something ran.</summary>
        public bool Pump()
        {
            var ran = false;
            while (IsCurrent && queue.TryDequeue(out var action))
            {
                action();
                ran = true;
            }
            return ran;
        }
    }
}
