/*
 * Names the user-interface path or source behind an order modification. Values are implicit,
 * counting up from Undefined = 0, so SpreadMatrixStackedPopupKeyboard is 4 and the next member,
 * GUI_ModFromOrigMethod, is 5.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderModificationInterfaceId
    {
        /// <summary>
        /// Undefined, at 0, is what a default or unset value of this enum reads as.
        /// </summary>
        Undefined,
        /// <summary>
        /// Inserting a member anywhere but at the end shifts every later value up by one, which
        /// changes any value stored or sent as an integer.
        /// </summary>
        PortfolioMonitorDragAndDrop,
        PortfolioMonitorOrderListPopupDragAndDrop,
        PortfolioMonitorOrderListPopupKeyboard,
        SpreadMatrixStackedPopupKeyboard,

        /// <summary>GUI_ModFromOrigMethod (128 OrderManagementProvider).</summary>
        GUI_ModFromOrigMethod,

        /// <summary>GUI_QuickModFromOrigMethod (128 OrderManagementProvider).</summary>
        GUI_QuickModFromOrigMethod,

        /// <summary>GUI_QuickModMethod (128 OrderManagementProvider).</summary>
        GUI_QuickModMethod,

        /// <summary>GUI (128 OrderManagementProvider).</summary>
        GUI,

        /// <summary>None (128 OrdPosTrkUtil).</summary>
        None,

        /// <summary>WIFI (128 OrderManagementProvider).</summary>
        WIFI,

        /// <summary>ChangePrice (072 TradingSupervisor).</summary>
        ChangePrice,

        /// <summary>ChangeSize (072 TradingSupervisor).</summary>
        ChangeSize,

        /// <summary>ChangeMinDisplayedSize (072 TradingSupervisor).</summary>
        ChangeMinDisplayedSize,

        /// <summary>ChangeStopAndLimitPrices (072 TradingSupervisor).</summary>
        ChangeStopAndLimitPrices,
    }
}
