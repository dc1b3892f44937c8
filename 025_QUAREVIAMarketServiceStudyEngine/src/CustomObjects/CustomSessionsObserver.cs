/*
 * Watches custom session objects. Everything comes from the base observer except the COM
 * subscription, which is the shared manager's session subscription.
 */
using QUAREVIA.Framework.Service.AoObjectsFactory;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.CustomObjects
{
    internal sealed class CustomSessionsObserver : CustomObjectsObserverBase
    {
        #region Constructors

        public CustomSessionsObserver(IAoObjectsFactory factory) : base(factory)
        {
        }

        #endregion

        #region Protected Methods

        protected override ICQGCustomObjectSubscription CreateCustomObjectSubscription()
        {
            return SubscriptionManager.GetSessionSubscription();
        }

        #endregion
    }
}
