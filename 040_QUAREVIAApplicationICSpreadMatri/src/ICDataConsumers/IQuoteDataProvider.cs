/*
 * Subscribes quote data per contract or formula and reports, through a change event, whether data
 * is being requested.
 */
using System;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    public interface IQuoteDataProvider
    {
        void Subscribe(string contractOrFormula, SubscriptionData subscriptionData);
        void Unsubscribe(string contractOrFormula);

        bool IsDataInRequest { get; }
        event EventHandler<EventArgs> IsDataInRequestChanged;
    }
}
