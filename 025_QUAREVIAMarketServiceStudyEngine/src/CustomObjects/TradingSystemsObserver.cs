/*
 * Subclasses CustomObjectsObserverBase, passing the factory through. Its override returns the
 * trading system definition subscription obtained from SubscriptionManager.
 */
using QUAREVIA.Framework.Service.AoObjectsFactory;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.CustomObjects
{
	internal sealed class TradingSystemsObserver : CustomObjectsObserverBase
	{
		public TradingSystemsObserver(IAoObjectsFactory factory) : base(factory)
		{
		}

        protected override ICQGCustomObjectSubscription CreateCustomObjectSubscription()
        {
            return SubscriptionManager.GetTradingSystemDefinitionSubscription();
        }
	}
}
