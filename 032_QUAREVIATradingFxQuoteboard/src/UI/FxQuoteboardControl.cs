/*
 * Hosts a DevExpress grid in multi-row layout-view mode that shows one card per data-source row.
 * Each card holds a symbol field, price up and down buttons, buy and sell buttons, an order size
 * panel and an order properties button. Attach binds the grid to the data source's rows and builds
 * the view and its columns. Synchronize must then run whenever rows change, so that buy, sell and
 * order size objects exist for every card, while Refresh pushes only data flagged as new into them
 * and marks it used. The buy, sell and order size objects come from a factory, are painted into
 * their card fields during custom draw, are positioned in grid coordinates and receive mouse input
 * forwarded from the grid. Keyboard, wheel, mouse, context menu and editor input become the
 * control's request events, each carrying the data-source index of the affected card, and
 * enablement combines the trading state source with an optional rule that only the focused card
 * may trade.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.UI.Editors;
using QUAREVIA.Trading.FxQuoteboard.UIContract;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.OrderSizePanel;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.Events;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Customization;
using DevExpress.XtraLayout.Utils;
using Padding = DevExpress.XtraLayout.Utils.Padding;
using VScrollBar = DevExpress.XtraEditors.VScrollBar;
using OrderPlacementRequestedEventArgs = QUAREVIA.Trading.FxQuoteboard.UIContract.OrderPlacementRequestedEventArgs;
using ButtonOrderPlacementRequestedEventArgs = QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton.OrderPlacementRequestedEventArgs;

namespace QUAREVIA.Trading.FxQuoteboard.UI
{
    /// <summary>
    /// Represents a control which displays a list of cards representing symbols quote and time of sales information.
    /// </summary>
    public class FxQuoteboardControl : UserControl, IFxQuoteboardControl
    {
        /// <summary>
        /// Field names of the card columns. Drawing, refreshing, hit testing and editor setup all
        /// dispatch by comparing a column's FieldName against these strings. The symbol column is
        /// unbound, and its value is supplied by onCustomUnboundColumnData.
        /// </summary>
        private const string SYMBOL_COLUMN_ID = "Symbol";
        private const string PRICE_UP_COLUMN_ID = "PriceUp";
        private const string PRICE_DOWN_COLUMN_ID = "PriceDown";
        private const string BUY_COLUMN_ID = "Buy";
        private const string SELL_COLUMN_ID = "Sell";
        private const string ORDER_SIZE_COLUMN_ID = "OrderSize";
        private const string ORDER_PROPERTIES_COLUMN_ID = "OrderProperties";
        /// <summary>
        /// Windows WM_KEYDOWN message code, used to replay into the symbol editor the key that
        /// opened it.
        /// </summary>
        private const int WM_KEY_DOWN = 0x0100;

        /// <summary>
        /// Scale applied to field sizes, fonts and corner radius for small cards. For example, a 25
        /// pixel row becomes round(16.75) = 17 pixels and an 11 point button font becomes 7.
        /// </summary>
        internal const float CARD_FIELD_SMALL_SIZE_MULTIPLIER = 0.67f;
        /// <summary>
        /// Opaque ARGB colours for card borders, the symbol field in normal and focused states, the
        /// editor fields and the tool tip. They are applied in setupControl, in the style handlers
        /// and in the editor factories.
        /// </summary>
        private static readonly Color CARD_BORDER_COLOR = Color.FromArgb(255, 204, 204, 204);
        private static readonly Color SYMBOL_FIELD_BACK_COLOR = Color.FromArgb(255, 226, 226, 226);
        private static readonly Color SYMBOL_FIELD_FOCUSED_BACK_COLOR = Color.FromArgb(255, 51, 51, 51);
        private static readonly Color SYMBOL_FIELD_TOP_LEFT_FORE_COLOR = Color.FromArgb(255, 51, 51, 51);
        private static readonly Color SYMBOL_FIELD_FOCUSED_TOP_LEFT_FORE_COLOR = Color.White;
        private static readonly Color FIELD_BORDER_COLOR = Color.FromArgb(255, 102, 102, 102);
        private static readonly Color FIELD_BACK_COLOR = Color.White;
        private static readonly Color BUTTON_FIELD_PRESSED_BACK_COLOR = Color.FromArgb(255, 204, 204, 204);
        private static readonly Color FIELD_FORE_COLOR = Color.FromArgb(255, 102, 102, 102);
        private static readonly Color FIELD_EDIT_BORDER_COLOR = Color.FromArgb(255, 51, 51, 51);
        private static readonly Color FIELD_EDIT_BACK_COLOR = Color.White;
        private static readonly Color FIELD_EDIT_FORE_COLOR = Color.FromArgb(255, 51, 51, 51);
        private static readonly Color TOOL_TIP_BACK_COLOR = Color.FromArgb(255, 255, 255, 186);
        /// <summary>
        /// Paint metrics for both card sizes are built once in the static constructor and shared by
        /// every instance; CardPaintMetrics picks one by the current card size.
        /// </summary>
        private static readonly CardPaintMetrics LARGE_CARD_PAINT_METRICS;
        private static readonly CardPaintMetrics SMALL_CARD_PAINT_METRICS;

        /// <summary>
        /// Bounds handed to a buy, sell or order size object whose card is not among the visible
        /// cards. It is a 150 by 100 rectangle whose right edge sits at x = 0, so it lies entirely
        /// left of the grid's client area.
        /// </summary>
        private static readonly Rectangle _defaultBounds = new Rectangle(-150, 0, 150, 100);
        private readonly IBuySellButtonFactory _buySellButtonFactory;
        private IFxQuoteboardDataSource _dataSource;
        private IFxQuoteboardTradingStateSource _tradingStateSource;
        /// <summary>
        /// Buy, sell and order size objects per card. Synchronize and
        /// recreateBuySellButtonsAndOrderSizePanel rebuild them, and the event and refresh methods
        /// read them by data-source row index, so they must cover every card before those methods
        /// run.
        /// </summary>
        private Dictionary<int, IBuySellButton> _buyButtonsMap;
        private Dictionary<int, IBuySellButton> _sellButtonsMap;
        private Dictionary<int, IOrderSizePanel> _orderSizePanelsMap;
        /// <summary>
        /// Hit info from the latest mouse move inside the grid, or null after the mouse leaves. It
        /// drives hover and leave notifications, gives newly created objects their initial hover
        /// state and is passed to the field painter.
        /// </summary>
        private LayoutViewHitInfo _lastMouseMoveHitInfo;
        /// <summary>
        /// Set on each mouse down. It is true only for a left double click on the symbol field, and
        /// onShowingEditorByMouse reads it to allow or cancel the symbol editor.
        /// </summary>
        private bool _canShowSymbolEditorByMouse;
        private VScrollBar _scrollBar;
        private readonly FxQuoteboardCardFieldPainter _fieldPainter;
        private readonly ImageCache _imageCache;
        /// <summary>
        /// Key value from the latest KeyDown. KeyPress supplies only a character, so this value is
        /// what gets passed to the order size panel or replayed to the symbol editor.
        /// </summary>
        private int _lastKeyCode;
        private readonly ContextMenuManager _contextMenuManager;
        private readonly ToolTipController _toolTipController;
        /// <summary>
        /// When true, only the focused card may trade; during a mouse press, the card that was
        /// focused when the press began counts as the focused one.
        /// </summary>
        private bool _isSelectionBeforeTradingRequired;
        /// <summary>
        /// Row handle focused when the current mouse press began, or int.MinValue when no press is
        /// pending. While valid, it stands in for the focused handle in the trading preference
        /// check and suppresses the enablement update in onFocusedRowChanged.
        /// </summary>
        private int _focusedCardHandleOnMouseDown;
        private CardSize _cardSize;

        private IContainer components;
        private FxQuoteboardGridControl _gridControl;
        private FxQuoteboardLayoutView _layoutView;
        private BarManager _orderPropertiesBarManager;
        private PopupMenu _orderPropertiesPopupMenu;

        #region init
        /// <summary>
        /// Builds both metric sets. Small cards get the scaled bold Arial fonts (9 * 0.67 = 6.03
        /// and 12 * 0.67 = 8.04 points) and a corner radius of (int)(4 * 0.67) = 2. Large cards use
        /// 9 and 12 point fonts and a radius of 4.
        /// </summary>
        static FxQuoteboardControl()
        {
            const float font = 12;
            const float smallFont = 9;
            var largeMinorFont = new Font("Arial", smallFont * CARD_FIELD_SMALL_SIZE_MULTIPLIER, FontStyle.Bold);
            var largeMajorFont = new Font("Arial", font * CARD_FIELD_SMALL_SIZE_MULTIPLIER, FontStyle.Bold);

            var smallMinorFont = new Font("Arial", smallFont, FontStyle.Bold);
            var smallMajorFont = new Font("Arial", font, FontStyle.Bold);

            const int largeCardCornerRadius = 4;
            var smallCardCornerRadius = (int)(largeCardCornerRadius * CARD_FIELD_SMALL_SIZE_MULTIPLIER);

            SMALL_CARD_PAINT_METRICS = new CardPaintMetrics(largeMajorFont, largeMinorFont, smallCardCornerRadius);
            LARGE_CARD_PAINT_METRICS = new CardPaintMetrics(smallMajorFont, smallMinorFont, largeCardCornerRadius);
        }

        /// <summary>
        /// Metric set for the current card size. The painter receives it at construction and again
        /// whenever SetPreferences changes the size.
        /// </summary>
        internal CardPaintMetrics CardPaintMetrics => _cardSize == CardSize.Large ? LARGE_CARD_PAINT_METRICS : SMALL_CARD_PAINT_METRICS;

        /// <summary>
        /// Creates the control with large cards and empty maps. _cardSize is set before the painter
        /// is built because the painter takes CardPaintMetrics, which depends on it. The grid
        /// exists after InitializeComponent but has no data, columns or handlers until Attach runs.
        /// </summary>
        public FxQuoteboardControl(IBuySellButtonFactory buySellButtonFactory, ContextMenuManager contextMenuManager)
        {
            _buySellButtonFactory = buySellButtonFactory;
            _contextMenuManager = contextMenuManager;
            _buyButtonsMap = new Dictionary<int, IBuySellButton>();
            _sellButtonsMap = new Dictionary<int, IBuySellButton>();
            _orderSizePanelsMap = new Dictionary<int, IOrderSizePanel>();
            _imageCache = new ImageCache();
            _cardSize = CardSize.Large;
            _fieldPainter = new FxQuoteboardCardFieldPainter(_imageCache, CardPaintMetrics);
            _toolTipController = new ToolTipController();
            // int.MinValue marks that no mouse press is pending; IsValidRowHandle rejects it,
            // which is how the other methods test for a pending press.
            _focusedCardHandleOnMouseDown = int.MinValue;
            InitializeComponent();
        }

        /// <summary>
        ///     Attaches the control to the supplied data source.
        /// </summary>
        /// <param name="dataSource">Represents the data source that supplies the quoteboard control with data.</param>
        /// <param name="tradingStateSource">Represents the data source that provides the quoteboard control with a trading state.</param>
        public void Attach(IFxQuoteboardDataSource dataSource, IFxQuoteboardTradingStateSource tradingStateSource)
        {
            _dataSource = dataSource;
            _tradingStateSource = tradingStateSource;
            // The grid is bound to the rows first. setupControl then subscribes the view, grid,
            // scroll bar and context menu handlers, and setupColumns builds the card fields and
            // their editors. No buy, sell or order size objects exist until Synchronize runs.
            _gridControl.DataSource = dataSource.Rows;
            setupControl();
            setupColumns();
        }

        /// <summary>
        ///     Updates the quoteboard control by recreating UI cards from the supplied data source.
        /// </summary>
        public void Synchronize()
        {
            _layoutView.RefreshData();

            // The order matters. The view re-reads the rows first so RowCount and handle mapping
            // match the data (the rows list is a plain list that tells no change). New maps are then built reusing existing objects. Old entries that do not
            // appear in the new map with the same key and object are detached and disposed.
            var oldButtonsMap = _buyButtonsMap;
            _buyButtonsMap = createOrUpdateButtons(oldButtonsMap, ButtonType.Buy);
            unsubscribe(oldButtonsMap.Except(_buyButtonsMap));

            oldButtonsMap = _sellButtonsMap;
            _sellButtonsMap = createOrUpdateButtons(oldButtonsMap, ButtonType.Sell);
            unsubscribe(oldButtonsMap.Except(_sellButtonsMap));

            var oldPanelsMaps = _orderSizePanelsMap;
            _orderSizePanelsMap = createOrUpdateOrderSizePanels();
            unsubscribe(oldPanelsMaps.Except(_orderSizePanelsMap));

            // Row handles may now map to other rows and cards may have moved, so the stored hit
            // info is recomputed from its point; the painter and later hover updates use it.
            if (_lastMouseMoveHitInfo != null)
            {
                _lastMouseMoveHitInfo = _layoutView.CalcHitInfo(_lastMouseMoveHitInfo.HitPoint);
            }

            // Hides any tool tip, because its active object names a data-source index that may no
            // longer hold the same symbol.
            _toolTipController.HideHint();
        }

        /// <summary>
        ///     Repaints the quoteboard control.
        /// </summary>
        public void Refresh()
        {
            // Walks every card and every column, pushing only changed data: symbol text, buy and
            // sell quotes and the order size. The price and order properties columns have no live
            // data, so they fall through the switch. The helpers clear the flags they consume
            // through MarkUsed, so a repeat call with no new data sets nothing.
            for (var rowHandle = 0; rowHandle < _layoutView.RowCount; rowHandle++)
            {
                var rowIndex = _layoutView.GetDataSourceRowIndex(rowHandle);
                foreach (LayoutViewColumn column in _layoutView.Columns)
                {
                    switch (column.FieldName)
                    {
                        case SYMBOL_COLUMN_ID:
                            refreshSymbolData(rowIndex, rowHandle);
                            break;
                        case BUY_COLUMN_ID:
                            // Buy and sell data are fetched by the card's data-source index and
                            // handed to refreshButton with the matching map.
                            var buyDataField = _dataSource.GetBuyField(rowIndex);
                            refreshButton(_buyButtonsMap, buyDataField, rowIndex);
                            break;
                        case SELL_COLUMN_ID:
                            var sellDataField = _dataSource.GetSellField(rowIndex);
                            refreshButton(_sellButtonsMap, sellDataField, rowIndex);
                            break;
                        case ORDER_SIZE_COLUMN_ID:
                            refreshOrderSize(rowIndex, rowHandle);
                            break;
                    }
                }
            }
        }

        /// <summary>
        ///     Sets the focus onto the row with specified row index.
        /// </summary>
        /// <param name="dataSourceRowIndex">View data source row index.</param>
        public void SetFocusedRow(int dataSourceRowIndex)
        {
            // Converts the data-source index to a view handle. An index without a card is logged
            // and ignored, leaving focus unchanged.
            var rowHandle = _layoutView.GetRowHandle(dataSourceRowIndex);
            if (!_layoutView.IsValidRowHandle(rowHandle))
            {
                Log.Error("[FxQuoteboardControl.SetFocusedRow] Invalid row handle to focus.");
                return;
            }

            // Focusing through this helper also re-positions every button and panel, because a
            // focus change can change which cards are visible.
            focusRowAndUpdateBounds(rowHandle);
        }

        /// <summary>
        ///     Returns the data source row index of the focused row.
        /// </summary>
        /// <returns>The data source row index of the focused row or null if no row is focused.</returns>
        public int? GetFocusedRowIndex()
        {
            // Returns null when no card is focused, for example when the view holds no rows.
            var rowHandle = _layoutView.FocusedRowHandle;
            if (!_layoutView.IsValidRowHandle(rowHandle))
            {
                return null;
            }

            var result = _layoutView.GetDataSourceRowIndex(rowHandle);
            return result;
        }

        /// <summary>
        ///     Starts editing of symbol name field inside the focused card.
        /// </summary>
        public void StartSymbolEditing()
        {
            // Moves focus to the symbol field of the focused card and opens its editor.
            // onShowingEditor never cancels the symbol column, so this works even when trading is
            // disabled for the card.
            _layoutView.FocusedColumn = _layoutView.Columns[SYMBOL_COLUMN_ID];
            _layoutView.ShowEditor();
        }

        /// <summary>
        ///     Resets to quoteboard control the preferences currently in use.
        /// </summary>
        /// <param name="symbolDisplay">The preference to control how symbols should be displayed.</param>
        /// <param name="cardSize">The preference to control how cards should be displayed.</param>
        /// <param name="isSelectionBeforeTradingRequired">True if trading is allowed only for focused row, otherwise trading is allowed for all rows.</param>
        public void SetPreferences(SymbolDisplay symbolDisplay, CardSize cardSize, bool isSelectionBeforeTradingRequired)
        {
            // The symbol display and selection rule take effect on the next paint and enablement
            // pass. A card size change also swaps metrics, rebuilds every column and editor at the
            // new sizes and recreates all buy, sell and order size objects, because the factory
            // fixes their font size and corner radius at creation.
            _fieldPainter.SymbolDisplay = symbolDisplay;
            _isSelectionBeforeTradingRequired = isSelectionBeforeTradingRequired;
            if (_cardSize != cardSize)
            {
                _cardSize = cardSize;
                _fieldPainter.CardPaintMetrics = CardPaintMetrics;
                setupColumns();
                recreateBuySellButtonsAndOrderSizePanel();
            }

            // Repaints and recomputes enablement for every card, since the selection rule may have
            // changed even when the size did not.
            _layoutView.Invalidate();
            OnTradingAllowanceChanged();
        }

        /// <summary>
        ///     Handles a TradingEnablementChanged event of the current quoteboard.
        /// </summary>
        public void OnTradingEnablementChanged()
        {
            // Forwards the notification to each card's objects. The map indexers throw when an
            // entry is missing, so this handler and the ones after it rely on Synchronize having
            // run since the rows last changed.
            for (var rowHandle = 0; rowHandle < _layoutView.RowCount; rowHandle++)
            {
                var rowIndex = _layoutView.GetDataSourceRowIndex(rowHandle);
                _buyButtonsMap[rowIndex].OnEnablementChanged();
                _sellButtonsMap[rowIndex].OnEnablementChanged();
                _orderSizePanelsMap[rowIndex].OnEnablementChanged();
            }
        }

        /// <summary>
        ///     Handles a TradingAccountChanged event of the current quoteboard.
        /// </summary>
        public void OnTradingAccountChanged()
        {
            for (var rowHandle = 0; rowHandle < _layoutView.RowCount; rowHandle++)
            {
                var rowIndex = _layoutView.GetDataSourceRowIndex(rowHandle);
                // Every object receives the gateway account id of the current trading account from
                // the trading state source.
                _buyButtonsMap[rowIndex].SetAccount(_tradingStateSource.TradingAccountId.GatewayAccountId);
                _sellButtonsMap[rowIndex].SetAccount(_tradingStateSource.TradingAccountId.GatewayAccountId);
                _orderSizePanelsMap[rowIndex].SetAccount(_tradingStateSource.TradingAccountId.GatewayAccountId);
            }
        }

        /// <summary>
        ///     Handles a TradingAllowanceChanged event of the current quoteboard.
        /// </summary>
        public void OnTradingAllowanceChanged()
        {
            // Recomputes enablement of every card's buy, sell and order size objects; see
            // updateTradingAllowance.
            for (var rowHandle = 0; rowHandle < _layoutView.RowCount; rowHandle++)
            {
                updateTradingAllowance(rowHandle);
            }
        }

        /// <summary>
        ///     Handles a TradingPreferencesChanged event of the current quoteboard.
        /// </summary>
        public void OnTradingPreferencesChanged()
        {
            for (var rowHandle = 0; rowHandle < _layoutView.RowCount; rowHandle++)
            {
                var rowIndex = _layoutView.GetDataSourceRowIndex(rowHandle);
                _buyButtonsMap[rowIndex].OnPreferencesChanged();
                _sellButtonsMap[rowIndex].OnPreferencesChanged();
                _orderSizePanelsMap[rowIndex].OnPreferencesChanged();
            }
        }

        #endregion init

        #region events

        /// <summary>
        ///     Occurs when the selected row has changed.
        /// </summary>
        public event EventHandler<EventArgs> FocusedRowChanged;

        /// <summary>
        ///     Occurs when the new symbol have been added to a view data source.
        /// </summary>
        public event EventHandler<EventArgs> RowAdditionRequested;

        /// <summary>
        ///     Occurs when the new symbol should be inserted to the quoteboard.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> InsertNewRowRequested;

        /// <summary>
        ///     Occurs when the specified row of data should be removed from the view data source.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> RowRemovalRequested;

        /// <summary>
        ///     Occurs when the symbol name was entered into the specified view data source row.
        /// </summary>
        public event EventHandler<SymbolEnteredEventArgs> SymbolEntered;

        /// <summary>
        ///     Occurs when the custom price should be reset to the price to market for the specified row of data.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> PriceToMarketRequested;

        /// <summary>
        ///     Occurs when the custom price for the specified row of data should be increased.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> PriceIncreaseRequested;

        /// <summary>
        ///     Occurs when the custom price for the specified row of data should be decreased.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> PriceDecreaseRequested;

        /// <summary>
        ///     Occurs when the order size has changed.
        /// </summary>
        public event EventHandler<OrderSizeChangeRequestedEventArgs> OrderSizeChangeRequested;

        /// <summary>
        ///     Occurs when the order size reset has requested.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> OrderSizeResetRequested;

        /// <summary>
        ///     Occurs when the order has been requested to be placed.
        /// </summary>
        public event EventHandler<OrderPlacementRequestedEventArgs> OrderPlacementRequested;

        /// <summary>
        ///     Occurs when the portfolio dialog has been requested to be opened.
        /// </summary>
        public event EventHandler OpenPortfolioDialogRequested
        {
            // These events keep no handler list here. Adding or removing a handler passes it
            // straight to the context menu manager, which raises the event itself.
            add { _contextMenuManager.OpenPortfolioDialogRequested += value; }
            remove { _contextMenuManager.OpenPortfolioDialogRequested -= value; }
        }

        /// <summary>
        ///     Occurs when the trading preferences dialog has been requested to be opened.
        /// </summary>
        public event EventHandler OpenTradingPreferencesDialogRequested
        {
            add { _contextMenuManager.OpenTradingPreferencesDialogRequested += value; }
            remove { _contextMenuManager.OpenTradingPreferencesDialogRequested -= value; }
        }

        /// <summary>
        ///     Occurs when a new portfolio has been requested to be created.
        /// </summary>
        public event EventHandler CreateNewPortfolioRequested
        {
            add { _contextMenuManager.CreateNewPortfolioRequested += value; }
            remove { _contextMenuManager.CreateNewPortfolioRequested -= value; }
        }

        /// <summary>
        ///     Occurs when a existing portfolio has been requested to be opened.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OpenPortfolioRequested
        {
            add { _contextMenuManager.OpenPortfolioRequested += value; }
            remove { _contextMenuManager.OpenPortfolioRequested -= value; }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Supplies the unbound symbol column's value from the data source for the list row being
        /// read. Set requests, including those from SetRowCellValue in refreshSymbolData, are
        /// ignored here, so typed symbols take effect only through SymbolEntered.
        /// </summary>
        private void onCustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            if (e.IsGetData && e.Column.FieldName == SYMBOL_COLUMN_ID)
            {
                var dataField = _dataSource.GetSymbolField(e.ListSourceRowIndex);
                e.Value = dataField.Data;
            }
        }

        /// <summary>
        /// Custom draws each card field. Invalid handles fall back to the grid's default drawing.
        /// Fields outside the region being repainted are marked handled, so nothing is drawn for
        /// them.
        /// </summary>
        private void onCustomDrawCardFieldValue(object sender, RowCellCustomDrawEventArgs e)
        {
            if (!_layoutView.IsValidRowHandle(e.RowHandle))
            {
                return;
            }

            // Skip drawing of invisible cards
            if (!_gridControl.InvalidatedRegion.IsVisible(e.Bounds))
            {
                e.Handled = true;
                return;
            }

            // One painter serves all cards, so it is updated before every field with the hover hit
            // info, the card's enablement and the focused handle. Buy, sell and order size fields
            // are painted by their own objects; the painter draws the rest.
            var isTradingAllowed = !areControlsDisabled(e.RowHandle);
            _fieldPainter.Update(_lastMouseMoveHitInfo, isTradingAllowed, _layoutView.FocusedRowHandle);
            switch (e.Column.FieldName)
            {
                case SYMBOL_COLUMN_ID:
                    _fieldPainter.DrawSymbolField(e);
                    break;
                case PRICE_UP_COLUMN_ID:
                    _fieldPainter.DrawPriceAdjustField(e, true);
                    break;
                case PRICE_DOWN_COLUMN_ID:
                    _fieldPainter.DrawPriceAdjustField(e, false);
                    break;
                case BUY_COLUMN_ID:
                    drawBuySellButtonField(_buyButtonsMap, e);
                    break;
                case SELL_COLUMN_ID:
                    drawBuySellButtonField(_sellButtonsMap, e);
                    break;
                case ORDER_SIZE_COLUMN_ID:
                    drawOrderSizePanelField(e);
                    break;
                case ORDER_PROPERTIES_COLUMN_ID:
                    _fieldPainter.DrawOrderPropertiesField(e);
                    break;
            }
        }

        /// <summary>
        /// Paints a card's buy or sell object into the grid's graphics; the object already holds
        /// its bounds in grid coordinates. When the map has no entry for the card, e.Handled stays
        /// false and the grid draws the field itself.
        /// </summary>
        private void drawBuySellButtonField(IDictionary<int, IBuySellButton> buttonsMap, RowCellCustomDrawEventArgs e)
        {
            var rowIndex = _layoutView.GetDataSourceRowIndex(e.RowHandle);
            IBuySellButton button;
            if (!buttonsMap.TryGetValue(rowIndex, out button))
            {
                return;
            }

            button.Paint(e.Graphics);
            e.Handled = true;
        }

        private void drawOrderSizePanelField(RowCellCustomDrawEventArgs e)
        {
            var rowIndex = _layoutView.GetDataSourceRowIndex(e.RowHandle);
            IOrderSizePanel panel;
            if (!_orderSizePanelsMap.TryGetValue(rowIndex, out panel))
            {
                return;
            }

            panel.Paint(e.Graphics);
            e.Handled = true;
        }

        /// <summary>
        /// Buttons and panels are positioned in absolute grid coordinates, so a resize that moves
        /// cards must move them too.
        /// </summary>
        private void onResize(object sender, EventArgs e)
        {
            updateBounds();
        }

        /// <summary>
        /// Configures the view as a multi-row card grid with no sorting, filtering, find panel,
        /// header mode buttons or card captions, then subscribes every handler the control uses.
        /// Dispose unsubscribes the same set.
        /// </summary>
        private void setupControl()
        {
            // UserLookAndFeel.Default is application wide, so this flat style reaches every
            // DevExpress control that uses the default look and feel, not only this one.
            UserLookAndFeel.Default.SetFlatStyle();

            _layoutView.CardVertInterval = 0;
            _layoutView.CardHorzInterval = 0;

            var valuesCardAppearance = _layoutView.Appearance;

            valuesCardAppearance.FieldValue.TextOptions.HAlignment = HorzAlignment.Center;
            valuesCardAppearance.FieldValue.BorderColor = FIELD_BORDER_COLOR;
            valuesCardAppearance.FieldValue.BackColor = FIELD_BACK_COLOR;
            valuesCardAppearance.FieldValue.ForeColor = FIELD_FORE_COLOR;
            valuesCardAppearance.FieldEditingValue.BorderColor = FIELD_EDIT_BORDER_COLOR;

            // Transparent card and caption backgrounds leave the visible card appearance to the
            // custom draw and style handlers.
            valuesCardAppearance.Card.BackColor = Color.Transparent;
            valuesCardAppearance.CardCaption.BackColor = Color.Transparent;
            valuesCardAppearance.FocusedCardCaption.BackColor = Color.Transparent;
            valuesCardAppearance.SelectedCardCaption.BackColor = Color.Transparent;
            valuesCardAppearance.SelectionFrame.BackColor = Color.Transparent;

            _layoutView.OptionsCustomization.AllowSort = false;
            _layoutView.OptionsCustomization.AllowFilter = false;
            _layoutView.OptionsView.AllowHotTrackFields = false;
            _layoutView.OptionsView.ContentAlignment = ContentAlignment.TopLeft;
            _layoutView.OptionsView.FocusRectStyle = FocusRectStyle.None;
            _layoutView.OptionsView.ShowCardCaption = false;
            _layoutView.OptionsView.ShowHeaderPanel = false;
            _layoutView.OptionsView.ViewMode = LayoutViewMode.MultiRow;
            _layoutView.OptionsMultiRecordMode.MultiRowScrollBarOrientation = ScrollBarOrientation.Vertical;
            _layoutView.OptionsBehavior.ScrollVisibility = ScrollVisibility.Auto;
            _layoutView.OptionsMultiRecordMode.StretchCardToViewHeight = false;
            _layoutView.OptionsMultiRecordMode.StretchCardToViewWidth = false;

            _layoutView.OptionsFind.AllowFindPanel = false;

            _layoutView.OptionsHeaderPanel.EnableSingleModeButton = false;
            _layoutView.OptionsHeaderPanel.EnableRowModeButton = false;
            _layoutView.OptionsHeaderPanel.EnableColumnModeButton = false;
            _layoutView.OptionsHeaderPanel.EnableMultiRowModeButton = false;
            _layoutView.OptionsHeaderPanel.EnableMultiColumnModeButton = false;
            _layoutView.OptionsHeaderPanel.EnableCarouselModeButton = false;

            _layoutView.CustomUnboundColumnData += onCustomUnboundColumnData;
            _layoutView.CustomDrawCardFieldValue += onCustomDrawCardFieldValue;
            _layoutView.VisibleRecordIndexChanged += onVisibleRecordIndexChanged;
            _layoutView.FocusedRowChanged += onFocusedRowChanged;
            _layoutView.CustomFieldValueStyle += onCustomFieldValueStyle;
            _layoutView.CustomCardStyle += onCustomCardStyle;
            _layoutView.ShowingEditor += onShowingEditor;
            _layoutView.ShowingEditorByMouse += onShowingEditorByMouse;

            // Tool tips are produced on demand by onToolTipGetActiveObjectInfo rather than set per
            // field.
            _toolTipController.GetActiveObjectInfo += onToolTipGetActiveObjectInfo;
            _toolTipController.Appearance.BackColor = TOOL_TIP_BACK_COLOR;
            _toolTipController.Appearance.ForeColor = Color.Black;
            _toolTipController.Appearance.BorderColor = Color.Black;
            _toolTipController.ToolTipStyle = ToolTipStyle.Windows7;
            _toolTipController.ShowShadow = false;
            _gridControl.ToolTipController = _toolTipController;

            _gridControl.MouseDown += onMouseDown;
            _gridControl.MouseUp += onMouseUp;
            _gridControl.MouseMove += onMouseMove;
            _gridControl.MouseLeave += onMouseLeave;
            _gridControl.MouseWheel += onMouseWheel;
            _gridControl.KeyDown += onKeyDown;
            _gridControl.ProcessGridKey += onProcessGridKey;
            _gridControl.KeyPress += onKeyPress;
            _gridControl.Resize += onResize;
            // The layout view's vertical scroll bar is a child of the grid. Scrolling moves cards,
            // so its value changes re-position the buttons and panels. If it is not found, the
            // error is logged and only resize and focus changes update bounds.
            _scrollBar = getVScrollBar();
            if (_scrollBar != null)
            {
                _scrollBar.ValueChanged += onVScrollBarValueChanged;
            }

            // Row commands from the context menu are handled here. The portfolio commands reach
            // subscribers directly through the forwarded events.
            _contextMenuManager.AddNewRowRequested += onAddNewSymbolRequested;
            _contextMenuManager.InsertNewRowRequested += onInsertNewSymbolRequested;
            _contextMenuManager.ModifySymbolRequested += onModifySymbolRequested;
            _contextMenuManager.DeleteRowRequested += onDeleteSymbolRequested;
        }

        /// <summary>
        /// Shows a tool tip only over a symbol field. The active object is the pair of data-source
        /// index and symbol column id, so moving within the same field returns the existing info
        /// without rebuilding it. A new field gets the symbol's long description, followed by the
        /// not-tradable text when the symbol is resolved, trading is connected and the row may not
        /// trade.
        /// </summary>
        private void onToolTipGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            var hitInfo = _layoutView.CalcHitInfo(e.ControlMousePosition);
            if (!hitInfo.InField || hitInfo.Column.FieldName != SYMBOL_COLUMN_ID)
            {
                return;
            }

            var rowIndex = _layoutView.GetDataSourceRowIndex(hitInfo.RowHandle);
            var symbolDataField = _dataSource.GetSymbolField(rowIndex);
            var toolTipObject = new TypedPair<int, string>(rowIndex, SYMBOL_COLUMN_ID);
            if (_toolTipController.ActiveObjectInfo == null || !Equals(toolTipObject, _toolTipController.ActiveObjectInfo.Object))
            {
                var rejectTooltip = symbolDataField.Data.ResolutionState == ResolutionState.Resolved &&
                    !_tradingStateSource.IsTradingDisconnected() && !_tradingStateSource.IsTradingAllowed(rowIndex)
                    ? Resources.NotTradableSymbolText
                    : string.Empty;
                var tooltipText = symbolDataField.Data.LongDescription + rejectTooltip;
                e.Info = new ToolTipControlInfo(toolTipObject, tooltipText);
            }
            else
            {
                e.Info = _toolTipController.ActiveObjectInfo;
            }
        }

        /// <summary>
        /// Context menu add: appends a card through addCard, which focuses it and its symbol
        /// column, then opens the symbol editor.
        /// </summary>
        private void onAddNewSymbolRequested(object sender, EventArgs e)
        {
            addCard();
            StartSymbolEditing();
        }

        /// <summary>
        /// Context menu insert, accepted only for the focused card. Subscribers insert the new row,
        /// and the card at the next index (e.Data + 1) is then focused and opened for symbol entry.
        /// If that index has no card, the error is logged and focus stays where it was.
        /// </summary>
        private void onInsertNewSymbolRequested(object sender, DataEventArgs<int> e)
        {
            if (!isRowIndexValid(e.Data))
            {
                Log.Warn("[FxQuoteboardControl.onInsertNewSymbolRequested] Context menu command row index is invalid. Command aborted.");
                return;
            }

            EventsHelper.InvokeEventHandler(InsertNewRowRequested, this, e);

            var insertedRowHandle = _layoutView.GetRowHandle(e.Data + 1);
            if (!_layoutView.IsValidRowHandle(insertedRowHandle))
            {
                Log.Error("[FxQuoteboardControl.onInsertNewSymbolRequested] Inserted row handle is incorrect.");
                return;
            }

            focusRowAndUpdateBounds(insertedRowHandle);
            StartSymbolEditing();
        }

        /// <summary>
        /// Context menu modify: accepted only for the focused card, whose symbol editor is then
        /// opened.
        /// </summary>
        private void onModifySymbolRequested(object sender, DataEventArgs<int> e)
        {
            if (!isRowIndexValid(e.Data))
            {
                Log.Warn("[FxQuoteboardControl.onModifySymbolRequested] Context menu command row index is invalid. Command aborted.");
                return;
            }

            StartSymbolEditing();
        }

        /// <summary>
        /// Context menu delete: accepted only for the focused card, which is then removed through
        /// removeCard.
        /// </summary>
        private void onDeleteSymbolRequested(object sender, DataEventArgs<int> e)
        {
            if (!isRowIndexValid(e.Data))
            {
                Log.Warn("[FxQuoteboardControl.onDeleteSymbolRequested] Context menu command row index is invalid. Command aborted.");
                return;
            }

            removeCard(e.Data);
        }

        /// <summary>
        /// True only when a card is focused and its data-source index equals the given one. The
        /// context menu commands use this to reject a command whose row is no longer the focused
        /// card.
        /// </summary>
        private bool isRowIndexValid(int dataSourceRowIndex)
        {
            if (!_layoutView.IsValidRowHandle(_layoutView.FocusedRowHandle))
            {
                return false;
            }

            var focusedRowIndex = _layoutView.GetDataSourceRowIndex(_layoutView.FocusedRowHandle);
            return focusedRowIndex == dataSourceRowIndex;
        }

        private void onFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            if (!isRowIndexValid(e.FocusedRowHandle))
            {
                return;
            }

            // Raised with empty args; the new focus can be read through GetFocusedRowIndex.
            EventsHelper.InvokeEventHandler(FocusedRowChanged, this, EventArgs.Empty);

            // Enablement depends on focus only when selection before trading is required. During a
            // mouse press, the card focused at mouse down still governs, so the update is left to
            // resetFocusedCardOnMouseDown. Otherwise the cards losing and gaining focus are
            // updated now, and hover is re-sent so a button under the pointer shows its new state.
            if (!_isSelectionBeforeTradingRequired || _layoutView.IsValidRowHandle(_focusedCardHandleOnMouseDown))
            {
                return;
            }
            updateTradingAllowance(e.PrevFocusedRowHandle);
            updateTradingAllowance(e.FocusedRowHandle);
            if (_lastMouseMoveHitInfo != null)
            {
                updateButtonsMouseHover(_lastMouseMoveHitInfo.HitPoint, _lastMouseMoveHitInfo);
            }
        }

        /// <summary>
        /// Gives the focused card's symbol field the dark focused colours. Other cards keep the
        /// light appearance set in createAndLayoutSymbolColumn.
        /// </summary>
        private void onCustomFieldValueStyle(object sender, LayoutViewFieldValueStyleEventArgs e)
        {
            if (e.RowHandle == _layoutView.FocusedRowHandle && e.Column.FieldName == SYMBOL_COLUMN_ID)
            {
                e.Appearance.ForeColor = SYMBOL_FIELD_FOCUSED_TOP_LEFT_FORE_COLOR;
                e.Appearance.BackColor = SYMBOL_FIELD_FOCUSED_BACK_COLOR;
            }
        }

        /// <summary>
        /// Every card gets the same border colour, whether focused or not.
        /// </summary>
        private void onCustomCardStyle(object sender, LayoutViewCardStyleEventArgs e)
        {
            e.Appearance.BorderColor = CARD_BORDER_COLOR;
        }

        /// <summary>
        /// The symbol editor may always open. Any other editor (price up, price down, order
        /// properties) is cancelled when the focused card's controls are disabled.
        /// </summary>
        private void onShowingEditor(object sender, CancelEventArgs e)
        {
            if (isSymbolColumn(_layoutView.FocusedColumn))
            {
                return;
            }

            e.Cancel = areControlsDisabled(_layoutView.FocusedRowHandle);
        }

        /// <summary>
        /// Opening the symbol editor by mouse needs the left double click recorded in onMouseDown,
        /// so a single click on the symbol field only focuses the card. Other columns are not
        /// restricted here.
        /// </summary>
        private void onShowingEditorByMouse(object sender, CancelEventArgs e)
        {
            if (isSymbolColumn(_layoutView.FocusedColumn))
            {
                e.Cancel = !_canShowSymbolEditorByMouse;
            }
        }

        /// <summary>
        /// True when the trading state source says the row may not trade, or when the selection
        /// rule excludes it. Unlike isTradingAllowed, a disconnected trading state does not enable
        /// these controls. An invalid handle is logged and treated as not disabled.
        /// </summary>
        private bool areControlsDisabled(int rowHandle)
        {
            if (!_layoutView.IsValidRowHandle(rowHandle))
            {
                Log.Error("[FxQuoteboardControl.areControlsDisabled] Invalid focused row handle.");
                return false;
            }

            var rowIndex = _layoutView.GetDataSourceRowIndex(rowHandle);
            return !_tradingStateSource.IsTradingAllowed(rowIndex) || !isTradingAllowedByPreference(rowHandle);
        }

        /// <summary>
        /// Enablement for buy and sell objects: the row must be tradable or trading must be
        /// disconnected, and the selection rule must pass. For example, with trading disconnected
        /// and no selection rule, a non-tradable row still gets enabled buttons, while its order
        /// size panel, gated by areControlsDisabled, is disabled. An invalid handle gives false.
        /// </summary>
        private bool isTradingAllowed(int rowHandle)
        {
            if (!_layoutView.IsValidRowHandle(rowHandle))
            {
                Log.Error("[FxQuoteboardControl.isTradingAllowed] Invalid focused row handle.");
                return false;
            }

            var rowIndex = _layoutView.GetDataSourceRowIndex(rowHandle);
            return (_tradingStateSource.IsTradingDisconnected() || _tradingStateSource.IsTradingAllowed(rowIndex)) && isTradingAllowedByPreference(rowHandle);
        }

        /// <summary>
        /// Passes every card when the selection rule is off. Otherwise only the reference card
        /// passes: the card focused at mouse down while a press is pending, else the focused card.
        /// Example: card 2 is focused and a press on card 5 moves focus there, yet card 2 stays the
        /// reference until mouse up, so that press does not find card 5's buttons enabled.
        /// </summary>
        private bool isTradingAllowedByPreference(int rowHandle)
        {
            var focusedCardHandle = _layoutView.IsValidRowHandle(_focusedCardHandleOnMouseDown)
                ? _focusedCardHandleOnMouseDown
                : _layoutView.FocusedRowHandle;
            return !_isSelectionBeforeTradingRequired || rowHandle == focusedCardHandle;
        }

        /// <summary>
        /// Returns the first child of the grid that is a DevExpress VScrollBar, or logs an error
        /// and returns null when there is none.
        /// </summary>
        private VScrollBar getVScrollBar()
        {
            foreach (var control in _gridControl.Controls)
            {
                var scrollBar = control as VScrollBar;
                if (scrollBar != null)
                {
                    return scrollBar;
                }
            }

            Log.Error("[FxQuoteboardControl.getVScrollBar] Vertical scroll bar wasn't found.");
            return null;
        }

        private void onVScrollBarValueChanged(object sender, EventArgs e)
        {
            updateBounds();
        }

        /// <summary>
        /// Keeps the scroll bar's value equal to the view's first visible record index whenever
        /// that index changes.
        /// </summary>
        private void onVisibleRecordIndexChanged(object sender, LayoutViewVisibleRecordIndexChangedEventArgs e)
        {
            if (_scrollBar == null)
            {
                return;
            }

            _scrollBar.Value = e.VisibleRecordIndex;
        }

        /// <summary>
        /// Key handling on the grid. The key value is stored for tryActivateAppropriateEditor.
        /// Escape and Home reset the focused card's price to market, Ctrl+A adds a card and Delete
        /// removes one. Any key pressed with Ctrl, Shift or Alt is marked handled.
        /// </summary>
        private void onKeyDown(object sender, KeyEventArgs e)
        {
            _lastKeyCode = e.KeyValue;
            if (processResetCustomPrice(e.KeyCode))
            {
                e.Handled = true;
                return;
            }

            if (processAddRemoveCard(e.KeyCode, e.Control) || e.Modifiers != Keys.None)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Navigation keys reaching the view. End is always swallowed, and Page Down, Page Up, Left
        /// and Right are swallowed while the order size input is open. With the focused card
        /// disabled, Up and Down are swallowed and other keys pass through. Otherwise Up and Down
        /// raise price increase and decrease, and Left and Right move between cards.
        /// </summary>
        private void onProcessGridKey(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.End)
            {
                e.Handled = true;
                return;
            }

            if (e.KeyCode == Keys.Next || e.KeyCode == Keys.Prior || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                if (isOrderSizeInputOpened())
                {
                    e.Handled = true;
                    return;
                }
            }

            var controlsDisabled = areControlsDisabled(_layoutView.FocusedRowHandle);
            if (controlsDisabled)
            {
                e.Handled = e.KeyCode == Keys.Up || e.KeyCode == Keys.Down;
                return;
            }

            if (e.KeyCode == Keys.Up)
            {
                riseCardEvent(PriceIncreaseRequested);
                e.Handled = true;
                return;
            }

            if (e.KeyCode == Keys.Down)
            {
                riseCardEvent(PriceDecreaseRequested);
                e.Handled = true;
                return;
            }

            e.Handled = processCardNavigation(e.KeyCode);
        }

        /// <summary>
        /// Typing on the grid itself routes the character to the order size panel or to the symbol
        /// editor.
        /// </summary>
        private void onKeyPress(object sender, KeyPressEventArgs e)
        {
            tryActivateAppropriateEditor(e);
        }

        /// <summary>
        /// Escape and Home request that the focused card's custom price return to market. These
        /// keys return true even when no card is focused, so they are consumed either way.
        /// </summary>
        private bool processResetCustomPrice(Keys keyCode)
        {
            switch (keyCode)
            {
                case Keys.Escape:
                case Keys.Home:
                    if (!_layoutView.IsValidRowHandle(_layoutView.FocusedRowHandle))
                    {
                        Log.Error("[FxQuoteboardControl.processResetCustomPrice] Invalid focused row handle during reseting custom price.");
                        return true;
                    }

                    var dataSourceRowIndex = _layoutView.GetDataSourceRowIndex(_layoutView.FocusedRowHandle);
                    EventsHelper.InvokeEventHandler(PriceToMarketRequested, this, new DataEventArgs<int>(dataSourceRowIndex));
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the key was consumed. Ctrl+A adds a card, unless the order size input
        /// is open, in which case it is consumed without adding. Delete removes the focused card,
        /// or is simply consumed when none is focused.
        /// </summary>
        private bool processAddRemoveCard(Keys keyCode, bool isControlKey)
        {
            if (isControlKey && keyCode == Keys.A)
            {
                if (isOrderSizeInputOpened())
                {
                    return true;
                }

                addCard();
                return true;
            }

            if (keyCode == Keys.Delete)
            {
                if (!_layoutView.IsValidRowHandle(_layoutView.FocusedRowHandle))
                {
                    return true;
                }

                var dataSourceRowIndex = _layoutView.GetDataSourceRowIndex(_layoutView.FocusedRowHandle);
                removeCard(dataSourceRowIndex);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Subscribers remove the row during the event. If the last card was focused, the focused
        /// handle now equals RowCount, so focus moves back one: with 3 cards and handle 2 focused,
        /// removal leaves RowCount 2 and focus moves to handle 1. FocusedRowChanged is raised in
        /// every case, since the removed card was the focused one.
        /// </summary>
        private void removeCard(int rowIndex)
        {
            EventsHelper.InvokeEventHandler(RowRemovalRequested, this, new DataEventArgs<int>(rowIndex));
            if (_layoutView.FocusedRowHandle == _layoutView.RowCount)
            {
                focusRowAndUpdateBounds(_layoutView.FocusedRowHandle - 1);
            }

            EventsHelper.InvokeEventHandler(FocusedRowChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Subscribers append the row during the event. The last card is then focused, on the
        /// expectation that the new row sits at the end, and its symbol column is focused so typing
        /// goes there.
        /// </summary>
        private void addCard()
        {
            EventsHelper.InvokeEventHandler(RowAdditionRequested, this, EventArgs.Empty);
            focusRowAndUpdateBounds(_layoutView.RowCount - 1);

            _layoutView.FocusedColumn = _layoutView.Columns[SYMBOL_COLUMN_ID];
        }

        /// <summary>
        /// Left and Right move focus to the previous or next card, and are consumed even at either
        /// end. While the symbol editor is open, they return false so the caret moves in the text
        /// instead.
        /// </summary>
        private bool processCardNavigation(Keys key)
        {
            switch (key)
            {
                case Keys.Left:
                case Keys.Right:
                    if (_layoutView.ActiveEditor != null && isSymbolColumn(_layoutView.FocusedColumn))
                    {
                        return false;
                    }

                    var nextRowIndex = key == Keys.Left ? _layoutView.FocusedRowHandle - 1 : _layoutView.FocusedRowHandle + 1;
                    if (_layoutView.IsValidRowHandle(nextRowIndex))
                    {
                        focusRowAndUpdateBounds(nextRowIndex);
                    }

                    return true;
            }

            return false;
        }

        /// <summary>
        /// Sets focus, then re-positions all buttons and panels, because a focus change can change
        /// which cards are visible.
        /// </summary>
        private void focusRowAndUpdateBounds(int rowHandle)
        {
            _layoutView.FocusedRowHandle = rowHandle;
            updateBounds();
        }

        /// <summary>
        /// Recomputes bounds for every buy, sell and order size object. Objects whose cards are not
        /// visible get the off-screen default bounds.
        /// </summary>
        private void updateBounds()
        {
            updateButtonsBounds();
            updateOrderSizePanelsBounds();
        }

        private void updateButtonsBounds()
        {
            foreach (var buyButtonEntry in _buyButtonsMap)
            {
                updateButtonBounds(buyButtonEntry.Key, ButtonType.Buy, buyButtonEntry.Value);
            }

            foreach (var sellButtonEntry in _sellButtonsMap)
            {
                updateButtonBounds(sellButtonEntry.Key, ButtonType.Sell, sellButtonEntry.Value);
            }
        }

        /// <summary>
        /// Converts the map key to a view handle and asks for that card's field rectangle.
        /// </summary>
        private void updateButtonBounds(int rowIndex, ButtonType buttonType, IBuySellButton button)
        {
            var rowHandle = _layoutView.GetRowHandle(rowIndex);
            var bounds = getBuySellButtonBounds(rowHandle, buttonType);
            button.SetBounds(bounds);
        }

        private void updateOrderSizePanelsBounds()
        {
            foreach (var panelEntry in _orderSizePanelsMap)
            {
                var rowHandle = _layoutView.GetRowHandle(panelEntry.Key);
                var bounds = getOrderSizePanelBounds(rowHandle);
                panelEntry.Value.SetBounds(bounds);
            }
        }

        /// <summary>
        /// The wheel changes the focused card's price instead of scrolling. A hidden focused card
        /// is first scrolled into view. When the card is disabled, the event is marked handled so
        /// the wheel does nothing. Otherwise a positive delta raises a price increase and a
        /// negative one a decrease, and a zero delta is left to the grid.
        /// </summary>
        private void onMouseWheel(object sender, MouseEventArgs e)
        {
            if (!_layoutView.IsValidRowHandle(_layoutView.FocusedRowHandle))
            {
                Log.Error("[FxQuoteboardControl.riseCardEvent] Invalid focused row handle during working with the card.");
                return;
            }

            if (!_layoutView.IsCardVisible(_layoutView.FocusedRowHandle))
            {
                _layoutView.VisibleRecordIndex = _layoutView.FocusedRowHandle;
            }

            // The DevExpress grid passes DXMouseEventArgs, which carries the Handled flag used
            // below.
            var args = (DXMouseEventArgs)e;

            var controlsDisabled = areControlsDisabled(_layoutView.FocusedRowHandle);
            if (controlsDisabled)
            {
                args.Handled = true;
                return;
            }

            var delta = args.Delta;
            if (delta > 0)
            {
                riseCardEvent(PriceIncreaseRequested);
                args.Handled = true;
            }
            else if (delta < 0)
            {
                riseCardEvent(PriceDecreaseRequested);
                args.Handled = true;
            }
        }

        /// <summary>
        /// The symbol double-click flag is set even for presses outside cards. For a press on a
        /// card, the current focused handle is kept for the selection rule until mouse up or leave.
        /// Left presses go to the order size panel or to the buy or sell object under the pointer,
        /// and a right press on a buy or sell field resets that card's price to market.
        /// </summary>
        private void onMouseDown(object sender, MouseEventArgs e)
        {
            var hitInfo = _layoutView.CalcHitInfo(e.Location);
            _canShowSymbolEditorByMouse = canShowSymbolEditorByMouse(hitInfo, e);
            if (!_layoutView.IsValidRowHandle(hitInfo.RowHandle))
            {
                return;
            }

            _focusedCardHandleOnMouseDown = _layoutView.FocusedRowHandle;
            var dataSourceRowIndex = _layoutView.GetDataSourceRowIndex(hitInfo.RowHandle);
            if (isOrderSizeColumn(hitInfo.Column) && e.Button == MouseButtons.Left)
            {
                var panel = _orderSizePanelsMap[dataSourceRowIndex];
                panel.OnMouseLeftButtonDown();
                return;
            }

            if (isBuySellColumn(hitInfo.Column))
            {
                if (e.Button == MouseButtons.Left)
                {
                    var button = hitInfo.Column.FieldName == BUY_COLUMN_ID ? _buyButtonsMap[dataSourceRowIndex] : _sellButtonsMap[dataSourceRowIndex];
                    button.OnMouseLeftButtonDown();
                }
                else if (e.Button == MouseButtons.Right)
                {
                    EventsHelper.InvokeEventHandler(PriceToMarketRequested, this, new DataEventArgs<int>(dataSourceRowIndex));
                }
            }
        }

        /// <summary>
        /// True only for a left double click (two clicks) on the symbol field.
        /// </summary>
        private static bool canShowSymbolEditorByMouse(LayoutViewHitInfo hitInfo, MouseEventArgs e)
        {
            return isSymbolColumn(hitInfo.Column) && e.Button == MouseButtons.Left && e.Clicks == 2;
        }

        /// <summary>
        /// Ends a pending press first, so enablement is settled before the release is handled. A
        /// right release opens the context menu for the point. A left release goes to the order
        /// size panel or the buy or sell object under the pointer, which may belong to a different
        /// card than the press.
        /// </summary>
        private void onMouseUp(object sender, MouseEventArgs e)
        {
            resetFocusedCardOnMouseDown(e.Location);
            if (e.Button == MouseButtons.Right)
            {
                openContextMenu(e.Location);
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                var hitInfo = _layoutView.CalcHitInfo(e.Location);
                if (!_layoutView.IsValidRowHandle(hitInfo.RowHandle))
                {
                    return;
                }

                var dataSourceRowIndex = _layoutView.GetDataSourceRowIndex(hitInfo.RowHandle);
                if (isOrderSizeColumn(hitInfo.Column))
                {
                    var panel = _orderSizePanelsMap[dataSourceRowIndex];
                    panel.OnMouseLeftButtonUp();
                    return;
                }

                if (isBuySellColumn(hitInfo.Column))
                {
                    var button = hitInfo.Column.FieldName == BUY_COLUMN_ID ? _buyButtonsMap[dataSourceRowIndex] : _sellButtonsMap[dataSourceRowIndex];
                    button.OnMouseLeftButtonUp();
                }
            }
        }

        /// <summary>
        /// Clears the pending press. If focus moved during the press, enablement is recomputed for
        /// every card and the previously and newly focused cards are repainted. When a point is
        /// given, the object under it also gets a fresh hover so it shows the new state; a null
        /// point, as on mouse leave, skips that step.
        /// </summary>
        private void resetFocusedCardOnMouseDown(Point? location)
        {
            if (!_layoutView.IsValidRowHandle(_focusedCardHandleOnMouseDown))
            {
                return;
            }

            var rowHandleToReset = _focusedCardHandleOnMouseDown;
            _focusedCardHandleOnMouseDown = int.MinValue;
            if (rowHandleToReset == _layoutView.FocusedRowHandle)
            {
                return;
            }

            OnTradingAllowanceChanged();
            _layoutView.InvalidateCard(rowHandleToReset);
            _layoutView.InvalidateCard(_layoutView.FocusedRowHandle);
            if (location.HasValue)
            {
                var hitInfo = _layoutView.CalcHitInfo(location.Value);
                updateButtonsMouseHover(location.Value, hitInfo);
            }
        }

        /// <summary>
        /// When the card or column has changed since the previous move, sends OnMouseLeave to the
        /// buy, sell or order size object the pointer just left. It then stores the new hit info
        /// and sends a hover to the object now under the pointer.
        /// </summary>
        private void onMouseMove(object sender, MouseEventArgs e)
        {
            var hitInfo = _layoutView.CalcHitInfo(e.Location);
            if (_lastMouseMoveHitInfo != null && _layoutView.IsValidRowHandle(_lastMouseMoveHitInfo.RowHandle))
            {
                if (isBuySellColumn(_lastMouseMoveHitInfo.Column) || isOrderSizeColumn(_lastMouseMoveHitInfo.Column))
                {
                    if (_lastMouseMoveHitInfo.RowHandle != hitInfo.RowHandle || _lastMouseMoveHitInfo.Column != hitInfo.Column)
                    {
                        processColumnMouseLeave(_lastMouseMoveHitInfo.RowHandle, _lastMouseMoveHitInfo.Column);
                    }
                }
            }

            _lastMouseMoveHitInfo = hitInfo;
            updateButtonsMouseHover(e.Location, hitInfo);
        }

        /// <summary>
        /// Hover goes to at most one object: the order size panel, or the buy or sell object, of
        /// the card and column under the point. Other fields and blank areas get nothing.
        /// </summary>
        private void updateButtonsMouseHover(Point location, LayoutViewHitInfo hitInfo)
        {
            if (!_layoutView.IsValidRowHandle(hitInfo.RowHandle))
            {
                return;
            }

            var dataSourceRowIndex = _layoutView.GetDataSourceRowIndex(hitInfo.RowHandle);
            if (isOrderSizeColumn(hitInfo.Column))
            {
                var panel = _orderSizePanelsMap[dataSourceRowIndex];
                panel.OnMouseHover(location);
                return;
            }

            if (isBuySellColumn(hitInfo.Column))
            {
                var button = hitInfo.Column.FieldName == BUY_COLUMN_ID ? _buyButtonsMap[dataSourceRowIndex] : _sellButtonsMap[dataSourceRowIndex];
                button.OnMouseHover(location);
            }
        }

        /// <summary>
        /// Leaving the grid ends a pending press without a hover update and tells the object under
        /// the last position that the pointer left. It then clears the stored hit info, so painting
        /// and new objects see no hover.
        /// </summary>
        private void onMouseLeave(object sender, EventArgs e)
        {
            resetFocusedCardOnMouseDown(null);
            if (_lastMouseMoveHitInfo != null && _layoutView.IsValidRowHandle(_lastMouseMoveHitInfo.RowHandle))
            {
                if (isBuySellColumn(_lastMouseMoveHitInfo.Column) || isOrderSizeColumn(_lastMouseMoveHitInfo.Column))
                {
                    processColumnMouseLeave(_lastMouseMoveHitInfo.RowHandle, _lastMouseMoveHitInfo.Column);
                }
            }

            _lastMouseMoveHitInfo = null;
        }

        /// <summary>
        /// Sends OnMouseLeave to the buy, sell or order size object of the given card and column.
        /// </summary>
        private void processColumnMouseLeave(int rowHandle, GridColumn column)
        {
            var dataSourceRowIndex = _layoutView.GetDataSourceRowIndex(rowHandle);
            if (isBuySellColumn(column))
            {
                var button = column.FieldName == BUY_COLUMN_ID ? _buyButtonsMap[dataSourceRowIndex] : _sellButtonsMap[dataSourceRowIndex];
                button.OnMouseLeave();
                return;
            }

            if (isOrderSizeColumn(column))
            {
                var panel = _orderSizePanelsMap[dataSourceRowIndex];
                panel.OnMouseLeave();
            }
        }

        /// <summary>
        /// A null column, as for hits outside a field, never matches any of these tests.
        /// </summary>
        private static bool isBuySellColumn(GridColumn column)
        {
            if (column == null)
            {
                return false;
            }

            return column.FieldName == BUY_COLUMN_ID || column.FieldName == SELL_COLUMN_ID;
        }

        private static bool isOrderSizeColumn(GridColumn column)
        {
            return column != null && column.FieldName == ORDER_SIZE_COLUMN_ID;
        }

        private static bool isSymbolColumn(GridColumn column)
        {
            return column != null && column.FieldName == SYMBOL_COLUMN_ID;
        }

        /// <summary>
        /// Rebuilds the card layout from scratch: existing columns and repository items are
        /// cleared, then fields are added in an order where each is placed beside one added
        /// earlier. Sizes pass through adjustColumnSize, and the outer padding is 5 for large cards
        /// and 3 for small ones. Editors are created after the fields they attach to.
        /// </summary>
        private void setupColumns()
        {
            _layoutView.Appearance.FieldValue.Font = CardPaintMetrics.MinorFont;
            _layoutView.Columns.Clear();
            _gridControl.RepositoryItems.Clear();

            var outPadding = _cardSize == CardSize.Large ? 5 : 3;

            createAndLayoutSymbolColumn(outPadding);

            var topPadding = new Padding(outPadding, outPadding, 1, 1);
            var upBottomColumnsSizeConstraintsType = SizeConstraintsType.Custom;

            // Price up and down fields are 18 pixels tall with no minimum width. For small cards
            // the height becomes 12 (18 * 0.67 = 12.06, rounded).
            const int buttonWidth = 18;
            var upDownEditorSize = adjustColumnSize(0, buttonWidth);
            createAndLayoutColumn(
                PRICE_UP_COLUMN_ID,
                upDownEditorSize,
                upDownEditorSize,
                upBottomColumnsSizeConstraintsType,
                true,
                true,
                SYMBOL_COLUMN_ID,
                LayoutType.Vertical,
                topPadding);

            createAndLayoutColumn(
                PRICE_DOWN_COLUMN_ID,
                upDownEditorSize,
                upDownEditorSize,
                upBottomColumnsSizeConstraintsType,
                true,
                true,
                PRICE_UP_COLUMN_ID,
                LayoutType.Vertical,
                topPadding);

            // Buy and sell fields share one fixed size, 150 by 100 for large cards.
            var middleRowSize = adjustColumnSize(150, 100);
            var rightBuyMiddlePadding = new Padding(outPadding, 1, 1, 1);
            var leftSellMiddlePadding = new Padding(1, outPadding, 1, 1);
            createAndLayoutColumn(
                BUY_COLUMN_ID,
                middleRowSize,
                middleRowSize,
                upBottomColumnsSizeConstraintsType,
                false,
                false,
                PRICE_UP_COLUMN_ID,
                LayoutType.Vertical,
                rightBuyMiddlePadding);

            createAndLayoutColumn(
                SELL_COLUMN_ID,
                middleRowSize,
                middleRowSize,
                upBottomColumnsSizeConstraintsType,
                false,
                false,
                BUY_COLUMN_ID,
                LayoutType.Horizontal,
                leftSellMiddlePadding);

            // The bottom row is 25 pixels high: the order size field is 273 wide and the order
            // properties button is square. For small cards, both heights become 17 and the order
            // size width becomes 183.
            const int bottomRowHeight = 25;
            var bottomLeftSize = adjustColumnSize(273, bottomRowHeight);
            var rightOrderPropsRightPadding = new Padding(outPadding, 1, 1, outPadding);
            createAndLayoutColumn(
                ORDER_SIZE_COLUMN_ID,
                bottomLeftSize,
                bottomLeftSize,
                upBottomColumnsSizeConstraintsType,
                false,
                false,
                PRICE_DOWN_COLUMN_ID,
                LayoutType.Vertical,
                rightOrderPropsRightPadding);

            var bottomRightSize = adjustColumnSize(bottomRowHeight, bottomRowHeight);
            var leftOrderPropsLeftPadding = new Padding(1, outPadding, 1, outPadding);
            createAndLayoutColumn(
                ORDER_PROPERTIES_COLUMN_ID,
                bottomRightSize,
                bottomRightSize,
                upBottomColumnsSizeConstraintsType,
                true,
                true,
                ORDER_SIZE_COLUMN_ID,
                LayoutType.Horizontal,
                leftOrderPropsLeftPadding);

            // Arrow and list images are fetched from the image cache, sized to fit inside their
            // field after padding and rounded corners.
            createSymbolTextEditor();
            var buttonImageHeight = calculateImageHeight(upDownEditorSize.Height, topPadding);
            var upEditorImage = _imageCache.GetOrCreateArrowImage(FIELD_EDIT_FORE_COLOR, true, buttonImageHeight);
            var downEditorImage = _imageCache.GetOrCreateArrowImage(FIELD_EDIT_FORE_COLOR, false, buttonImageHeight);
            createButtonEditor(PRICE_UP_COLUMN_ID, upEditorImage, onPriceUpEditorButtonClick);
            createButtonEditor(PRICE_DOWN_COLUMN_ID, downEditorImage, onPriceDownEditorButtonClick);

            var orderPropertiesButtonImageHeight = calculateImageHeight(bottomRightSize.Height, leftOrderPropsLeftPadding);
            var listImage = _imageCache.GetOrCreateListImage(FIELD_EDIT_FORE_COLOR, orderPropertiesButtonImageHeight);
            createButtonEditor(ORDER_PROPERTIES_COLUMN_ID, listImage, onOrderPropertiesEditorButtonClick);
        }

        /// <summary>
        /// Usable glyph height is the field height minus top and bottom padding, minus the rounded
        /// corner at each end. For instance, a height of 25 with padding 1 at top and bottom and a
        /// corner radius of 4 gives 25 - 1 - 1 - 8 = 15.
        /// </summary>
        private int calculateImageHeight(int columnHeight, Padding padding)
        {
            return columnHeight - padding.Top - padding.Bottom - 2 * CardPaintMetrics.CornerRadius;
        }

        /// <summary>
        /// Marks spin requests handled, so they do not change the editor's text.
        /// </summary>
        private static void onTextEditorMouseSpin(object sender, SpinEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Inverts letter case while a symbol is typed: letters become upper case unless Shift
        /// alone is held, which gives lower case. Typing e gives E, and Shift+E gives e;
        /// non-letters pass unchanged. ModifierKeys must equal Shift exactly, so Shift with Ctrl
        /// still gives upper case.
        /// </summary>
        private static void onSymbolTextEditorKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsLetter(e.KeyChar))
            {
                return;
            }

            e.KeyChar = ModifierKeys == Keys.Shift ? char.ToLower(e.KeyChar) : char.ToUpper(e.KeyChar);
        }

        private void onSymbolTextEditorKeyDown(object sender, KeyEventArgs e)
        {
            onTextEditorKeyDown(sender, e, SymbolEntered);
        }

        /// <summary>
        /// Up and Down are swallowed inside the editor. Enter or Tab with non-blank trimmed text
        /// raises the supplied event with that text and the focused card's index, then closes the
        /// editor. Blank text leaves the editor open and the key unhandled.
        /// </summary>
        private void onTextEditorKeyDown(object sender, KeyEventArgs e, EventHandler<SymbolEnteredEventArgs> onApplyEvent)
        {
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                e.Handled = true;
                return;
            }

            if (e.KeyCode != Keys.Return && e.KeyCode != Keys.Tab)
            {
                return;
            }

            var inputText = ((TextEdit)sender).Text.Trim();
            if (string.IsNullOrEmpty(inputText))
            {
                return;
            }

            if (!_layoutView.IsValidRowHandle(_layoutView.FocusedRowHandle))
            {
                Log.Error("[FxQuoteboardControl.onTextEditorKeyDown] Invalid focused row handle during text editing.");
                return;
            }

            var focusedRowIndex = _layoutView.GetDataSourceRowIndex(_layoutView.FocusedRowHandle);
            EventsHelper.InvokeEventHandler(onApplyEvent, this, new SymbolEnteredEventArgs(inputText, focusedRowIndex));

            e.Handled = true;
            _layoutView.CloseEditor();
        }

        /// <summary>
        /// Price editor clicks act on the focused card, which is the card whose editor is open.
        /// </summary>
        private void onPriceUpEditorButtonClick(object sender, ButtonPressedEventArgs e)
        {
            riseCardEvent(PriceIncreaseRequested);
        }

        private void onPriceDownEditorButtonClick(object sender, ButtonPressedEventArgs e)
        {
            riseCardEvent(PriceDecreaseRequested);
        }

        /// <summary>
        /// Rebuilds the order properties menu on every click from the trading state source's menu
        /// manager. Groups are walked in enum order; item ids restart at 0 in each group and the
        /// group goes into GroupIndex, so onOrderPropertiesItemClick can recover the (group, id)
        /// pair. The first item of each group begins a separated group. The menu opens just below
        /// the button editor, converted to screen coordinates.
        /// </summary>
        private void onOrderPropertiesEditorButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (!_layoutView.IsValidRowHandle(_layoutView.FocusedRowHandle))
            {
                Log.Error("[FxQuoteboardControl.onOrderPropertiesEditorButtonClick] Invalid focused row handle.");
                return;
            }

            var rowIndex = _layoutView.GetDataSourceRowIndex(_layoutView.FocusedRowHandle);
            _orderPropertiesPopupMenu.ItemLinks.Clear();

            var orderPropertiesMenuManager = _tradingStateSource.OrderPropertiesMenuManager;
            foreach (OrderPropertiesMenuGroup groupIndex in EnumUtil.GetValues<OrderPropertiesMenuGroup>())
            {
                var separatorIsAdded = true;
                var orderPropertiesItemId = 0;
                foreach (var orderPropertiesItemCaption in orderPropertiesMenuManager.GetItems(rowIndex, groupIndex))
                {
                    var barCheckItem = new BarCheckItem
                    {
                        Id = orderPropertiesItemId,
                        Caption = orderPropertiesItemCaption,
                        Checked = orderPropertiesMenuManager.IsItemChecked(rowIndex, groupIndex, orderPropertiesItemId),
                        Enabled = orderPropertiesMenuManager.IsItemEnabled(rowIndex, groupIndex, orderPropertiesItemId),
                        GroupIndex = (int)groupIndex,
                    };
                    barCheckItem.ItemClick += onOrderPropertiesItemClick;

                    _orderPropertiesPopupMenu.ItemLinks.Add(barCheckItem, separatorIsAdded);
                    separatorIsAdded = false;
                    orderPropertiesItemId++;
                }
            }

            var buttonEdit = (ButtonEdit)sender;
            var buttonLocation = buttonEdit.Location;
            buttonLocation.Offset(0, buttonEdit.Height);
            var menuScreenPoint = _gridControl.PointToScreen(buttonLocation);
            _orderPropertiesPopupMenu.ShowPopup(menuScreenPoint);
        }

        /// <summary>
        /// The symbol field is centred, 40 pixels high (27 for small cards), with outer padding on
        /// three sides and 1 at the bottom. It uses light default colours, and its unbound string
        /// value comes from onCustomUnboundColumnData.
        /// </summary>
        private void createAndLayoutSymbolColumn(int outPadding)
        {
            var symbolColumn = _layoutView.Columns.AddField(SYMBOL_COLUMN_ID);
            symbolColumn.LayoutViewField.ControlAlignment = ContentAlignment.MiddleCenter;
            symbolColumn.UnboundType = UnboundColumnType.String;
            symbolColumn.LayoutViewField.MinSize = adjustColumnSize(0, 40);
            symbolColumn.LayoutViewField.TextVisible = false;
            symbolColumn.LayoutViewField.SizeConstraintsType = SizeConstraintsType.Custom;
            symbolColumn.LayoutViewField.Padding = new Padding(outPadding, outPadding, outPadding, 1);
            symbolColumn.Visible = true;

            symbolColumn.AppearanceCell.BackColor = SYMBOL_FIELD_BACK_COLOR;
            symbolColumn.AppearanceCell.ForeColor = SYMBOL_FIELD_TOP_LEFT_FORE_COLOR;
        }

        /// <summary>
        /// Adds a captionless field with fixed custom size constraints, then moves its layout item
        /// after the base column's item in the given direction. The base column must already exist,
        /// so callers add fields in dependency order. Fields that cannot be edited (buy, sell and
        /// order size) show nothing of their own; custom draw paints them.
        /// </summary>
        private void createAndLayoutColumn(
            string columnId,
            Size minimumSize,
            Size maximumSize,
            SizeConstraintsType sizeConstraintsType,
            bool allowEdit,
            bool tabStop,
            string baseColumnId,
            LayoutType layoutType,
            Padding padding)
        {
            var newColumn = _layoutView.Columns.AddField(columnId);
            newColumn.Visible = true;
            newColumn.LayoutViewField.SizeConstraintsType = sizeConstraintsType;
            newColumn.OptionsColumn.AllowEdit = allowEdit;
            newColumn.OptionsColumn.TabStop = tabStop;
            newColumn.LayoutViewField.TextVisible = false;
            newColumn.LayoutViewField.MinSize = minimumSize;
            newColumn.LayoutViewField.MaxSize = maximumSize;
            newColumn.LayoutViewField.Padding = padding;
            newColumn.UnboundType = UnboundColumnType.Object;
            newColumn.LayoutViewField.Move(new LayoutItemDragController(
                                                   newColumn.LayoutViewField,
                                                   _layoutView.Columns[baseColumnId].LayoutViewField,
                                                   InsertLocation.After,
                                                   layoutType));
        }

        /// <summary>
        /// The symbol editor shows the entry prompt while empty, applies case inversion on key
        /// press and uses the major font of the current metrics.
        /// </summary>
        private void createSymbolTextEditor()
        {
            var repositoryItem = new FxQuoteboardRepositoryItemTextEdit();
            initializeTextEditor(repositoryItem, SYMBOL_COLUMN_ID, Resources.CardSymbolEntryText, onSymbolTextEditorKeyDown);
            repositoryItem.KeyPress += onSymbolTextEditorKeyPress;
            repositoryItem.Appearance.Font = CardPaintMetrics.MajorFont;
        }

        /// <summary>
        /// Registers the editor with the grid and binds it to the column. Spin is suppressed, and
        /// the caller's key down handler decides when text is applied.
        /// </summary>
        private void initializeTextEditor(RepositoryItemTextEdit textEditor, string columnId, string textPlaceHolder, KeyEventHandler keyDownEventHandler)
        {
            _gridControl.RepositoryItems.Add(textEditor);
            textEditor.BorderStyle = BorderStyles.Simple;
            textEditor.NullText = textPlaceHolder;
            textEditor.KeyDown += keyDownEventHandler;
            textEditor.Spin += onTextEditorMouseSpin;
            _layoutView.Columns[columnId].ColumnEdit = textEditor;
        }

        /// <summary>
        /// Button editors show only a glyph button and have text editing disabled. Each uses the
        /// repository item's first button, with the pressed colour as its second back colour. The
        /// editor hides when the mouse leaves it.
        /// </summary>
        private void createButtonEditor(string columnId, Image image, ButtonPressedEventHandler onButtonEditorButtonClick)
        {
            var repositoryItem = new FxQuoteboardRepositoryItemButtonEdit();
            _gridControl.RepositoryItems.Add(repositoryItem);
            repositoryItem.TextEditStyle = TextEditStyles.DisableTextEditor;
            repositoryItem.BorderStyle = BorderStyles.Simple;
            repositoryItem.ButtonClick += onButtonEditorButtonClick;
            repositoryItem.KeyDown += onButtonEditorKeyDown;
            repositoryItem.KeyPress += onButtonEditorKeyPress;
            repositoryItem.MouseLeave += onButtonEditorMouseLeave;
            _layoutView.Columns[columnId].ColumnEdit = repositoryItem;

            var editButton = repositoryItem.Buttons[0];
            editButton.Kind = ButtonPredefines.Glyph;
            editButton.Image = image;
            editButton.Appearance.ForeColor = FIELD_EDIT_FORE_COLOR;
            editButton.Appearance.BackColor = FIELD_EDIT_BACK_COLOR;
            editButton.Appearance.BackColor2 = BUTTON_FIELD_PRESSED_BACK_COLOR;
            editButton.Appearance.Font = CardPaintMetrics.MinorFont;
        }

        /// <summary>
        /// Returns the size unchanged for large cards. For small cards both sides are scaled by
        /// 0.67 and rounded, so (273, 25) becomes (183, 17).
        /// </summary>
        private Size adjustColumnSize(int width, int height)
        {
            var result = new Size(width, height);

            return _cardSize == CardSize.Large ? result : Size.Round(new SizeF(width * CARD_FIELD_SMALL_SIZE_MULTIPLIER, height * CARD_FIELD_SMALL_SIZE_MULTIPLIER));
        }

        /// <summary>
        /// Scales a font size for small cards, rounding half up: 11 becomes (int)(7.37 + 0.5) = 7,
        /// and 10 becomes (int)(6.7 + 0.5) = 7.
        /// </summary>
        private int adjustFontSize(int fontSize)
        {
            return _cardSize == CardSize.Large ? fontSize : (int)(fontSize * CARD_FIELD_SMALL_SIZE_MULTIPLIER + 0.5f);
        }

        /// <summary>
        /// Keys reaching an open price or order properties editor get the same price reset and add
        /// or remove handling as the grid, after which Left and Right move between cards. Unlike
        /// onKeyDown, other keys pressed with modifiers are not swallowed.
        /// </summary>
        private void onButtonEditorKeyDown(object sender, KeyEventArgs e)
        {
            _lastKeyCode = e.KeyValue;
            if (processResetCustomPrice(e.KeyCode))
            {
                e.Handled = true;
                return;
            }

            if (processAddRemoveCard(e.KeyCode, e.Control))
            {
                e.Handled = true;
                return;
            }

            if (!_layoutView.IsValidRowHandle(_layoutView.FocusedRowHandle))
            {
                return;
            }

            e.Handled = processCardNavigation(e.KeyCode);
        }

        private void onButtonEditorKeyPress(object sender, KeyPressEventArgs e)
        {
            tryActivateAppropriateEditor(e);
        }

        private void onButtonEditorMouseLeave(object sender, EventArgs e)
        {
            _layoutView.HideEditor();
        }

        /// <summary>
        /// A digit starts order size entry on the focused card's panel, using the key code from
        /// KeyDown, unless the card's controls are disabled. Any other character focuses the symbol
        /// column, opens its editor and replays the key as WM_KEYDOWN so it is typed there; a space
        /// only opens the editor. The character is always consumed here.
        /// </summary>
        private void tryActivateAppropriateEditor(KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
            {
                if (!areControlsDisabled(_layoutView.FocusedRowHandle))
                {
                    var dataSourceRowIndex = _layoutView.GetFocusedDataSourceRowIndex();
                    _orderSizePanelsMap[dataSourceRowIndex].BeginOrderSizeEditing(_lastKeyCode);
                }
            }
            else
            {
                _layoutView.FocusedColumn = _layoutView.Columns[SYMBOL_COLUMN_ID];
                _layoutView.ShowEditor();
                if (e.KeyChar != ' ' && _layoutView.ActiveEditor != null)
                {
                    var message = Message.Create(_layoutView.ActiveEditor.Handle, WM_KEY_DOWN, new IntPtr(_lastKeyCode), IntPtr.Zero);
                    _layoutView.ActiveEditor.SendKey(message, e);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Raises a card event with the focused card's data-source index. Without a valid focus, it
        /// logs an error and raises nothing.
        /// </summary>
        private void riseCardEvent(EventHandler<DataEventArgs<int>> handler)
        {
            if (!_layoutView.IsValidRowHandle(_layoutView.FocusedRowHandle))
            {
                Log.Error("[FxQuoteboardControl.riseCardEvent] Invalid focused row handle during working with the card.");
                return;
            }

            var dataSourceRowIndex = _layoutView.GetDataSourceRowIndex(_layoutView.FocusedRowHandle);
            EventsHelper.InvokeEventHandler(handler, this, new DataEventArgs<int>(dataSourceRowIndex));
        }

        /// <summary>
        /// Looks for the card among the view's visible cards; hidden cards get the off-screen
        /// default. The corner is the card location, plus the field location within the card, plus
        /// the field's left and top padding. The size is the editor area from the field's view
        /// info. Example: a card at (300, 0) and a field at (5, 50) with padding 5 left and 1 top
        /// give a corner at (310, 51).
        /// </summary>
        private Rectangle getBuySellButtonBounds(int rowHandle, ButtonType buttonType)
        {
            LayoutViewCard card = ((LayoutViewInfo)_layoutView.GetViewInfo()).VisibleCards.Find(visibleCard => visibleCard.RowHandle == rowHandle);
            if (card == null)
            {
                return _defaultBounds;
            }

            var fieldName = buttonType == ButtonType.Buy ? BUY_COLUMN_ID : SELL_COLUMN_ID;
            var buttonColumn = _layoutView.Columns.ColumnByFieldName(fieldName);
            var buttonRepositoryItemInfo = buttonColumn.LayoutViewField.ViewInfo;
            buttonRepositoryItemInfo.CalculateViewInfo();
            var x = card.Location.X + buttonColumn.LayoutViewField.Location.X + buttonColumn.LayoutViewField.Padding.Left;
            var y = card.Location.Y + buttonColumn.LayoutViewField.Location.Y + buttonColumn.LayoutViewField.Padding.Top;
            return new Rectangle(x, y, buttonRepositoryItemInfo.RepositoryItemViewInfo.Bounds.Width, buttonRepositoryItemInfo.RepositoryItemViewInfo.Bounds.Height);
        }

        /// <summary>
        /// Width of the buy field's editor area plus 2 pixels, passed to the factory as the order
        /// size panel's image button width.
        /// </summary>
        private int getBuySellButtonWidth()
        {
            const int buyColumnWidthExtraSize = 2;
            var repositoryItemInfo = _layoutView.Columns.ColumnByFieldName(BUY_COLUMN_ID).LayoutViewField.ViewInfo;
            repositoryItemInfo.CalculateViewInfo();
            return repositoryItemInfo.RepositoryItemViewInfo.Bounds.Width + buyColumnWidthExtraSize;
        }

        /// <summary>
        /// Same placement as getBuySellButtonBounds, applied to the order size field, with the
        /// width widened by 2 pixels and the height unchanged.
        /// </summary>
        private Rectangle getOrderSizePanelBounds(int rowHandle)
        {
            var card = ((LayoutViewInfo)_layoutView.GetViewInfo()).VisibleCards.Find(visibleCard => visibleCard.RowHandle == rowHandle);
            if (card == null)
            {
                return _defaultBounds;
            }

            const int orderSizeColumnWidthExtraSize = 2;
            const int orderSizeRowHeightExtraSize = 0;
            var orderSizeColumn = _layoutView.Columns.ColumnByFieldName(ORDER_SIZE_COLUMN_ID);
            var repositoryItemViewInfo = orderSizeColumn.LayoutViewField.ViewInfo;
            repositoryItemViewInfo.CalculateViewInfo();
            var x = card.Location.X + orderSizeColumn.LayoutViewField.Location.X + orderSizeColumn.LayoutViewField.Padding.Left;
            var y = card.Location.Y + orderSizeColumn.LayoutViewField.Location.Y + orderSizeColumn.LayoutViewField.Padding.Top;
            var height = repositoryItemViewInfo.RepositoryItemViewInfo.Bounds.Height + orderSizeRowHeightExtraSize;
            var width = repositoryItemViewInfo.RepositoryItemViewInfo.Bounds.Width + orderSizeColumnWidthExtraSize;
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Builds a new map for one side across all cards. An object found in the old map is reused
        /// and re-positioned; otherwise the factory creates one on the grid's window handle. A new
        /// object starts with the current hover point, the trading account and an order
        /// subscription. Every object then gets the symbol (full symbol only once resolved, else
        /// empty), enablement, quote data and order size, whether or not that data was flagged as
        /// new.
        /// </summary>
        private Dictionary<int, IBuySellButton> createOrUpdateButtons(IDictionary<int, IBuySellButton> buttonsMap, ButtonType buttonType)
        {
            var result = new Dictionary<int, IBuySellButton>();
            var buttonFontSize = adjustFontSize(11);
            for (var rowHandle = 0; rowHandle < _layoutView.RowCount; rowHandle++)
            {
                var rowIndex = _layoutView.GetDataSourceRowIndex(rowHandle);
                IBuySellButton button;
                var buttonBounds = getBuySellButtonBounds(rowHandle, buttonType);
                if (buttonsMap.TryGetValue(rowIndex, out button))
                {
                    button.SetBounds(buttonBounds);
                }
                else
                {
                    button = _buySellButtonFactory.CreateBuySellButton(_gridControl.Handle, buttonType, buttonFontSize, CardPaintMetrics.CornerRadius);
                    button.SetBounds(buttonBounds);
                    if (_lastMouseMoveHitInfo != null)
                    {
                        button.OnMouseHover(_lastMouseMoveHitInfo.HitPoint);
                    }
                    button.SetAccount(_tradingStateSource.TradingAccountId.GatewayAccountId);
                    button.OrderPlacementRequested += onOrderPlacementRequested;
                }

                var symbolDataField = _dataSource.GetSymbolField(rowIndex);
                var symbolAddress = symbolDataField.Data.ResolutionState == ResolutionState.Resolved ? symbolDataField.Data.FullSymbol : string.Empty;
                button.SetSymbol(symbolAddress);
                button.SetIsEnabled(isTradingAllowed(rowHandle));

                var buttonDataField = buttonType == ButtonType.Buy ? _dataSource.GetBuyField(rowIndex) : _dataSource.GetSellField(rowIndex);
                var buttonData = buttonDataField.Data;
                button.SetData(buttonData.ButtonMode, buttonData.MarketDirection, buttonData.LastTradeType, buttonData.Price, buttonData.Volume);
                button.SetOrderSize(buttonData.OrderSize);
                result.Add(rowHandle, button);
            }

            return result;
        }

        /// <summary>
        /// Order size counterpart of createOrUpdateButtons, reading the current map directly. New
        /// panels get the buy field width and scaled 10 point text, and are subscribed to size
        /// change and reset. Every panel then gets its symbol, enablement from areControlsDisabled
        /// and its order size.
        /// </summary>
        private Dictionary<int, IOrderSizePanel> createOrUpdateOrderSizePanels()
        {
            var result = new Dictionary<int, IOrderSizePanel>();
            var orderSizeTextFontSize = adjustFontSize(10);
            var orderSizePanelImageButtonWidth = getBuySellButtonWidth();
            for (var rowIndex = 0; rowIndex < _layoutView.RowCount; rowIndex++)
            {
                var dataSourceRowIndex = _layoutView.GetDataSourceRowIndex(rowIndex);
                IOrderSizePanel orderSizePanel;
                var buttonBounds = getOrderSizePanelBounds(rowIndex);
                if (_orderSizePanelsMap.TryGetValue(dataSourceRowIndex, out orderSizePanel))
                {
                    orderSizePanel.SetBounds(buttonBounds);
                }
                else
                {
                    orderSizePanel = _buySellButtonFactory.CreateOrderSizePanel(_gridControl.Handle,
                                                                                orderSizePanelImageButtonWidth,
                                                                                orderSizeTextFontSize);
                    orderSizePanel.SetBounds(buttonBounds);
                    if (_lastMouseMoveHitInfo != null)
                    {
                        orderSizePanel.OnMouseHover(_lastMouseMoveHitInfo.HitPoint);
                    }
                    orderSizePanel.SetAccount(_tradingStateSource.TradingAccountId.GatewayAccountId);
                    orderSizePanel.OrderSizeChanged += onOrderSizeChanged;
                    orderSizePanel.OrderSizeReset += onOrderSizeReset;
                }

                var symbolDataField = _dataSource.GetSymbolField(dataSourceRowIndex);
                var symbolAddress = symbolDataField.Data.ResolutionState == ResolutionState.Resolved ? symbolDataField.Data.FullSymbol : string.Empty;
                orderSizePanel.SetSymbol(symbolAddress);
                orderSizePanel.SetIsEnabled(!areControlsDisabled(rowIndex));

                var dataField = _dataSource.GetOrderSizeField(dataSourceRowIndex);
                setPanelData(orderSizePanel, dataField.Data, rowIndex);

                result.Add(rowIndex, orderSizePanel);
            }

            return result;
        }

        /// <summary>
        /// Sets the size on the panel and invalidates that card's order size field, so custom draw
        /// paints the new value.
        /// </summary>
        private void setPanelData(IOrderSizePanel panel, OrderSizeData data, int rowHandle)
        {
            panel.SetOrderSize(data.OrderSize);
            var orderSizeColumn = _layoutView.Columns.ColumnByFieldName(ORDER_SIZE_COLUMN_ID);
            _layoutView.InvalidateCardField(rowHandle, orderSizeColumn);
        }

        /// <summary>
        /// Skips the card whose symbol is being edited, so incoming data does not overwrite the
        /// user's typing; the data stays flagged and is applied by a later Refresh. Otherwise a new
        /// symbol is written to the cell and marked used.
        /// </summary>
        private void refreshSymbolData(int rowIndex, int rowHandle)
        {
            if (_layoutView.IsEditing && _layoutView.FocusedRowHandle == rowHandle && isSymbolColumn(_layoutView.FocusedColumn))
            {
                return;
            }

            var symbolDataField = _dataSource.GetSymbolField(rowIndex);
            if (symbolDataField.Data.IsNewData)
            {
                _layoutView.SetRowCellValue(rowHandle, SYMBOL_COLUMN_ID, symbolDataField.Data.FullSymbol);
                symbolDataField.MarkUsed();
            }
        }

        /// <summary>
        /// Applies only the parts flagged as new: quote data and order size are set independently,
        /// then MarkUsed clears the flags. When the card has no button, a warning is logged and the
        /// flags stay set.
        /// </summary>
        private void refreshButton(IDictionary<int, IBuySellButton> buttonsMap, IFxQuoteboardField<BuySellData> dataField, int rowIndex)
        {
            var data = dataField.Data;
            if (!data.IsNewData && !data.IsNewOrderSize)
            {
                return;
            }

            IBuySellButton button;
            if (!buttonsMap.TryGetValue(rowIndex, out button))
            {
                Log.Warn("[FxQuoteboardControl.refreshButton] BuySellButton missing for data row: {0}.", rowIndex);
                return;
            }

            if (data.IsNewData)
            {
                button.SetData(data.ButtonMode, data.MarketDirection, data.LastTradeType, data.Price, data.Volume);
            }

            if (data.IsNewOrderSize)
            {
                button.SetOrderSize(data.OrderSize);
            }

            dataField.MarkUsed();
        }

        /// <summary>
        /// Applies a new order size to the card's panel and marks it used. If the panel is missing,
        /// a warning is logged and the data stays flagged.
        /// </summary>
        private void refreshOrderSize(int rowIndex, int rowHandle)
        {
            var dataField = _dataSource.GetOrderSizeField(rowIndex);
            if (!dataField.Data.IsNewData)
            {
                return;
            }

            IOrderSizePanel panel;
            if (!_orderSizePanelsMap.TryGetValue(rowIndex, out panel))
            {
                Log.Warn("[FxQuoteboardControl.refreshOrderSize] Order size panel missing for data row: {0}.", rowIndex);
                return;
            }

            setPanelData(panel, dataField.Data, rowHandle);
            dataField.MarkUsed();
        }

        /// <summary>
        /// Checks the clicked item for the focused card, using the group and id stored when the
        /// menu was built.
        /// </summary>
        private void onOrderPropertiesItemClick(object sender, ItemClickEventArgs e)
        {
            if (!_layoutView.IsValidRowHandle(_layoutView.FocusedRowHandle))
            {
                Log.Error("[FxQuoteboardControl.onOrderPropertiesItemClick] Invalid focused row handle.");
                return;
            }

            var barCheckItem = e.Item as BarCheckItem;
            if (barCheckItem == null)
            {
                Log.Error("[FxQuoteboardControl.onOrderPropertiesItemClick] Clicked item is null.");
                return;
            }

            var orderPropertiesMenuManager = _tradingStateSource.OrderPropertiesMenuManager;
            var rowIndex = _layoutView.GetDataSourceRowIndex(_layoutView.FocusedRowHandle);
            var groupIndex = (OrderPropertiesMenuGroup)barCheckItem.GroupIndex;
            var itemId = barCheckItem.Id;
            orderPropertiesMenuManager.SetCheckedItem(rowIndex, groupIndex, itemId);
        }

        /// <summary>
        /// Turns a button's order request into the control's OrderPlacementRequested event for the
        /// focused card, converting the action to the quoteboard's placement action.
        /// </summary>
        private void onOrderPlacementRequested(object sender, ButtonOrderPlacementRequestedEventArgs e)
        {
            Log.Info("[FxQuoteboardControl.onOrderPlacementRequested] Order side {0}, action {1}.", e.OrderSide, e.PlaceOrderAction);
            if (!_layoutView.IsValidRowHandle(_layoutView.FocusedRowHandle))
            {
                Log.Error("[FxQuoteboardControl.onOrderPlacementRequested] Invalid focused row handle.");
                return;
            }

            var rowIndex = _layoutView.GetDataSourceRowIndex(_layoutView.FocusedRowHandle);
            var ovAction = convert(e.PlaceOrderAction);
            var ovSide = e.OrderSide == OrderSide.Buy ? QUAREVIA.Market.Domain.Data.OrderSide.Sell : QUAREVIA.Market.Domain.Data.OrderSide.Buy;
            EventsHelper.InvokeEventHandler(OrderPlacementRequested, this, new OrderPlacementRequestedEventArgs(rowIndex, ovSide, ovAction));
        }

        /// <summary>
        /// Maps each button action to one placement action. An unknown value is logged and becomes
        /// None.
        /// </summary>
        private static OrderPlacementAction convert(PlaceOrderAction action)
        {
            switch (action)
            {
                case PlaceOrderAction.None:
                    return OrderPlacementAction.None;
                case PlaceOrderAction.OpenAtMarket:
                    return OrderPlacementAction.Market;
                case PlaceOrderAction.OpenAtBid:
                    return OrderPlacementAction.AtBidPrice;
                case PlaceOrderAction.OpenAtAsk:
                    return OrderPlacementAction.AtAskPrice;
                case PlaceOrderAction.OpenAtLimit:
                    return OrderPlacementAction.LimitAtPrice;
                case PlaceOrderAction.OpenAtLimitGTC:
                    return OrderPlacementAction.LimitAtPriceGtc;
                case PlaceOrderAction.OpenAtLimitDay:
                    return OrderPlacementAction.LimitAtPriceDay;
                case PlaceOrderAction.OpenAtStop:
                    return OrderPlacementAction.StopAtPrice;
                case PlaceOrderAction.OpenAtStopGTC:
                    return OrderPlacementAction.StopAtPriceGtc;
                case PlaceOrderAction.OpenAtStopDAY:
                    return OrderPlacementAction.StopAtPriceDay;
                case PlaceOrderAction.OpenAtStop2At:
                    return OrderPlacementAction.ExactlyStopAtPrice;
                case PlaceOrderAction.OpenAtStopLimit2At:
                    return OrderPlacementAction.ExactlyStopLimitAtPrice;
                default:
                    Log.Error("[FxQuoteboardControl.convert] Invalid action {0}.", action);
                    return OrderPlacementAction.None;
            }
        }

        /// <summary>
        /// Finds the card that owns the raising panel by reference search of the map, then raises
        /// OrderSizeChangeRequested with that key, the size and the iceberg visible size. A sender
        /// not in the map yields a default entry with a null value, so it is logged and ignored.
        /// </summary>
        private void onOrderSizeChanged(object sender, OrderSizeChangedEventArgs e)
        {
            var senderEntry = _orderSizePanelsMap.FirstOrDefault(entry => entry.Value == sender);
            if (senderEntry.Value == null)
            {
                Log.Error("[FxQuoteboardControl.onOrderSizeChanged] Unknown sender.");
                return;
            }

            var eventsArgs = new OrderSizeChangeRequestedEventArgs(senderEntry.Key, e.OrderSize, e.IcebergVisibleOrderSize);
            EventsHelper.InvokeEventHandler(OrderSizeChangeRequested, this, eventsArgs);
        }

        /// <summary>
        /// Same sender lookup as onOrderSizeChanged, raising OrderSizeResetRequested with the
        /// card's key.
        /// </summary>
        private void onOrderSizeReset(object sender, EventArgs e)
        {
            var senderEntry = _orderSizePanelsMap.FirstOrDefault(entry => entry.Value == sender);
            if (senderEntry.Value == null)
            {
                Log.Error("[FxQuoteboardControl.onOrderSizeReset] Unknown sender.");
                return;
            }

            var eventsArgs = new DataEventArgs<int>(senderEntry.Key);
            EventsHelper.InvokeEventHandler(OrderSizeResetRequested, this, eventsArgs);
        }

        /// <summary>
        /// Detaches this control's handler from each button and disposes the button. The maps are
        /// not changed here, so callers must drop or replace the entries afterwards.
        /// </summary>
        private void unsubscribe(IEnumerable<KeyValuePair<int, IBuySellButton>> buttons)
        {
            foreach (var button in buttons)
            {
                button.Value.OrderPlacementRequested -= onOrderPlacementRequested;
                button.Value.Dispose();
            }
        }

        /// <summary>
        /// Detaches both panel handlers and disposes each panel; the map itself is left untouched.
        /// </summary>
        private void unsubscribe(IEnumerable<KeyValuePair<int, IOrderSizePanel>> panels)
        {
            foreach (var panel in panels)
            {
                panel.Value.OrderSizeChanged -= onOrderSizeChanged;
                panel.Value.OrderSizeReset -= onOrderSizeReset;
                panel.Value.Dispose();
            }
        }

        /// <summary>
        /// Sets enablement for one card. Buy and sell follow isTradingAllowed, which lets a
        /// disconnected trading state through, while the order size panel follows
        /// areControlsDisabled. Invalid handles are ignored.
        /// </summary>
        private void updateTradingAllowance(int rowHandle)
        {
            if (!_layoutView.IsValidRowHandle(rowHandle))
            {
                return;
            }

            // A card that gets the focus as the rows are re-read has no buttons yet; they are
            // created with their enablement in Synchronize.
            var rowIndex = _layoutView.GetDataSourceRowIndex(rowHandle);
            if (!_buyButtonsMap.ContainsKey(rowIndex) || !_sellButtonsMap.ContainsKey(rowIndex) || !_orderSizePanelsMap.ContainsKey(rowIndex))
            {
                return;
            }

            var isTradingAllowedForCard = isTradingAllowed(rowHandle);
            _buyButtonsMap[rowIndex].SetIsEnabled(isTradingAllowedForCard);
            _sellButtonsMap[rowIndex].SetIsEnabled(isTradingAllowedForCard);
            var isOrderSizeOrderAllowedForCard = !areControlsDisabled(rowHandle);
            _orderSizePanelsMap[rowIndex].SetIsEnabled(isOrderSizeOrderAllowedForCard);
        }

        /// <summary>
        /// Opens the context menu with a context built from the release point. That context is null
        /// when the point is neither on a card nor on blank grid area.
        /// </summary>
        private void openContextMenu(Point hitLocation)
        {
            var actionContext = createHitActionContext(hitLocation);
            _contextMenuManager.OpenMenu(this, actionContext);
        }

        /// <summary>
        /// A hit on a card gives its data-source index together with the area type. A hit on blank
        /// area gives int.MinValue as the index. Any other hit returns null.
        /// </summary>
        private FxQuoteboardActionContext createHitActionContext(Point hitLocation)
        {
            var hitInfo = _layoutView.CalcHitInfo(hitLocation);
            var areaType = convertHitArea(hitInfo);

            if (_layoutView.IsValidRowHandle(hitInfo.RowHandle))
            {
                var dataSourceRowIndex = _layoutView.GetDataSourceRowIndex(hitInfo.RowHandle);
                return new FxQuoteboardActionContext(areaType, dataSourceRowIndex, hitLocation);
            }

            if (areaType == FxQuoteboardAreaType.GridBlankArea)
            {
                return new FxQuoteboardActionContext(FxQuoteboardAreaType.GridBlankArea, int.MinValue, hitLocation);
            }

            return null;
        }

        /// <summary>
        /// The symbol field is checked first because it lies inside a card. Any other point within
        /// a card is Card, and everything else counts as blank area.
        /// </summary>
        private static FxQuoteboardAreaType convertHitArea(LayoutViewHitInfo hitInfo)
        {
            if (isSymbolColumn(hitInfo.Column))
            {
                return FxQuoteboardAreaType.CardSymbolArea;
            }

            if (hitInfo.InCard)
            {
                return FxQuoteboardAreaType.Card;
            }

            return FxQuoteboardAreaType.GridBlankArea;
        }

        /// <summary>
        /// True when the order size column is focused and keyboard focus sits on a child window of
        /// the grid rather than on the grid itself; that is how an open order size input is
        /// detected.
        /// </summary>
        private bool isOrderSizeInputOpened()
        {
            return isOrderSizeColumn(_layoutView.FocusedColumn) && !_gridControl.Focused && _gridControl.ContainsFocus;
        }

        /// <summary>
        /// Disposes all buy, sell and order size objects and clears the maps before rebuilding.
        /// Because the maps are empty, createOrUpdateButtons and createOrUpdateOrderSizePanels find
        /// nothing to reuse, so every card gets objects built for the current card size.
        /// </summary>
        private void recreateBuySellButtonsAndOrderSizePanel()
        {
            unsubscribe(_buyButtonsMap);
            unsubscribe(_sellButtonsMap);
            unsubscribe(_orderSizePanelsMap);

            _buyButtonsMap.Clear();
            _sellButtonsMap.Clear();
            _orderSizePanelsMap.Clear();
            _buyButtonsMap = createOrUpdateButtons(_buyButtonsMap, ButtonType.Buy);
            _sellButtonsMap = createOrUpdateButtons(_sellButtonsMap, ButtonType.Sell);
            _orderSizePanelsMap = createOrUpdateOrderSizePanels();
        }

        #endregion event handlers

        #region dispose

        /// <summary>
        /// Undoes every subscription made in setupControl and disposes the tool tip controller
        /// after detaching it from the grid. It also disposes all buy, sell and order size objects
        /// and the image cache. components owns the bar manager and the popup menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _layoutView.CustomUnboundColumnData -= onCustomUnboundColumnData;
                _layoutView.CustomDrawCardFieldValue -= onCustomDrawCardFieldValue;
                _layoutView.VisibleRecordIndexChanged -= onVisibleRecordIndexChanged;
                _layoutView.FocusedRowChanged -= onFocusedRowChanged;
                _layoutView.CustomFieldValueStyle -= onCustomFieldValueStyle;
                _layoutView.CustomCardStyle -= onCustomCardStyle;
                _layoutView.ShowingEditor -= onShowingEditor;
                _layoutView.ShowingEditorByMouse -= onShowingEditorByMouse;

                _gridControl.ToolTipController = null;
                _toolTipController.GetActiveObjectInfo -= onToolTipGetActiveObjectInfo;
                _toolTipController.Dispose();

                _gridControl.MouseDown -= onMouseDown;
                _gridControl.MouseUp -= onMouseUp;
                _gridControl.MouseMove -= onMouseMove;
                _gridControl.MouseLeave -= onMouseLeave;
                _gridControl.MouseWheel -= onMouseWheel;
                _gridControl.KeyDown -= onKeyDown;
                _gridControl.ProcessGridKey -= onProcessGridKey;
                _gridControl.KeyPress -= onKeyPress;
                _gridControl.Resize -= onResize;
                if (_scrollBar != null)
                {
                    _scrollBar.ValueChanged -= onVScrollBarValueChanged;
                }

                _contextMenuManager.AddNewRowRequested -= onAddNewSymbolRequested;
                _contextMenuManager.InsertNewRowRequested -= onInsertNewSymbolRequested;
                _contextMenuManager.ModifySymbolRequested -= onModifySymbolRequested;
                _contextMenuManager.DeleteRowRequested -= onDeleteSymbolRequested;

                unsubscribe(_buyButtonsMap);
                unsubscribe(_sellButtonsMap);
                unsubscribe(_orderSizePanelsMap);
                _imageCache.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion dispose

        #region component designer

        /// <summary>
        /// Creates the grid, passing it the order size field name, with the layout view as its main
        /// and only view. A bar manager bound to the grid hosts the order properties popup menu.
        /// BeginInit and EndInit bracket the setup of the bar components.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _gridControl = new FxQuoteboardGridControl(ORDER_SIZE_COLUMN_ID);
            _layoutView = new FxQuoteboardLayoutView();
            _orderPropertiesBarManager = new BarManager(components);
            _orderPropertiesPopupMenu = new PopupMenu(components);
            AutoScaleMode = AutoScaleMode.Font;
            ((ISupportInitialize)_orderPropertiesBarManager).BeginInit();
            ((ISupportInitialize)_orderPropertiesPopupMenu).BeginInit();
            SuspendLayout();
            //
            // _orderPropertiesPopupMenu
            //
            _orderPropertiesPopupMenu.Manager = _orderPropertiesBarManager;
            _orderPropertiesPopupMenu.Name = "_orderPropertiesPopupMenu";
            //
            // _orderPropertiesBarManager
            //
            _orderPropertiesBarManager.Form = _gridControl;
            //
            // _layoutView
            //
            _layoutView.GridControl = _gridControl;
            //
            // _gridControl
            //
            _gridControl.Dock = DockStyle.Fill;
            _gridControl.Location = new Point(0, 0);
            _gridControl.Name = "_gridControl";
            _gridControl.Size = new Size(420, 235);
            _gridControl.TabIndex = 0;
            _gridControl.MainView = _layoutView;
            _gridControl.ViewCollection.Add(_layoutView);
            ((ISupportInitialize)_orderPropertiesBarManager).EndInit();
            ((ISupportInitialize)_orderPropertiesPopupMenu).EndInit();
            //
            // FxQuoteboardControl
            //
            Controls.Add(_gridControl);
            ResumeLayout(false);
        }

        #endregion component designer
    }
}
