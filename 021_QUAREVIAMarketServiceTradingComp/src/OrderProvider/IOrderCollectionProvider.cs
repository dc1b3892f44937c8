using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider
{
    /// <summary>
    /// Provides accessing to orders collection by by specified account and filter data.
    /// </summary>
    public interface IOrderCollectionProvider : IUnsubscribable
    {
        /// <summary>
        /// Gets orders by using already provided filter data.
        /// </summary>
        /// <returns>Collection of <see cref="IOrderState"/>.</returns>
        IEnumerable<IOrderState> GetOrders();

        /// <summary>
        /// Occurs when order collection provider is updated.
        /// </summary>
        event EventHandler OrderCollectionChanged;

        /// <summary>
        /// Flag that determines if there are any data requests in progress.
        /// </summary>
        bool HasDataRequestsInProgress { get; }

        /// <summary>
        /// Request all orders.
        /// </summary>
        void RequestAllOrders();

        /// <summary>
        /// Request a specific number of orders (first N of the ordered orders).
        /// </summary>
        /// <param name="ordersCount">Number of orders to request.</param>
        void RequestOrders(int ordersCount);

        /// <summary>
        /// Flag that determines if all orders are currently subscribed to and the collection provider is synced with the server.
        /// </summary>
        bool AreAllOrdersReceived { get; }
    }
}
