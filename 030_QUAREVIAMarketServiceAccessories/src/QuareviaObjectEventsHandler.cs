/*
 * Turns ICQGObjectEvents callbacks into .NET events: OnEvent wraps the code and info string as
 * ObjectChanged arguments, while OnDestroy logs the status as an error and raises
 * SubscriptionDestroyed.
 */
using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.Accessories
{
    public sealed class QuareviaObjectEventsHandler : ICQGObjectEvents
    {
        public event ObejctChangedEventHandler ObjectChanged;
        public event EventHandler<EventArgs> SubscriptionDestroyed;

        public void OnDestroy(int i_status)
        {
            Log.Error("[QuareviaObjectEventsHandler.OnDestroy] Subscription is destroyed, status {0}.", i_status);
            EventsHelper.SafeInvoke(SubscriptionDestroyed, this, EventArgs.Empty);
        }

        public void OnEvent(int i_event, string i_info)
        {
            // The arguments are built before SafeInvoke is called, so an info string that is not a
            // Guid throws here even with no subscribers.
            EventsHelper.SafeInvoke(ObjectChanged, this, new ObjectChangedEventArgs(i_event, i_info));
        }
    }
}
