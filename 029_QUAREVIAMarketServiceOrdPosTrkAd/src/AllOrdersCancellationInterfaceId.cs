/*
 * Names the user-interface source of a cancel-all request, which is passed to
 * IOrderManagementProvider.CancelAllOrders; Undefined is 0 and the default.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum AllOrdersCancellationInterfaceId
    {
        Undefined,
        SpreadMatrixBuySellOrdCellContextMenu,

        /// <summary>Buy sell button (128 OrderManagementProvider).</summary>
        BuySellButton,

        /// <summary>Position (128 OrderManagementProvider).</summary>
        Position,
    }
}
