/*
 * Watches condition custom objects. All subscription, diffing and event logic comes from the base
 * observer; only the COM subscription differs, taken from the shared manager's condition
 * subscription.
 */
using QUAREVIA.Framework.Service.AoObjectsFactory;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.CustomObjects
{
    internal sealed class CustomConditionsObserver : CustomObjectsObserverBase
    {
        #region Constructors

        public CustomConditionsObserver(IAoObjectsFactory factory) : base(factory)
        {
        }

        #endregion
        #region Protected Methods

        protected override ICQGCustomObjectSubscription CreateCustomObjectSubscription()
        {
            return SubscriptionManager.GetConditionSubscription();
        }

        #endregion
    }
}
