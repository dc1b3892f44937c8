/*
 * Builds a new SymbolSubscriptionManager on each call and passes it the subscription id and the
 * label provider, which its constructor then checks.
 */
using QUAREVIA.Framework.Service.CdpClientContract.Label;

namespace QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider
{
    internal sealed class SymbolSubscriptionManagerFactory : ISymbolSubscriptionManagerFactory
    {
        public ISymbolSubscriptionManager Create(SubscriptionId subscriptionId, ILabelProvider labelprovider)
        {
            return new SymbolSubscriptionManager(subscriptionId, labelprovider);
        }
    }
}
