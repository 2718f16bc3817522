/*
 * Runs queued calls one at a time on a background thread that exists only while there is work.
 * InvokeAsync enqueues under a lock and starts the thread if none runs; Run drains the queue and
 * ends itself when it finds it empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Melvinor.Threading
{
    /// <summary>
    /// One worker thread that runs the calls given to it one after the other, in order.
    /// </summary>
    public class SecondThread
    {
        private readonly Queue<MethodInvoker> _calls = new Queue<MethodInvoker>();
        private Thread _thread;

        public void InvokeAsync(MethodInvoker call)
        {
            lock (_calls)
            {
                _calls.Enqueue(call);
                // Run clears _thread under this same lock when the queue empties, so a call added
                // here is either dequeued by the running loop or starts a new thread.
                if (_thread != null)
                    return;
                _thread = new Thread(Run);
                _thread.IsBackground = true;
                _thread.Start();
            }
        }

        private void Run()
        {
            while (true)
            {
                MethodInvoker call;
                lock (_calls)
                {
                    if (_calls.Count == 0)
                    {
                        _thread = null;
                        return;
                    }
                    call = _calls.Dequeue();
                }
                // The call runs outside the lock so new calls can be queued meanwhile; its
                // exceptions are swallowed so later calls still run.
                ThreadUtils.NoThrow(delegate { call(); });
            }
        }
    }
}
