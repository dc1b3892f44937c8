/*
 * Subclasses CustomObjectsObserverBase, passing the factory through. Its override returns the
 * symbol-session association subscription obtained from SubscriptionManager.
 */
using QUAREVIA.Framework.Service.AoObjectsFactory;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.CustomObjects
{
	internal sealed class SymbolSessionAssociationObserver : CustomObjectsObserverBase
	{
		public SymbolSessionAssociationObserver(IAoObjectsFactory factory) : base(factory)
		{
		}

		protected override ICQGCustomObjectSubscription CreateCustomObjectSubscription()
		{
		    return SubscriptionManager.GetSymbolSessionAssociationSubscription();
		}
	}
}
