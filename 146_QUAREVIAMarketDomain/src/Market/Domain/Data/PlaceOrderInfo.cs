using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// What a trading entity places: the price it is placed at and the order side.
    /// </summary>
    public class PlaceOrderInfo
    {
        private readonly PriceType _priceType;
        private readonly OrderSide _orderSide;

        /// <summary>
        /// Creates the information.
        /// </summary>
        public PlaceOrderInfo(PriceType priceType, OrderSide orderSide)
        {
            _priceType = priceType;
            _orderSide = orderSide;
        }

        /// <summary>Gets the price type the order is placed at.</summary>
        public PriceType PriceType
        {
            get { return _priceType; }
        }

        /// <summary>Gets the order side.</summary>
        public OrderSide OrderSide
        {
            get { return _orderSide; }
        }
    }
}
