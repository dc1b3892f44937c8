using System;
using System.Threading;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Delegate types of the framework (it predates System.Func) and calls whose failure is only
    /// logged.
    /// </summary>
    public static class MethodUtil
    {
        /// <summary>A method without arguments and result.</summary>
        public delegate void Func();

        /// <summary>A method without arguments that returns a result.</summary>
        public delegate TResult Func<TResult>();

        /// <summary>A method with one argument that returns a result.</summary>
        public delegate TResult Func<T, TResult>(T argument);

        /// <summary>
        /// Calls <paramref name="method"/>; an exception it throws is logged with the formatted
        /// message and not passed on (fatal exceptions excepted).
        /// </summary>
        public static void TryInvokeAndLogOnError(Func method, string messageFormat, params object[] args)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(method, "method");
            try
            {
                method();
            }
            catch (Exception ex)
            {
                QUAREVIAUtils.RethrowIfFatal(ex);
                Log.Error(ex, messageFormat, args);
            }
        }

        /// <summary>
        /// Calls <paramref name="method"/> later, without waiting for it, as
        /// <see cref="TryInvokeAndLogOnError"/> does: on the caller's synchronization context (the
        /// UI thread of a window) when there is one, otherwise on a thread-pool thread.
        /// </summary>
        public static void TryInvokeAsyncAndLogOnError(Func method, string messageFormat, params object[] args)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(method, "method");

            SynchronizationContext context = SynchronizationContext.Current;
            if (context != null)
            {
                context.Post(state => TryInvokeAndLogOnError(method, messageFormat, args), null);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(state => TryInvokeAndLogOnError(method, messageFormat, args));
            }
        }
    }
}
