/*
 * Builds the order-properties menu for one quoteboard row and applies what the user picks in it.
 * Each call first turns the row index into a symbol id through the data source. It then asks the
 * order properties manager which values are available for each menu group, and asks the order
 * graphics service for their display texts. An item index means a position in that same available
 * sequence, so GetItems, IsItemEnabled, IsItemChecked and SetCheckedItem all depend on the manager
 * returning the values in a stable order between calls. The class keeps no state other than its
 * three injected collaborators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Trading.FxQuoteboard.Controller
{
    /// <summary>
    /// It implements the IOrderPropertiesMenuManager interface.
    /// </summary>
    internal sealed class OrderPropertiesMenuManager : IOrderPropertiesMenuManager
    {
        /// <summary>
        /// Only stores the collaborators and checks none of them, so a null argument shows up as an
        /// exception the first time a menu method uses it.
        /// </summary>
        public OrderPropertiesMenuManager(IOrderGraphics orderGraphics, IOrderPropertiesManager orderPropertiesManager, FxQuoteboardDataSource dataSource)
        {
            _orderGraphics = orderGraphics;
            _orderPropertiesManager = orderPropertiesManager;
            _dataSource = dataSource;
        }
        #region Implementation of IOrderPropertiesMenuManager
        /// <summary>
        /// Gets the collection of the group items.
        /// </summary>
        /// <param name="dataSourceRowIndex">The data source row index.</param>
        /// <param name="group">The group of menu items.</param>
        /// <returns></returns>
        public IEnumerable<string> GetItems(int dataSourceRowIndex, OrderPropertiesMenuGroup group)
        {
            // The row index must refer to a current data source row, because every query below is
            // scoped to the symbol found there.
            SymbolId symbolId = _dataSource.SymbolIds[dataSourceRowIndex];
            // The list starts empty, so a group whose available sequence is empty, or an
            // unrecognised group, yields an empty list rather than null.
            var itemTexts = new List<String>();

            switch (group)
            {
                case OrderPropertiesMenuGroup.LimitOrderType:
                {
                    // Each available limit parameter set becomes one item, in the manager's order,
                    // and that order is what itemIndex means in the other methods.
                    IEnumerable<OrderParameters> limitOrderParameters = _orderPropertiesManager.GetAvailableLimitOrderParameters(symbolId);

                    foreach (OrderParameters orderParameters in limitOrderParameters)
                    {
                        String itemText = _orderGraphics.GetOrderTypeShortName(orderParameters);
                        itemTexts.Add(itemText);
                    }
                }
                break;

                case OrderPropertiesMenuGroup.StopOrderType:
                {
                    // Stop types are formatted with the same short-name call as limit types; only
                    // the source sequence differs.
                    IEnumerable<OrderParameters> stopOrderParameters = _orderPropertiesManager.GetAvailableStopOrderParameters(symbolId);

                    foreach (OrderParameters orderParameters in stopOrderParameters)
                    {
                        String itemText = _orderGraphics.GetOrderTypeShortName(orderParameters);
                        itemTexts.Add(itemText);
                    }
                }
                break;

                case OrderPropertiesMenuGroup.OrderDurationAndFillPolicy:
                {
                    // Every available policy is listed here, even ones that do not suit the
                    // current order, because IsItemEnabled greys those out one by one instead of
                    // hiding them.
                    IEnumerable<OrderDurationAndFillPolicy> orderDurationAndFillPolicies = _orderPropertiesManager.GetAvailableOrderDurationAndFillPolicies(symbolId);

                    foreach (OrderDurationAndFillPolicy item in orderDurationAndFillPolicies)
                    {
                        String itemText = _orderGraphics.GetOrderDurationAndFillPolicyShortName(item);
                        itemTexts.Add(itemText);
                    }
                }
                break;

                case OrderPropertiesMenuGroup.OrderMode:
                {
                    IEnumerable<OrderMode> orderModes = _orderPropertiesManager.GetAvailableOrderModes(symbolId);

                    // A single mode leaves nothing to choose, so an empty list comes back and the
                    // caller builds no submenu. For example, available {A} gives [], while {A, B}
                    // gives two texts. Count() enumerates the sequence once, and the foreach
                    // enumerates it again.
                    if (orderModes.Count() == 1)
                    {
                        // no need to create a sub-menu
                        itemTexts = new List<String>();
                    }
                    else
                    {
                        foreach (OrderMode item in orderModes)
                        {
                            String itemText = _orderGraphics.GetOrderModeShortName(item);
                            itemTexts.Add(itemText);
                        }
                    }
                }
                break;

                case OrderPropertiesMenuGroup.OrderSpeculationType:
                {
                    IEnumerable<OrderSpeculationType> speculationTypes = _orderPropertiesManager.GetAvailableOrderSpeculationTypes(symbolId);

                    foreach (OrderSpeculationType item in speculationTypes)
                    {
                        // Speculation types, fill effects and sides use full-name formatters, not
                        // the short-name ones used by the earlier groups.
                        String itemText = _orderGraphics.GetOrderSpeculationTypeName(item);
                        itemTexts.Add(itemText);
                    }
                }
                break;

                case OrderPropertiesMenuGroup.OrderFillEffect:
                {
                    IEnumerable<OrderFillEffect> orderFillEffects = _orderPropertiesManager.GetAvailableOrderFillEffects(symbolId);

                    foreach (OrderFillEffect item in orderFillEffects)
                    {
                        String itemText = _orderGraphics.GetOrderFillEffectName(item);
                        itemTexts.Add(itemText);
                    }
                }
                break;

                case OrderPropertiesMenuGroup.ExtendedOrderSide:
                {
                    IEnumerable<ExtendedOrderSide> orderSides = _orderPropertiesManager.GetAvailableExtendedOrderSides(symbolId);

                    foreach (ExtendedOrderSide item in orderSides)
                    {
                        String itemText = _orderGraphics.GetExtendedOrderSideName(item);
                        itemTexts.Add(itemText);
                    }
                }
                break;

                default:
                    // An unhandled group is logged and the still-empty list is returned, so the
                    // menu shows no items instead of throwing.
                    Log.Error("[OrderPropertiesMenuManager.GetItems] Invalid group {0} for symbolId {1}.", group, symbolId);
                    break;
            }
            return itemTexts;
        }


        /// <summary>
        /// Determines whether item is enabled.
        /// </summary>
        /// <param name="dataSourceRowIndex">The data source row index.</param>
        /// <param name="group">The property group.</param>
        /// <param name="itemIndex">Index of the item.</param>
        /// <returns>
        /// 	<c>true</c> if the item is enabled; otherwise, <c>false</c>.
        /// </returns>
        public bool IsItemEnabled(int dataSourceRowIndex, OrderPropertiesMenuGroup group, int itemIndex)
        {
            // Any group other than duration and fill policy is reported as enabled without
            // touching itemIndex, so the index is only checked for that one group.
            SymbolId symbolId = _dataSource.SymbolIds[dataSourceRowIndex];

            // The item is taken from the same sequence GetItems listed, and the manager decides
            // whether that duration suits the symbol's current preferred order. ElementAt throws
            // ArgumentOutOfRangeException for an index outside that sequence.
            if (group == OrderPropertiesMenuGroup.OrderDurationAndFillPolicy)
            {
                OrderDurationAndFillPolicy item = _orderPropertiesManager.GetAvailableOrderDurationAndFillPolicies(symbolId).ElementAt(itemIndex);
                return _orderPropertiesManager.IsDurationAvailableForPreferredOrder(symbolId, item);
            }
            // other groups are always enabled
            return true;
        }

        /// <summary>
        /// Determines whether item is checked.
        /// </summary>
        /// <param name="dataSourceRowIndex">The data source row index.</param>
        /// <param name="group">The property group.</param>
        /// <param name="itemIndex">Index of the item.</param>
        /// <returns>
        /// 	<c>true</c> if the item is checked; otherwise, <c>false</c>.
        /// </returns>
        public bool IsItemChecked(int dataSourceRowIndex, OrderPropertiesMenuGroup group, int itemIndex)
        {
            // An item is checked when the value at itemIndex in the available sequence matches the
            // symbol's current setting for its group.
            SymbolId symbolId = _dataSource.SymbolIds[dataSourceRowIndex];

            switch (group)
            {
                // Order parameters and duration/fill policies are compared with Equals, while the
                // remaining groups use ==.
                case OrderPropertiesMenuGroup.LimitOrderType:
                    return _orderPropertiesManager.GetAvailableLimitOrderParameters(symbolId).ElementAt(itemIndex).Equals(_orderPropertiesManager.GetPreferredLimitOrderParameters(symbolId));

                case OrderPropertiesMenuGroup.StopOrderType:
                    return _orderPropertiesManager.GetAvailableStopOrderParameters(symbolId).ElementAt(itemIndex).Equals(_orderPropertiesManager.GetPreferredStopOrderParameters(symbolId));

                case OrderPropertiesMenuGroup.OrderDurationAndFillPolicy:
                    return _orderPropertiesManager.GetAvailableOrderDurationAndFillPolicies(symbolId)
                        .ElementAt(itemIndex).Equals(_orderPropertiesManager.GetPreferredOrderDurationAndFillPolicy(symbolId));

                case OrderPropertiesMenuGroup.OrderMode:
                    // When only one mode exists GetItems offers no items, yet index 0 here would
                    // still match that single mode if it is the preferred one.
                    return _orderPropertiesManager.GetAvailableOrderModes(symbolId).ElementAt(itemIndex) == _orderPropertiesManager.GetPreferredOrderMode(symbolId);

                case OrderPropertiesMenuGroup.OrderSpeculationType:
                    return _orderPropertiesManager.GetAvailableOrderSpeculationTypes(symbolId).ElementAt(itemIndex) == _orderPropertiesManager.GetPreferredOrderSpeculationType(symbolId);

                case OrderPropertiesMenuGroup.OrderFillEffect:
                    return _orderPropertiesManager.GetAvailableOrderFillEffects(symbolId).ElementAt(itemIndex) == _orderPropertiesManager.GetPreferredOrderFillEffect(symbolId);

                case OrderPropertiesMenuGroup.ExtendedOrderSide:
                    // Sides are compared with the symbol's current extended side, read through
                    // GetExtendedOrderSide, not through a "preferred" getter.
                    return _orderPropertiesManager.GetAvailableExtendedOrderSides(symbolId).ElementAt(itemIndex) == _orderPropertiesManager.GetExtendedOrderSide(symbolId);
            }
            // Reached only when no case returned, which means the group is unhandled; it is logged
            // and reported as unchecked.
            Log.Error("[OrderPropertiesMenuManager.IsItemChecked] Invalid group {0} for symbolId {1}.", group, symbolId);

            return false;
        }
        

        /// <summary>
        /// Sets the item checked in group.
        /// </summary>
        /// <param name="dataSourceRowIndex">The data source row index.</param>
        /// <param name="group">The property group.</param>
        /// <param name="itemIndex">Index of the item.</param>
        public void SetCheckedItem(int dataSourceRowIndex, OrderPropertiesMenuGroup group, int itemIndex)
        {
            // Picking the item that is already checked returns early, so the manager is never
            // asked to set a preference to the value it already holds.
            if (IsItemChecked(dataSourceRowIndex, group, itemIndex))
            {
                return;
            }
            SymbolId symbolId = _dataSource.SymbolIds[dataSourceRowIndex];

            switch (group)
            {
                case OrderPropertiesMenuGroup.LimitOrderType:
                    {
                        OrderParameters orderParameters = _orderPropertiesManager.GetAvailableLimitOrderParameters(symbolId).ElementAt(itemIndex);
                        // Limit and stop choices go through the same SetPreferredOrderParameters
                        // call; only the list the parameters come from differs.
                        _orderPropertiesManager.SetPreferredOrderParameters(symbolId, orderParameters);
                        return;
                    }

                case OrderPropertiesMenuGroup.StopOrderType:
                    {
                        OrderParameters orderParameters = _orderPropertiesManager.GetAvailableStopOrderParameters(symbolId).ElementAt(itemIndex);
                        _orderPropertiesManager.SetPreferredOrderParameters(symbolId, orderParameters);
                        return;
                    }

                case OrderPropertiesMenuGroup.OrderDurationAndFillPolicy:
                    {
                        OrderDurationAndFillPolicy orderDurationAndFillPolicy = _orderPropertiesManager.GetAvailableOrderDurationAndFillPolicies(symbolId).ElementAt(itemIndex);
                        _orderPropertiesManager.SetPreferredOrderDurationAndFillPolicy(symbolId, orderDurationAndFillPolicy);
                        return;
                    }

                case OrderPropertiesMenuGroup.OrderMode:
                    {
                        OrderMode orderMode = _orderPropertiesManager.GetAvailableOrderModes(symbolId).ElementAt(itemIndex);
                        _orderPropertiesManager.SetPreferredOrderMode(symbolId, orderMode);
                        return;
                    }
                case OrderPropertiesMenuGroup.OrderSpeculationType:
                    {
                        OrderSpeculationType orderSpeculationType = _orderPropertiesManager.GetAvailableOrderSpeculationTypes(symbolId).ElementAt(itemIndex);
                        _orderPropertiesManager.SetPreferredOrderSpeculationType(symbolId, orderSpeculationType);
                        return;
                    }

                case OrderPropertiesMenuGroup.OrderFillEffect:
                    {
                        OrderFillEffect orderFillEffect = _orderPropertiesManager.GetAvailableOrderFillEffects(symbolId).ElementAt(itemIndex);
                        _orderPropertiesManager.SetPreferredOrderFillEffect(symbolId, orderFillEffect);
                        return;
                    }

                case OrderPropertiesMenuGroup.ExtendedOrderSide:
                    {
                        ExtendedOrderSide orderSide = _orderPropertiesManager.GetAvailableExtendedOrderSides(symbolId).ElementAt(itemIndex);
                        // Written through SetExtendedOrderSide, which pairs with the
                        // GetExtendedOrderSide read in IsItemChecked.
                        _orderPropertiesManager.SetExtendedOrderSide(symbolId, orderSide);
                        return;
                    }
            }
            // Reached for an unhandled group; nothing is changed and the group is logged.
            Log.Error("[OrderPropertiesMenuManager.SetCheckedItem] Invalid group {0} for symbolId {1}.", group, symbolId);
        }
       
        #endregion

        #region Read only properties

        /// <summary>
        /// The graphics service only turns values into text, while the properties manager owns both
        /// availability and the per-symbol preferences.
        /// </summary>
        private readonly IOrderGraphics _orderGraphics;
        private readonly IOrderPropertiesManager _orderPropertiesManager;
        private readonly FxQuoteboardDataSource _dataSource;

        #endregion
    }
}
