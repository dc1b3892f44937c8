/*
 * Declares the contract for one matrix cell that trades a single entity. It raises Trade and
 * WorkingOrdersChanged, and it formats and parses prices and order sizes. It also controls its
 * market-data subscription and sleeping state, and it receives mouse and tooltip input from its
 * host.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Controls.ToolTipController;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using System.Windows.Forms;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
  /// <summary>
  /// Backed by byte, with Common fixed at zero and the rest numbered 1 to 6 in declaration order,
  /// so reordering members changes their numeric values.
  /// </summary>
  public enum ButtonFaceColorScheme : byte
  {
    Common = 0,
    SyntheticSell,
    SyntheticBuy,
    NativeSell,
    NativeBuy,
    NativeImpliedSell,
    NativeImpliedBuy
  }

  public interface ISpreadNugget : INugget
  {
    ITradingEntity TradingEntity { get; }

    event EventHandler<TradeEventArgs> Trade;

    event EventHandler<EventArgs> WorkingOrdersChanged;

    IList<IOrderState> GetWorkingOrders();
    string GetOrderPrice( IOrderState order );
    /// <summary>
    /// maxLength is a ushort, so the requested width can be zero but never negative.
    /// </summary>
    string FormatOrderSize( decimal orderSize, ushort maxLength );

    IEnumerable<PositionQuantityData> GetPositionSizes();

    /// <summary>
    /// Takes and returns prices as formatted text; the step delta is a signed int, so one call can
    /// move the price either up or down.
    /// </summary>
    string GetPriceAtDistanceFromCurrent( string formattedCurrentPrice, int priceDeltaInDistanceSteps );
    /// <summary>
    /// The result is a nullable double, so callers must handle null.
    /// </summary>
    double? UnformatPrice( string formattedPrice );

    bool IsDisabled { get; set; }
    bool ShouldDisplayQuotes { get; set; }

    void SleepIfInvisibilityTimeoutExceeded( TimeSpan invisibilitySleepingTimeout );

    void OnViewSleepingStateChanged( bool isViewSleeping );

    MarketDataSubscriptionLevel SubscriptionLevel { get; set; }

    void SubscribeOnTradingData();

    void UnsubscribeFromTradingData();

    EPriceDisplay NuggetDisplayType { get; set; }

    bool IsLimitButtonShallBeHidden { get; set; }

    bool IsMarketButtonShallBeHidden { get; set; }

    bool IsWorkingOrderDisplayedInHighlightedMouseOverRegion( SpreadNuggetStyle spreadNuggetStyle );

    string ActiveSymbol { get; }

    bool IsSymbolResolved { get; }

    SymbolPriceInfo ActiveSymbolPriceInfo { get; }

    void OnMouseMove( MouseEventArgs e );

    void ResetMouseState();

    void OnMouseDown( MouseEventArgs e );

    void OnMouseUp( MouseEventArgs e );

    void OnTooltipPopup( ToolTipPopupEventArgs e, decimal quantity );
  }
}
