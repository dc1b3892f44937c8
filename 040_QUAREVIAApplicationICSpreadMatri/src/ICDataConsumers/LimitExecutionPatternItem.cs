/*
 * Holds one leg's execution settings as plain values, defaulting to a market order that is not
 * working. The members are reachable only through the interface, and LimitExecutionPattern creates
 * these items when the leg count grows.
 */
using QUAREVIA.Market.Model.SpreadMatrixContract;
using CQGILimitExecutionPatternItem = QUAREVIA.Market.Model.SpreadMatrixContract.ILimitExecutionPatternItem;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal sealed class LimitExecutionPatternItem : CQGILimitExecutionPatternItem
    {
        private OrderType _orderType = OrderType.Market;
        private bool _isWorking;

        OrderType CQGILimitExecutionPatternItem.OrderType
        {
            get { return _orderType; }
            set { _orderType = value; }
        }

        bool CQGILimitExecutionPatternItem.IsWorking
        {
            get { return _isWorking; }
            set { _isWorking = value; }
        }
    }
}
