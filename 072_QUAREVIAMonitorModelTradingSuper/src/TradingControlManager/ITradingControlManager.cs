/*
 * Extends ITradingManager with archive serialization and disposal to control trading for each
 * symbol. Queries pick the order side for a column's trading entity type, the default order type
 * for drag-and-drop placement by distance, price type and side, and whether trading is allowed at
 * a distance. Setters feed in per-symbol readiness and a global flag for instrument enablement
 * notifications. Button naming modes are shared properties, and ModelDataChanged lets listeners
 * react.
 */
using System;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;
using Column = QUAREVIA.Market.Service.ColumnManagerContract.Column;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.TradingControlManager;

interface ITradingControlManager : ITradingManager, IArchiveSerializable, IDisposable
{
    event EventHandler<EventArgs> ModelDataChanged;

    void SynchronizeOutputsCount(SymbolId symbolId);
    ButtonNameMode ButtonNameMode { get; set; }
    SpecificButtonNameMode SpecificButtonNameMode { get; set; }
    bool IsOrderTypeInverted(SymbolId symbolId);
    DefaultOrderType GetDefaultOrderTypeForOrderPlacementByDragDrop(SymbolId symbolId, int distance, PriceType priceType, OrderSide orderSide);
    OrderSide GetOrderSide(Column.TradingEntityType tradingEntityType, SymbolId symbolId, OrderSideMode orderSideMode);
    void SetIsReadyForTrading(SymbolId symbolId, bool isReadyForTrading);
    /// <summary>
    /// This flag is global, unlike the per-symbol readiness set by SetIsReadyForTrading.
    /// </summary>
    void SetInstrumentEnablementNotificationsReceived(bool instrumentEnablementNotificationsReceived);
    bool CanTrade(SymbolId symbolId, OrderSide orderSide, int distance);
    /// <summary>
    /// Combines an already chosen DefaultOrderType with the price type, side and decimal size for
    /// one symbol.
    /// </summary>
    PlaceDefaultOrderInfo CreatePlaceDefaultOrderInfo(SymbolId symbolId, DefaultOrderType orderType, PriceType priceType, OrderSide orderSide, decimal orderSize);
}
