/*
 * Declares the spread matrix widget's contracts: archive serialization nodes, the internal view,
 * the matrix's trading, undo and preference operations, and enums for subscription levels, model
 * change reasons, activity filters and display settings. Several enums are flag sets whose
 * combined members equal the bitwise OR of their parts. Code should therefore test single bits
 * rather than compare whole values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Model.SpreadMatrixContract.OrderSide;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
  public interface IArchiveNode
  {
    /// <summary>
    /// Write and read must handle the same fields in the same order for an archive to round-trip.
    /// </summary>
    void SerializeToArchive(IBitWriter archive);
    void DeserializeFromArchive(IBitReader archive);

    /// <summary>
    /// Links to a nested node, so archives can be written as a chain.
    /// </summary>
    IArchiveNode SubNode { get; }
  }

  internal interface ISpreadMatrixView : IArchiveNode, IDisposable
  {
    bool IsScrollable { get; set; }
    Size PreferredSize { get; }
    string CurrentContract { get; }

    bool Draw(PaintEventArgs args);

    /// <summary>
    /// A rollback archive separate from the IArchiveNode one. On restore, the flag says whether to
    /// apply the spread expression as well.
    /// </summary>
    void SerializeToRollbackArchive(IBitWriter archive);
    void DeserializeFromRollbackArchive(IBitReader archive, bool applySpreadExpression);

    Rectangle GetNuggetBounds(INugget nugget);
    void InvalidateRectangle(Rectangle rect);

    void UpdateSleepingNuggets();

    event EventHandler DocumentChanged;
  }

  public interface ISpreadMatrix
  {
    SpreadMatrixStyle Style { get; }
    PreferencesTable PreferencesTable { get; }
    decimal TradingQuantity { get; }
    bool IsTradingModeOn { get; }

    void ActivateEntryMode(string initialEntry);
    void SwitchTradingMode();
    void PlaceOrder(TradeEventArgs e);
    bool CanOrderBeModified(IOrderState order);
    bool IsOrderHang(IOrderState order);
    void ModifyOrder(IOrderState order, Nullable<double> newOrderPrice, Nullable<decimal> newOrderSize, IEnumerable<PositionQuantityData> positionSizes);
    void CancelOrders(string symbol, OrderSide orderSide, AllOrdersCancellationInterfaceId allOrdersCancellationInterfaceId);
    void CancelOrder(IOrderState order, bool invertCancellationInstruction);

    bool Undo();
    bool Redo();

    void UpdateCurrentContract();
    void OpenPreferences();
    void OpenAccountSelector();

    void CreateQFormula();
    void EditQFormula();

    bool CreateLimitExecutionPattern(string symbol, int legsCount, out string pattern);

    event EventHandler<ModelChangedEventArgs> ModelChanged;
  }

  /// <summary>
  /// Each member is its own power of two, so subscription levels combine with OR.
  /// </summary>
  [Flags]
  public enum MarketDataSubscriptionLevel
  {
    None = 0,
    BidAskPrice = 1,
    LastTrade = 2,
    DomVolume = 4,
    TradedVolume = 8,
    OrdersPosition = 16,
    NativeWorkingOrdersState = 32,
    SyntheticWorkingOrdersState = 64,
    /// <summary>
    /// Equals 32 | 64, the native and synthetic working order states together.
    /// </summary>
    BothWorkingOrderStates = 96,
    NetChangeBidAskPrice = 128,
    /// <summary>
    /// Tick data of the native contract (SpreadNugget subscription).
    /// </summary>
    Ticks = 256,
    /// <summary>
    /// Tick data of the leg-built prices (SpreadNugget subscription).
    /// </summary>
    ImpliedTicks = 512,
    /// <summary>
    /// Net change of a custom type (SpreadNuggetNetChangePriceData).
    /// </summary>
    CustomTypeNetChange = 1024
  }

  /// <summary>
  /// Backed by a byte, so the value fits in one byte when stored.
  /// </summary>
  public enum ModelChangeReason : byte
  {
    Other = 0,
    Rollback = 1,
    Archive = 2,
    EmptyViewArchive = 3,
    Preview = 4,
    ForcedResolve = 5,
    /// <summary>
    /// The trading session changed; the table view keeps the user's pivot (SpreadMatrixTableView).
    /// </summary>
    SessionChanged = 6,
    /// <summary>
    /// The lock state changed; the table view keeps the user's pivot (SpreadMatrixTableView).
    /// </summary>
    LockChanged = 7,
    /// <summary>
    /// The pre-sample changed; the table view keeps the user's pivot (SpreadMatrixTableView).
    /// </summary>
    PreSampleChanged = 8,
    /// <summary>
    /// The default spread expression changed; the table view keeps the user's pivot (SpreadMatrixTableView).
    /// </summary>
    DefaultSpreadExpressionChanged = 9
  }

  /// <summary>
  /// PriceAndTradedVolumeFilter is 1 | 2. EmptyFilter, 0, has no bits set.
  /// </summary>
  [Flags]
  internal enum DataActivityFilters : byte
  {
    EmptyFilter = 0,
    PriceFilter = 1,
    TradedVolumeFilter = 2,
    PriceAndTradedVolumeFilter = 3
  }

  /// <summary>
  /// Members take the implicit values 0 to 3 in the order listed.
  /// </summary>
  public enum EPriceDisplay : byte
  {
    NativePrices,
    SyntheticPrices,
    BothPrices,
    BestPrices
  }

  [Flags]
  public enum EDataColorings : int
  {
    None = 0,
    Price = 1,
    Volume = 2,
    /// <summary>
    /// Equals Price | Volume.
    /// </summary>
    Both = 3
  }

  public enum EDOMType : int
  {
    Combined = 0,
    Implied = 1,
    Outright = 2
  }

  public enum EDomVolumeMode : byte
  {
    None = 0,
    Single = 1,
    Full = 2
  }

  [Flags]
  public enum ETradedVolumeDisplaySettings : byte
  {
    None = 0,
    Graphic = 1,
    Numeric = 2,
    /// <summary>
    /// Equals Graphic | Numeric.
    /// </summary>
    GraphicAndNumeric = 3
  }

  public enum EColorTheme : byte
  {
    ColorThemeGlobal,
    ColorThemeLightTheme1,
    ColorThemeBlackTheme1,
    ColorThemeBlackTheme2
  }

  /// <summary>
  /// The members carry explicit values from 14 to 22 in steps of 2 rather than ordinals from 0, so
  /// a cast to a number gives those values.
  /// </summary>
  public enum EFontSize : byte
  {
    FontSizeExtraSmall = 14,
    FontSizeSmall = 16,
    FontSizeMedium = 18,
    FontSizeLarge = 20,
    FontSizeExtraLarge = 22
  }

  /// <summary>
  /// IncrementDecrement is 0 and Replace is 1, by declaration order.
  /// </summary>
  public enum EOrderSizeButtonsBehavior : byte
  {
    IncrementDecrement,
    Replace
  }
}
