using System;
using System.Reflection;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Holds the subscribers of one event of delegate type <typeparamref name="T"/> and raises it
    /// subscriber by subscriber. A subscriber that throws is handed with its exception to the
    /// error handler given at construction, and the remaining subscribers still run.
    /// Subscribing and raising are thread-safe; <c>+</c> and <c>-</c> change this instance.
    /// </summary>
    public class EventsHelperT<T> where T : Delegate
    {
        private readonly Action<object, Exception> _errorHandler;
        private readonly object _syncRoot = new object();
        private Delegate _subscribers;

        /// <summary>
        /// Creates the holder; <paramref name="errorHandler"/> gets the failing subscriber and its
        /// exception.
        /// </summary>
        public EventsHelperT(Action<object, Exception> errorHandler)
        {
            _errorHandler = QUAREVIAUtils.EnsureArgumentNotNull(errorHandler, "errorHandler");
        }

        /// <summary>Number of subscribers.</summary>
        public int InvocationCount
        {
            get
            {
                Delegate subscribers = _subscribers;
                return subscribers == null ? 0 : subscribers.GetInvocationList().Length;
            }
        }

        /// <summary>Adds <paramref name="handler"/> to the subscribers of <paramref name="helper"/>.</summary>
        public static EventsHelperT<T> operator +(EventsHelperT<T> helper, T handler)
        {
            lock (helper._syncRoot)
            {
                helper._subscribers = Delegate.Combine(helper._subscribers, handler);
            }
            return helper;
        }

        /// <summary>Removes <paramref name="handler"/> from the subscribers of <paramref name="helper"/>.</summary>
        public static EventsHelperT<T> operator -(EventsHelperT<T> helper, T handler)
        {
            lock (helper._syncRoot)
            {
                helper._subscribers = Delegate.Remove(helper._subscribers, handler);
            }
            return helper;
        }

        /// <summary>Calls each subscriber with <paramref name="args"/>.</summary>
        public void SafeInvoke(params object[] args)
        {
            Delegate subscribers = _subscribers;
            if (subscribers == null)
            {
                return;
            }

            foreach (Delegate subscriber in subscribers.GetInvocationList())
            {
                try
                {
                    subscriber.DynamicInvoke(args);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    QUAREVIAUtils.RethrowIfFatal(ex.InnerException);
                    _errorHandler(subscriber, ex.InnerException);
                }
                catch (Exception ex)
                {
                    QUAREVIAUtils.RethrowIfFatal(ex);
                    _errorHandler(subscriber, ex);
                }
            }
        }
    }
}
