/*
 * Gives positions and per-side working orders for one instrument, controls the subscription and
 * converts prices and sizes to and from text.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public interface ITradingDataDispatcher
    {
        void Subscribe();
        void Unsubscribe();

        IEnumerable<PositionQuantityData> GetPositionSizes();
        IList<IOrderState> GetWorkingOrders(QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide orderSide);

        /// <summary>
        /// Returns, as text, the price a given number of steps from the current one; bestPrice may
        /// be null.
        /// </summary>
        string GetPriceAtDistanceFromCurrent(double? bestPrice, string formattedCurrentPrice, int priceDeltaInDistanceSteps);
        string FormatPrice(double price);
        double? UnformatPrice(string formattedPrice);
        string FormatOrderSize(decimal orderSize, ushort maxLength);

        event EventHandler<EventArgs> WorkingOrdersChanged;
    }
}
