/*
 * Wraps a Queue<T> behind a private lock. Enqueue and Clear each take the lock for one call. Lock
 * returns a LockedQueue that holds the lock from construction until Dispose, so a Count check and
 * a Dequeue act as one step. Callers must dispose it on the thread that called Lock, usually
 * through using, because Monitor.Exit has to run on the owning thread.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace Melvinor.ComputerTelephonyIntegration
{
    /// <summary>
    /// Represents a simple thread-safe queue.
    /// </summary>
    
    public sealed class ThreadSafeQueue<T>
    {
        Queue<T> m_queue = new Queue<T>();
        Object m_lock = new Object();

        /// <summary>
        /// The finalizer path skips Monitor.Exit because a finalizer runs on another thread than
        /// the one that entered the lock, so only Dispose releases it.
        /// </summary>
        private sealed class LockedQueue : ILockedQueue<T>, IDisposable
        {
            ThreadSafeQueue<T> m_outer;
            internal LockedQueue(ThreadSafeQueue<T> outer)
            {
                m_outer = outer;
                // Because the lock is taken here, Lock blocks until no other thread holds it.
                Monitor.Enter(m_outer.m_lock);
            }

            public int Count
            {
                get
                {
                    return m_outer.m_queue.Count;
                }
            }

            public bool Contains(T value)
            {
                return m_outer.m_queue.Contains(value);
            }

            /// <summary>
            /// Like Queue&lt;T&gt;.Dequeue, this throws InvalidOperationException on an empty
            /// queue, so check Count first.
            /// </summary>
            public T Dequeue()
            {
                return m_outer.m_queue.Dequeue();
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    Monitor.Exit(m_outer.m_lock);
                }
            }

            ~LockedQueue()
            {
                Dispose(false);
            }
        }
        
        /// <summary>
        /// Enqueues a value.
        /// </summary>
        
        public void Enqueue(T value)
        {
            lock (m_lock)
            {
                m_queue.Enqueue(value);
            }
        }

        public void Clear()
        {
            lock (m_lock)
            {
                m_queue.Clear();
            }
        }

        /// <summary>
        /// Returns a wrapper object that does the locking for you, while maintaining this generic class.
        /// </summary>
        
        public ILockedQueue<T> Lock()
        {
            return new LockedQueue(this);
        }

    }

    /// <summary>
    /// Aids locking the thread-safe queue.
    /// </summary>
    
    public interface ILockedQueue<T> : IDisposable
    {
        bool Contains(T value);
        int Count { get; }
        T Dequeue();
    }

}
