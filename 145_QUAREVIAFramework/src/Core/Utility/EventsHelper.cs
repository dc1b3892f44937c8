using System;
using System.ComponentModel;
using System.Reflection;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Raises events and calls delegates subscriber by subscriber, so that a subscriber that
    /// throws is logged and the remaining subscribers still run; the raiser never sees the
    /// exception. A null delegate (no subscribers) is ignored.
    /// </summary>
    public static class EventsHelper
    {
        /// <summary>Raises <paramref name="handler"/> for each subscriber in turn.</summary>
        public static void InvokeEventHandler(this EventHandler handler, object sender, EventArgs e)
        {
            if (handler == null)
            {
                return;
            }

            foreach (EventHandler subscriber in handler.GetInvocationList())
            {
                try
                {
                    subscriber(sender, e);
                }
                catch (Exception ex)
                {
                    ReportDelegateInvocationError(subscriber, ex);
                }
            }
        }

        /// <summary>Raises <paramref name="handler"/> for each subscriber in turn.</summary>
        public static void InvokeEventHandler<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs e)
        {
            if (handler == null)
            {
                return;
            }

            foreach (EventHandler<TEventArgs> subscriber in handler.GetInvocationList())
            {
                try
                {
                    subscriber(sender, e);
                }
                catch (Exception ex)
                {
                    ReportDelegateInvocationError(subscriber, ex);
                }
            }
        }

        /// <summary>Raises an event of any delegate type for each subscriber in turn.</summary>
        public static void InvokeEventHandler(this Delegate handler, object sender, EventArgs e)
        {
            SafeInvoke(handler, sender, e);
        }

        /// <summary>Raises <paramref name="handler"/> for each subscriber in turn.</summary>
        public static void SafeInvoke(this EventHandler handler, object sender, EventArgs e)
        {
            InvokeEventHandler(handler, sender, e);
        }

        /// <summary>Raises <paramref name="handler"/> for each subscriber in turn.</summary>
        public static void SafeInvoke<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs e)
        {
            InvokeEventHandler(handler, sender, e);
        }

        /// <summary>
        /// Calls each subscriber of <paramref name="del"/> with <paramref name="args"/>.
        /// </summary>
        public static void SafeInvoke(this Delegate del, params object[] args)
        {
            if (del == null)
            {
                return;
            }

            foreach (Delegate subscriber in del.GetInvocationList())
            {
                try
                {
                    subscriber.DynamicInvoke(args);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    ReportDelegateInvocationError(subscriber, ex.InnerException);
                }
                catch (Exception ex)
                {
                    ReportDelegateInvocationError(subscriber, ex);
                }
            }
        }

        /// <summary>
        /// Calls <paramref name="del"/> on the thread of <paramref name="syncInvoke"/> (queued
        /// there when called from another thread), or directly when there is no such object.
        /// </summary>
        public static void MarshallToThread(ISynchronizeInvoke syncInvoke, Delegate del, params object[] args)
        {
            if (syncInvoke != null && syncInvoke.InvokeRequired)
            {
                syncInvoke.BeginInvoke(new Action(() => SafeInvoke(del, args)), null);
            }
            else
            {
                SafeInvoke(del, args);
            }
        }

        /// <summary>
        /// Returns <paramref name="subscribers"/> with <paramref name="subscriber"/> added, unless it
        /// is already subscribed.
        /// </summary>
        public static Delegate AddUniqueSubscriber(Delegate subscribers, Delegate subscriber)
        {
            if (subscribers != null && subscriber != null)
            {
                foreach (Delegate existing in subscribers.GetInvocationList())
                {
                    if (existing.Equals(subscriber))
                    {
                        return subscribers;
                    }
                }
            }
            return Delegate.Combine(subscribers, subscriber);
        }

        /// <summary>
        /// Logs an exception thrown by <paramref name="subscriber"/>; a fatal exception is thrown again.
        /// </summary>
        public static void ReportDelegateInvocationError(Delegate subscriber, Exception exception)
        {
            QUAREVIAUtils.RethrowIfFatal(exception);

            string target = "<null>";
            if (subscriber != null)
            {
                target = (subscriber.Target != null ? subscriber.Target.GetType().FullName : subscriber.Method.DeclaringType?.FullName)
                    + "." + subscriber.Method.Name;
            }
            Log.Error(exception, "[EventsHelper] Subscriber {0} failed.", target);
        }
    }
}
