using System;
using System.Collections.Generic;

namespace TalriNix.Threading
{
    /// <summary>
    /// Decides on which thread a signal's listeners run. The backend client raises its signals on
    /// RestSharp's worker threads; a dispatcher hands the call over to the thread that calls
    /// InvokePending.
    /// </summary>
    public interface IDispatcher
    {
        void Invoke(Action action);

        void InvokePending();
    }

    /// <summary>
    /// Queues the calls (from any thread) and runs them on the thread that calls InvokePending;
    /// ClientTester.DispatcherInvoker calls it once per frame from the main thread.
    /// </summary>
    public class Dispatcher : IDispatcher
    {
        private readonly Queue<Action> pending = new Queue<Action>();
        private readonly object pendingLock = new object();

        public void Invoke(Action action)
        {
            lock (pendingLock)
            {
                pending.Enqueue(action);
            }
        }

        public void InvokePending()
        {
            Action[] actions;
            lock (pendingLock)
            {
                if (pending.Count == 0)
                    return;

                actions = pending.ToArray();
                pending.Clear();
            }

            // Run outside the lock, so a listener may dispatch again; that call waits for the next
            // InvokePending.
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i]();
            }
        }
    }

    /// <summary>
    /// Runs every call at once on the calling thread; the backend client's default until a real
    /// Dispatcher is set.
    /// </summary>
    public class NullDispatcher : IDispatcher
    {
        public void Invoke(Action action)
        {
            action();
        }

        public void InvokePending()
        {
        }
    }

    /// <summary>
    /// A signal whose listeners are called through a dispatcher (BackendClientBase sets it on every
    /// signal field).
    /// </summary>
    public interface IDispatchableSignal
    {
        IDispatcher Dispatcher { get; set; }
    }
}
