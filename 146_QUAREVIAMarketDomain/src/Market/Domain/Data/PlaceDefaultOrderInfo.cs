using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// A default order ready to be placed: its type, price type, side and size.
    /// </summary>
    public class PlaceDefaultOrderInfo : PlaceOrderInfo
    {
        private readonly DefaultOrderType _orderType;
        private readonly decimal _orderSize;

        /// <summary>
        /// Creates the information.
        /// </summary>
        public PlaceDefaultOrderInfo(DefaultOrderType orderType, PriceType priceType, OrderSide orderSide, decimal orderSize)
            : base(priceType, orderSide)
        {
            _orderType = orderType;
            _orderSize = orderSize;
        }

        /// <summary>Gets the order type.</summary>
        public DefaultOrderType OrderType
        {
            get { return _orderType; }
        }

        /// <summary>Gets the order size.</summary>
        public decimal OrderSize
        {
            get { return _orderSize; }
        }
    }
}
