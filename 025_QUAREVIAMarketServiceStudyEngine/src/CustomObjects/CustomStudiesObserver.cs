/*
 * Watches custom study definitions. The base observer does the tracking and event raising, while
 * the COM subscription is the shared manager's study-definition subscription.
 */
using QUAREVIA.Framework.Service.AoObjectsFactory;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.CustomObjects
{
    internal sealed class CustomStudiesObserver : CustomObjectsObserverBase
    {
        #region Constructors

        public CustomStudiesObserver(IAoObjectsFactory factory)
            : base(factory)
        {
        }

        #endregion

        #region Protected Methods

        protected override ICQGCustomObjectSubscription CreateCustomObjectSubscription()
        {
            return SubscriptionManager.GetStudyDefinitionSubscription();
        }        
        #endregion
    }
}
