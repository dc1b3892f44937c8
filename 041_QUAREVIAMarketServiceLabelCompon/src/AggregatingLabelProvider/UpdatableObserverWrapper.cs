/*
 * Contracts that link the per-symbol subscription manager, its factory, and the narrow observer
 * interface the manager pushes rows and states into; ReleaseDelegate lets an observer hand itself
 * back when released.
 */
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider
{
    internal interface ISymbolSubscriptionManager
    {
        void Add(IUpdatableObserver observer, System.Collections.Generic.IList<Framework.Service.CdpClientContract.Label.LabelSubscriptionData> labels);

        void Remove(IUpdatableObserver observer);

        bool HasObservers { get; }

        /// <summary>
        /// Add and Remove reach the live subscription only when this is called.
        /// </summary>
        void UpdateSubscription();
    }

    internal interface ISymbolSubscriptionManagerFactory
    {
        ISymbolSubscriptionManager Create(SubscriptionId subscriptionId,
            Framework.Service.CdpClientContract.Label.ILabelProvider labelprovider);
    }

    internal interface IUpdatableObserver
    {
        void SetLast(IDataRow dataRow);

        void SetState(Framework.Domain.DataContract.Observers.ObserverState newState);

        void ResetLast();
    }

    internal delegate void ReleaseDelegate(IUpdatableObserver observer);
}
