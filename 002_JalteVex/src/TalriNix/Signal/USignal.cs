/*
 * Typed signals with zero to three arguments. Each Dispatch wraps its arguments in a call that
 * DispatchToListeners hands to the signal's IDispatcher, which decides when and on which thread
 * the listeners run. By default NullDispatcher runs them at once on the dispatching thread.
 */
using System;
using System.Collections.Generic;
using TalriNix.Threading;

namespace TalriNix.Signal
{
    /// <summary>
    /// Listener bookkeeping shared by the USignal types. Listeners are kept in the order they were
    /// added, each at most once; a listener added with AddOnce is removed when it is called.
    /// Dispatch hands the call to the dispatcher, so the listeners that are called are the ones
    /// registered when the dispatcher runs it.
    /// </summary>
    public abstract class USignalBase<TListener> : IDispatchableSignal where TListener : class
    {
        private readonly List<TListener> listeners = new List<TListener>();
        /// <summary>
        /// Every entry here is also in listeners, and is dropped from both lists by the next
        /// dispatch or by RemoveListener.
        /// </summary>
        private readonly List<TListener> onceListeners = new List<TListener>();
        private readonly object listenersLock = new object();
        private IDispatcher dispatcher = new NullDispatcher();

        public IDispatcher Dispatcher
        {
            get { return dispatcher; }
            // Null falls back to NullDispatcher, so dispatcher is never null when
            // DispatchToListeners uses it.
            set { dispatcher = value ?? new NullDispatcher(); }
        }

        public void AddListener(TListener listener)
        {
            lock (listenersLock)
            {
                if (!listeners.Contains(listener))
                    listeners.Add(listener);
            }
        }

        public void AddOnce(TListener listener)
        {
            lock (listenersLock)
            {
                // A listener that was already added by AddListener or AddOnce is left as it is, so
                // AddOnce after AddListener keeps the listener permanent.
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                    onceListeners.Add(listener);
                }
            }
        }

        public void RemoveListener(TListener listener)
        {
            lock (listenersLock)
            {
                listeners.Remove(listener);
                onceListeners.Remove(listener);
            }
        }

        protected void DispatchToListeners(Action<TListener> call)
        {
            dispatcher.Invoke(() =>
            {
                TListener[] current;
                lock (listenersLock)
                {
                    // The snapshot and the removal of once listeners happen under one lock, so a
                    // once listener is called by one dispatch only, even when two dispatches run
                    // at once. Changes made after this point apply to the next dispatch.
                    current = listeners.ToArray();
                    for (int i = 0; i < onceListeners.Count; i++)
                    {
                        listeners.Remove(onceListeners[i]);
                    }
                    onceListeners.Clear();
                }

                // Listeners are called outside the lock, and an exception from one of them skips
                // the rest of this snapshot.
                for (int i = 0; i < current.Length; i++)
                {
                    call(current[i]);
                }
            });
        }
    }

    public class USignal : USignalBase<Action>
    {
        public void Dispatch()
        {
            DispatchToListeners(listener => listener());
        }
    }

    public class USignal<T> : USignalBase<Action<T>>
    {
        public void Dispatch(T arg)
        {
            DispatchToListeners(listener => listener(arg));
        }
    }

    public class USignal<T1, T2> : USignalBase<Action<T1, T2>>
    {
        public void Dispatch(T1 arg1, T2 arg2)
        {
            DispatchToListeners(listener => listener(arg1, arg2));
        }
    }

    public class USignal<T1, T2, T3> : USignalBase<Action<T1, T2, T3>>
    {
        public void Dispatch(T1 arg1, T2 arg2, T3 arg3)
        {
            DispatchToListeners(listener => listener(arg1, arg2, arg3));
        }
    }
}
