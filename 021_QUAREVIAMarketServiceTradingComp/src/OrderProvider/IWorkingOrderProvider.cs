using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider
{
    /// <summary>
    /// Provides access to working orders.
    /// </summary>
    public interface IWorkingOrderProvider
    {
        /// <summary>
        /// Requests working orders according specified request parameters.
        /// </summary>
        /// <param name="orderFilterData">Order filter data.</param>
        /// <returns>Observer for collection of <see cref="IOrderState"/> and status updates.</returns>
        IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> Subscribe(
            OrderFilterData orderFilterData);

        /// <summary>
        /// Requests working order state for specified order state.
        /// </summary>
        /// <param name="orderState">Working Order state.</param>
        /// <returns>Observer for <see cref="IOrderState"/>.</returns>
        IObserver<IOrderState> Subscribe(IOrderState orderState);
    }
}
