/*
 * Builds a trading toolbar docked along the top and a panel filling the rest, then places a table
 * or pyramid view on that panel. It also owns the style and preference table the views read
 * through ISpreadMatrix. A model reaches the view only through the ModelChanged event raised in
 * setModel. The trading members ask the current model for its trade routing and quietly drop the
 * request when there is no model. Undo and redo keep byte snapshots of the view's state: each
 * DocumentChanged pushes the previous snapshot onto the undo stack and clears redo, and building a
 * new view clears both stacks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderSizeFormatter;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.PyramidView;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.TradingControls;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using OrderSide = QUAREVIA.Market.Model.SpreadMatrixContract.OrderSide;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
    /// <summary>
    /// The spread matrix window's control: the trading toolbar above the panel in which the table
    /// or pyramid view draws the model's spreads. It holds the style and preferences the views
    /// read, hands the model to them through ModelChanged, and routes their trading requests to
    /// the model's trade routing.
    /// </summary>
    public class SpreadMatrixControl : UserControl, ISpreadMatrix
    {
        #region Constructor

        /// <summary>
        /// The order size formatter may be null; the toolbar then keeps its plain quantity text.
        /// </summary>
        public SpreadMatrixControl(SpreadMatrixViewType viewType, IDialogAndViewLauncher dialogLauncher,
            IOrderSizeFormatter orderSizeFormatter, IOrderGraphics orderGraphics, IAccountProvider accountProvider,
            IOrdPosTrkUtility ordPosTrkUtility, ITradingStateProvider tradingStateProvider)
        {
            // Only the trading state provider is checked; the other services go straight to the
            // toolbar and to each view that createView builds.
            QUAREVIAUtils.VerifyArgumentNotNull(tradingStateProvider, "tradingStateProvider");

            _dialogLauncher = dialogLauncher;
            _orderGraphics = orderGraphics;
            _accountProvider = accountProvider;
            _tradingStateProvider = tradingStateProvider;

            // The child controls are added inside one layout suspension, so docking is worked out
            // once at ResumeLayout instead of once per added control.
            SuspendLayout();
            _panel = new SpreadMatrixPanel { Dock = DockStyle.Fill };
            // _style comes from a field initializer, so it already exists when the toolbar
            // receives it here.
            _toolBar = new TradingToolBar(_style, orderGraphics, ordPosTrkUtility) { Dock = DockStyle.Top };
            if (orderSizeFormatter != null)
            {
                _toolBar.SetOrderSizeFormatter(orderSizeFormatter);
            }
            // The Fill panel is added before the Top toolbar, so the toolbar is docked first and
            // the panel takes only the space below it; adding them in the other order would let
            // the panel run under the toolbar.
            Controls.Add(_panel);
            Controls.Add(_toolBar);
            ResumeLayout(false);

            // The Changed handler only reacts to later changes, so the theme stored at
            // construction has to be applied here once.
            _style.ApplyColorTheme(_preferencesTable.GetPreference<EColorTheme>(PreferencesKey.ColorTheme));
            _preferencesTable.Changed += preferencesTable_Changed;
            // createView must follow the creation of _panel and _toolBar, because it passes the
            // panel to the view and sets the toolbar's view type.
            createView(viewType);
            updateToolBarVisibility();
        }

        #endregion

        #region Properties

        public SpreadMatrixViewType ViewType
        {
            get { return _viewType; }
        }

        /// <summary>
        /// The value is kept on the control so createView can give it to each new view; it defaults
        /// to true.
        /// </summary>
        public bool IsViewScrollable
        {
            get { return _isViewScrollable; }
            set
            {
                _isViewScrollable = value;
                _view.IsScrollable = value;
            }
        }

        /// <summary>
        /// Enabling this alone does not show the toolbar; the IsTradeModeOn preference must also be
        /// on.
        /// </summary>
        public bool IsTradingToolBarEnabled
        {
            get { return _isTradingToolBarEnabled; }
            set
            {
                _isTradingToolBarEnabled = value;
                updateToolBarVisibility();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the given sample model in a view of the given type.
        /// </summary>
        public void InitializePreview(SpreadMatrixViewType viewType, ISpreadMatrixModel model)
        {
            // Asking for the current type keeps the existing view and its undo history; asking for
            // another type replaces the view and clears the history.
            if (viewType != _viewType)
            {
                createView(viewType);
            }
            setModel(model, ModelChangeReason.Preview);
        }

        /// <summary>
        /// Shows the model the spread resolver built for the window's expression.
        /// </summary>
        public void ShowModel(ISpreadMatrixModel model)
        {
            setModel(model, ModelChangeReason.Other);
        }

        /// <summary>
        /// Draws the current view onto the given surface.
        /// </summary>
        public void Draw(PaintEventArgs e)
        {
            // A layout change on the first pass only re-measures the cells; the second pass draws.
            if (!_view.Draw(e))
            {
                // The result of the second pass is not checked, so a call draws in at most two
                // passes.
                _view.Draw(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The handlers are detached before the view is disposed, so neither the preference
                // table nor the view can call back into this control afterwards.
                _preferencesTable.Changed -= preferencesTable_Changed;
                _view.DocumentChanged -= view_DocumentChanged;
                _view.Dispose();
                _style.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region ISpreadMatrix Members

        SpreadMatrixStyle ISpreadMatrix.Style
        {
            get { return _style; }
        }

        PreferencesTable ISpreadMatrix.PreferencesTable
        {
            get { return _preferencesTable; }
        }

        /// <summary>
        /// The quantity is read from the toolbar on every request, including while the toolbar is
        /// hidden.
        /// </summary>
        decimal ISpreadMatrix.TradingQuantity
        {
            get { return _toolBar.Quantity; }
        }

        bool ISpreadMatrix.IsTradingModeOn
        {
            // Trading mode is the stored preference, not the toolbar's visibility, which also
            // depends on IsTradingToolBarEnabled.
            get { return _preferencesTable.GetPreference<bool>(PreferencesKey.IsTradeModeOn); }
        }

        void ISpreadMatrix.ActivateEntryMode(string initialEntry)
        {
            // Symbol entry belongs to the hosting window, which this build does not have.
            Log.Info("[SpreadMatrixControl] Symbol entry requested ({0}); no symbol entry host is attached.", initialEntry);
        }

        void ISpreadMatrix.SwitchTradingMode()
        {
            bool isOn = _preferencesTable.GetPreference<bool>(PreferencesKey.IsTradeModeOn);
            // This only flips the stored flag; toolbar visibility is recomputed only in
            // preferencesTable_Changed and in the IsTradingToolBarEnabled setter.
            _preferencesTable.SetPreference(PreferencesKey.IsTradeModeOn, !isOn);
        }

        void ISpreadMatrix.PlaceOrder(TradeEventArgs e)
        {
            ITradeRouting routing = getTradeRouting();
            if (routing == null)
            {
                return;
            }
            // TradeOperation is tested as bit flags: any operation without the Buy bit becomes a
            // sell, and Buy|Market gives a market buy.
            OrderSide side = (e.TradeOperation & TradeOperation.Buy) != 0 ? OrderSide.Buy : OrderSide.Sell;
            decimal quantity = _toolBar.Quantity;
            // A market order uses neither e.Price nor an execution pattern.
            if ((e.TradeOperation & TradeOperation.Market) != 0)
            {
                routing.PlaceMarketOrder(e.Symbol, quantity, side, _toolBar.OrderFillEffect);
                return;
            }
            string pattern = null;
            // A single-leg limit order goes out with a null pattern. A multi-leg order needs the
            // routing's default pattern; for example, with LegsCount 3 and no pattern available,
            // nothing is placed. The cast is needed because the member is implemented explicitly.
            if (e.LegsCount > 1 && !((ISpreadMatrix)this).CreateLimitExecutionPattern(e.Symbol, e.LegsCount, out pattern))
            {
                return;
            }
            routing.PlaceLimitOrder(e.Symbol, quantity, side, e.Price, pattern, _toolBar.OrderFillEffect);
        }

        /// <summary>
        /// With no model there is no routing, so the order counts as not modifiable.
        /// </summary>
        bool ISpreadMatrix.CanOrderBeModified(IOrderState order)
        {
            ITradeRouting routing = getTradeRouting();
            return routing != null && routing.CanOrderBeModified(order);
        }

        bool ISpreadMatrix.IsOrderHang(IOrderState order)
        {
            ITradeRouting routing = getTradeRouting();
            return routing != null && routing.IsOrderHang(order);
        }

        void ISpreadMatrix.ModifyOrder(IOrderState order, double? newOrderPrice, decimal? newOrderSize, IEnumerable<PositionQuantityData> positionSizes)
        {
            ITradeRouting routing = getTradeRouting();
            if (routing != null)
            {
                routing.ModifyOrder(order, newOrderPrice, newOrderSize, positionSizes);
            }
        }

        void ISpreadMatrix.CancelOrders(string symbol, OrderSide orderSide, AllOrdersCancellationInterfaceId allOrdersCancellationInterfaceId)
        {
            ITradeRouting routing = getTradeRouting();
            if (routing != null)
            {
                routing.CancelOrders(symbol, orderSide, allOrdersCancellationInterfaceId);
            }
        }

        void ISpreadMatrix.CancelOrder(IOrderState order, bool invertCancellationInstruction)
        {
            ITradeRouting routing = getTradeRouting();
            if (routing != null)
            {
                routing.CancelOrder(order, invertCancellationInstruction);
            }
        }

        /// <summary>
        /// Steps back to the view state before the last change of the document.
        /// </summary>
        bool ISpreadMatrix.Undo()
        {
            return stepHistory(_undoStack, _redoStack);
        }

        bool ISpreadMatrix.Redo()
        {
            // Redo runs the same step as Undo with the two stacks swapped.
            return stepHistory(_redoStack, _undoStack);
        }

        void ISpreadMatrix.UpdateCurrentContract()
        {
            Log.Info("[SpreadMatrixControl] Current contract: {0}", _view.CurrentContract);
        }

        void ISpreadMatrix.OpenPreferences()
        {
            // The preferences dialog is the hosting window's; this build does not have it.
            Log.Info("[SpreadMatrixControl] Preferences requested; no preferences dialog is attached.");
        }

        void ISpreadMatrix.OpenAccountSelector()
        {
            Log.Info("[SpreadMatrixControl] Account selector requested; no account selector is attached.");
        }

        void ISpreadMatrix.CreateQFormula()
        {
            Log.Info("[SpreadMatrixControl] QFormula creation requested; no formula editor is attached.");
        }

        void ISpreadMatrix.EditQFormula()
        {
            Log.Info("[SpreadMatrixControl] QFormula editing requested; no formula editor is attached.");
        }

        /// <summary>
        /// The default limit execution pattern of the routing for the given number of legs.
        /// </summary>
        bool ISpreadMatrix.CreateLimitExecutionPattern(string symbol, int legsCount, out string pattern)
        {
            // The out value must be assigned on every path, including the early return of false.
            pattern = null;
            ITradeRouting routing = getTradeRouting();
            ILimitExecutionPattern executionPattern = routing == null ? null : routing.GetLimitExecutionPattern();
            if (executionPattern == null)
            {
                return false;
            }
            // The routing's pattern object is reset to the defaults for the given leg count on
            // each call, before it is serialized.
            executionPattern.ResetToDefault(legsCount);
            pattern = executionPattern.Serialize();
            return true;
        }

        public event EventHandler<ModelChangedEventArgs> ModelChanged;

        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces the current view with a new one of the given type. The old view is unsubscribed
        /// first so its disposal cannot push snapshots into history.
        /// </summary>
        private void createView(SpreadMatrixViewType viewType)
        {
            if (_view != null)
            {
                _view.DocumentChanged -= view_DocumentChanged;
                _view.Dispose();
            }
            _viewType = viewType;
            _toolBar.IsTableViewType = viewType == SpreadMatrixViewType.Table;
            if (viewType == SpreadMatrixViewType.Table)
            {
                _view = new SpreadMatrixTableView(_panel, this, _dialogLauncher, _orderGraphics, _accountProvider, _tradingStateProvider);
            }
            else
            {
                _view = new SpreadMatrixPyramidView(_panel, this, _dialogLauncher, _orderGraphics, _accountProvider, _tradingStateProvider);
            }
            _view.IsScrollable = _isViewScrollable;
            _view.DocumentChanged += view_DocumentChanged;
            // The history is cleared together with the view because its snapshots were written by
            // the view being replaced. With no baseline, the new view's first DocumentChanged
            // pushes nothing onto the undo stack and only records a snapshot.
            _lastRollbackArchive = null;
            _undoStack.Clear();
            _redoStack.Clear();
        }

        /// <summary>
        /// A null model is passed on to the handlers as it is, and the toolbar keeps its last
        /// settings. Afterwards, trading requests find no routing until a model is set.
        /// </summary>
        private void setModel(ISpreadMatrixModel model, ModelChangeReason reason)
        {
            _model = model;
            if (model != null)
            {
                _toolBar.SetPositionTrackingType(model.PositionTrackingType);
                _toolBar.SetOpenCloseType(model.OpenCloseType);
            }
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot null it.
            EventHandler<ModelChangedEventArgs> handler = ModelChanged;
            if (handler != null)
            {
                handler(this, new ModelChangedEventArgs(model, reason));
            }
            // The snapshot is taken after the handlers have given the model to the view, and it
            // becomes the new baseline without being pushed. Switching models is therefore not
            // itself an undo step.
            _lastRollbackArchive = takeRollbackArchive();
        }

        private ITradeRouting getTradeRouting()
        {
            if (_model == null)
            {
                Log.Warn("[SpreadMatrixControl] Trading request without a model.");
                return null;
            }
            return _model.GetTradeRouting();
        }

        private byte[] takeRollbackArchive()
        {
            var writer = new BitWriter();
            _view.SerializeToRollbackArchive(writer);
            return writer.Bytes;
        }

        /// <summary>
        /// Example: with undo holding [A] and a baseline of B, Undo pops A, pushes B onto redo,
        /// restores A and makes A the baseline; Redo then pops B and pushes A back. With an empty
        /// source stack, the method returns false and leaves the view unchanged.
        /// </summary>
        private bool stepHistory(Stack<byte[]> from, Stack<byte[]> to)
        {
            if (from.Count == 0)
            {
                return false;
            }
            byte[] archive = from.Pop();
            // With no baseline, the view's current state is captured instead, so the stack being
            // stepped to always gets something to return to.
            to.Push(_lastRollbackArchive ?? takeRollbackArchive());
            // The flag stops the DocumentChanged events raised by the restore from pushing onto
            // the undo stack and clearing redo. The finally block resets it even if the restore
            // throws.
            _isRollingBack = true;
            try
            {
                _view.DeserializeFromRollbackArchive(new BitReader(archive), true);
            }
            finally
            {
                _isRollingBack = false;
            }
            _lastRollbackArchive = archive;
            return true;
        }

        /// <summary>
        /// Example: after setModel records S0, an edit pushes S0 onto the undo stack, clears redo,
        /// and records S1 as the new baseline.
        /// </summary>
        private void view_DocumentChanged(object sender, EventArgs e)
        {
            if (_isRollingBack)
            {
                return;
            }
            if (_lastRollbackArchive != null)
            {
                _undoStack.Push(_lastRollbackArchive);
                _redoStack.Clear();
            }
            _lastRollbackArchive = takeRollbackArchive();
        }

        private void preferencesTable_Changed(object sender, CumulativeEventArgs<PreferencesKey> e)
        {
            // The matrix style (grid, headers, focus) follows the colour theme preference; the
            // views apply the nugget part of it themselves.
            if (e.ChangedKeys.Contains(PreferencesKey.ColorTheme))
            {
                _style.ApplyColorTheme(_preferencesTable.GetPreference<EColorTheme>(PreferencesKey.ColorTheme));
            }
            // Visibility is recomputed on every change, whichever keys changed, because it depends
            // on IsTradeModeOn.
            updateToolBarVisibility();
        }

        private void updateToolBarVisibility()
        {
            _toolBar.Visible = _isTradingToolBarEnabled && _preferencesTable.GetPreference<bool>(PreferencesKey.IsTradeModeOn);
        }

        #endregion

        #region Fields

        /// <summary>
        /// The style and the preference table are created and owned by each control; the style is
        /// disposed with the control.
        /// </summary>
        private readonly SpreadMatrixStyle _style = new SpreadMatrixStyle();
        private readonly PreferencesTable _preferencesTable = new PreferencesTable();
        private readonly SpreadMatrixPanel _panel;
        private readonly TradingToolBar _toolBar;
        private readonly IDialogAndViewLauncher _dialogLauncher;
        private readonly IOrderGraphics _orderGraphics;
        private readonly IAccountProvider _accountProvider;
        private readonly ITradingStateProvider _tradingStateProvider;
        private readonly Stack<byte[]> _undoStack = new Stack<byte[]>();
        private readonly Stack<byte[]> _redoStack = new Stack<byte[]>();
        private ISpreadMatrixView _view;
        private SpreadMatrixViewType _viewType;
        private ISpreadMatrixModel _model;
        /// <summary>
        /// A snapshot of the view's current state; it is what gets pushed on the next document
        /// change or history step.
        /// </summary>
        private byte[] _lastRollbackArchive;
        private bool _isRollingBack;
        private bool _isViewScrollable = true;
        private bool _isTradingToolBarEnabled = true;

        #endregion
    }
}
