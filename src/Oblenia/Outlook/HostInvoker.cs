/*
 * Queues delegates from any thread and runs them in order on the thread that calls Run, which
 * sleeps on the queue until Close. Open must come before any BeginInvoke, or that call throws.
 * Results and exceptions come back through the Call object, whose event EndInvoke waits on, and
 * Invoke runs the delegate inline when already on the run thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;

namespace Oblenia.Outlook
{
    /// <summary>
    /// Runs calls from any thread on the host thread, one after the other, while the host is open.
    /// </summary>
    internal class HostInvoker : ISynchronizeInvoke
    {
        #region nested

        /// <summary>
        /// One queued call; Result and Error are written before Done is set, so EndInvoke reads
        /// them only after its wait.
        /// </summary>
        private class Call : IAsyncResult
        {
            public Delegate Method;
            public object[] Args;
            public object Result;
            public Exception Error;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);

            public object AsyncState { get { return null; } }
            public WaitHandle AsyncWaitHandle { get { return Done; } }
            public bool CompletedSynchronously { get { return false; } }
            /// <summary>
            /// Checks the event without blocking.
            /// </summary>
            public bool IsCompleted { get { return Done.WaitOne(0); } }
        }

        #endregion

        private readonly Queue<Call> _calls = new Queue<Call>();
        private Thread _thread;
        /// <summary>
        /// Guarded by the _calls lock, together with the queue.
        /// </summary>
        private bool _open;

        public void Open()
        {
            lock (_calls) {
                _open = true;
            }
        }

        /// <summary>
        /// Lets <see cref="Run"/> return once the calls queued so far are done; later calls fail.
        /// </summary>
        public void Close()
        {
            lock (_calls) {
                _open = false;
                // Wakes Run so it sees the closed state; the calls already queued still run before
                // it returns.
                Monitor.PulseAll(_calls);
            }
        }

        /// <summary>
        /// Runs the queued calls on this thread until closed.
        /// </summary>
        public void Run()
        {
            // Run must be called on the thread that is to execute the calls, because
            // InvokeRequired compares against this thread.
            _thread = Thread.CurrentThread;
            while (true) {
                Call call;
                lock (_calls) {
                    while (_calls.Count == 0 && _open) {
                        Monitor.Wait(_calls);
                    }
                    // An empty queue gets here only once the invoker is closed; clearing _thread
                    // then makes InvokeRequired true for every thread.
                    if (_calls.Count == 0) {
                        _thread = null;
                        return;
                    }
                    call = _calls.Dequeue();
                }
                try {
                    call.Result = call.Method.DynamicInvoke(call.Args);
                } catch (TargetInvocationException ex) {
                    call.Error = ex.InnerException;
                }
                call.Done.Set();
            }
        }

        #region ISynchronizeInvoke

        public bool InvokeRequired
        {
            // Before Run starts, _thread is null, so every thread gets true.
            get { return Thread.CurrentThread != _thread; }
        }

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            Call call = new Call { Method = method, Args = args };
            lock (_calls) {
                if (!_open) {
                    throw new InvalidOperationException("The contacts source is closed.");
                }
                _calls.Enqueue(call);
                Monitor.PulseAll(_calls);
            }
            return call;
        }

        public object EndInvoke(IAsyncResult result)
        {
            Call call = (Call)result;
            call.Done.WaitOne();
            if (call.Error != null) {
                throw call.Error;
            }
            return call.Result;
        }

        public object Invoke(Delegate method, object[] args)
        {
            // On the run thread the call runs inline, because queueing it and waiting would block
            // the only thread that could run it.
            if (!InvokeRequired) {
                return method.DynamicInvoke(args);
            }
            return EndInvoke(BeginInvoke(method, args));
        }

        #endregion
    }
}
