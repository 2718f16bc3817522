/*
 * Static helpers for running delegates on the UI context or on a worker task, for polling waits,
 * for raising events handler by handler, and for disposing exactly once. The context helpers fall
 * back to a fresh SynchronizationContext when none was set. Dispose<T> and GenericDisposer both
 * use Interlocked.Exchange so only the first of racing callers acts.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Melvinor.Threading
{
    /// <summary>
    /// Helpers to run work on a worker thread or on the UI's context, to raise events and to dispose safely.
    /// </summary>
    public static class ThreadUtils
    {
        public delegate void VoidDelegate();

        #region context

        /// <summary>
        /// The UI's context, set at program start; without it work runs as a plain SynchronizationContext runs it.
        /// </summary>
        public static SynchronizationContext SynchronizationContext { get; set; }

        private static SynchronizationContext Context
        {
            // A plain SynchronizationContext runs Send inline on the caller and Post on the thread
            // pool.
            get { return SynchronizationContext ?? new SynchronizationContext(); }
        }

        public static void InvokeContextSync(VoidDelegate call)
        {
            Exception error = null;
            // The exception is caught on the context's thread and rethrown on the caller's after
            // Send returns.
            Context.Send(delegate {
                try {
                    call();
                } catch (Exception ex) {
                    error = ex;
                }
            }, null);
            if (error != null)
                throw error;
        }

        public static void InvokeContextAsync(VoidDelegate call)
        {
            Context.Post(delegate { call(); }, null);
        }

        public static IAsyncResult InvokeAsync(VoidDelegate call)
        {
            // LongRunning asks for a dedicated thread instead of a pool thread; the Task is
            // returned as its IAsyncResult.
            return Task.Factory.StartNew(delegate { call(); }, TaskCreationOptions.LongRunning);
        }

        #endregion

        #region waiting

        public static bool BusyWait(Func<bool> condition, int timeoutMs, int pollMs)
        {
            var start = DateTime.UtcNow;
            while (!condition()) {
                // A negative timeout waits forever; a condition already true returns without
                // sleeping, and timeout 1000 with poll 100 checks about ten times.
                if (timeoutMs >= 0 && (DateTime.UtcNow - start).TotalMilliseconds >= timeoutMs)
                    return false;
                Thread.Sleep(pollMs);
            }
            return true;
        }

        public static bool BusyWait(WaitHandle handle, int timeoutMs)
        {
            return handle.WaitOne(timeoutMs);
        }

        public static void Sleep(int ms)
        {
            Thread.Sleep(ms);
        }

        #endregion

        #region events and disposing

        /// <summary>
        /// Raises an event: calls every handler of the delegate with the arguments.
        /// </summary>
        public static void Rise(object sender, Delegate handler, params object[] args)
        {
            if (handler == null)
                return;
            foreach (Delegate d in handler.GetInvocationList()) {
                try {
                    d.DynamicInvoke(args);
                } catch (TargetInvocationException ex) {
                    // Unwraps the reflection wrapper so callers see the handler's own exception;
                    // handlers after a throwing one are not called.
                    throw ex.InnerException;
                }
            }
        }

        public static void NoThrow(VoidDelegate call)
        {
            try {
                call();
            } catch (Exception) {
            }
        }

        public static void Dispose<T>(ref T obj) where T : class, IDisposable
        {
            // Nulls the field atomically, so of two racing callers only one gets the object to
            // dispose.
            T old = Interlocked.Exchange(ref obj, null);
            if (old != null)
                old.Dispose();
        }

        /// <summary>
        /// Runs a call when disposed, for a using block.
        /// </summary>
        public class GenericDisposer : IDisposable
        {
            private VoidDelegate _onDispose;

            public GenericDisposer(VoidDelegate onDispose)
            {
                _onDispose = onDispose;
            }

            public void Dispose()
            {
                // Clears the delegate atomically, so the call runs at most once however often
                // Dispose is called.
                var call = Interlocked.Exchange(ref _onDispose, null);
                if (call != null)
                    call();
            }
        }

        #endregion
    }
}
