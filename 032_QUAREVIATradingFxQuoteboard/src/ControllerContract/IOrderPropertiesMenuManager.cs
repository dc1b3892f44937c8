/*
 * Describes order-properties menus per grid row and per group. A caller lists a group's item
 * labels with GetItems, then uses each item's position in that list as the index to ask whether it
 * is enabled or checked, or to select it with SetCheckedItem.
 */
using System.Collections.Generic;

namespace QUAREVIA.Trading.FxQuoteboard.ControllerContract
{
    public enum OrderPropertiesMenuGroup
    {
        LimitOrderType,
        StopOrderType,
        OrderDurationAndFillPolicy,
        OrderMode,
        OrderSpeculationType,
        OrderFillEffect,
        ExtendedOrderSide
    }

    public interface IOrderPropertiesMenuManager
    {
        IEnumerable<string> GetItems(int dataSourceRowIndex, OrderPropertiesMenuGroup group);
        bool IsItemEnabled(int dataSourceRowIndex, OrderPropertiesMenuGroup group, int itemIndex);
        bool IsItemChecked(int dataSourceRowIndex, OrderPropertiesMenuGroup group, int itemIndex);
        void SetCheckedItem(int dataSourceRowIndex, OrderPropertiesMenuGroup group, int itemIndex);
    }
}
