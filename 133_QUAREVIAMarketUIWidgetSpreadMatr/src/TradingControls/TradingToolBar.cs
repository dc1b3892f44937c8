/*
 * A WinForms toolbar that lets the user set a trade ratio, the working and monitored leg choices,
 * the order fill effect and an order size, and raises one event for each kind of change. All child
 * controls sit in one panel docked at the top. The ratio box and combo boxes are chained left to
 * right, while the size group (label, text box, preset buttons) is either packed right after them
 * or pushed to the right edge, and this layout is recomputed on resize and on mode changes. Every
 * quantity change goes through setQuantity, which keeps the value at zero or above, can rewrite
 * the text and can raise TradingQuantityChanged. An injected order-size formatter parses and
 * formats the text and decides whether sizes are fractional; in fractional mode the text box
 * widens, accepts more characters and the preset buttons are hidden. Formatter events are
 * marshalled onto the UI thread before they touch any control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.RatioEditBox;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderSizeFormatter;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using Button = QUAREVIA.Framework.UI.Controls.Button.Button;
using TextBox = QUAREVIA.Framework.UI.Controls.TextBox.TextBox;
using OrderType = QUAREVIA.Market.Model.SpreadMatrixContract.OrderType;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TradingControls
{
    /// <summary>
    /// Trading toolbar internal control. Control provides possibility for orders creation and contains:
    ///        Trade ratio, order fill effect chooser, quantity selector tool
    /// </summary>
    internal class TradingToolBar : UserControl
    {
		#region Contants

        /// <summary>
        /// Whole-number mode uses this as the text box MaxLength and as the length limit when
        /// formatting or stepping sizes.
        /// </summary>
        public const UInt16 MAX_ORDER_SIZE_LENGTH = 4;
        /// <summary>
        /// Fractional mode uses this instead of MAX_ORDER_SIZE_LENGTH for the text box MaxLength
        /// and for formatting.
        /// </summary>
        public const UInt16 MAX_FRAC_ORDER_SIZE_LENGTH = 12;

		private const string QUANTITY_LABEL_TEXT = "Size";
        private const int PANEL_HEIGHT = 27;
        private const int BUTTON_WIDTH = 30;
        private const int BUTTON_HEIGHT = 22;
        private const int QTY_BUTTON_MAX_CAPTION_LENGTH = 4;

        private const int QTY_TEXTBOX_WIDTH = 37;
        private const int QTY_LABEL_WIDTH = 26;

        private static class Margins
        {
            public const int QUANTITY_LABEL_LEFT = 2;
            public const int QUANTITY_LABEL_RIGHT = 2;

            public const int QUANTITY_TEXTBOX_LEFT = 2;
            public const int QUANTITY_TEXTBOX_RIGHT = 3;

            public const int QUANTITY_BUTTON_LEFT = 2;
            public const int QUANTITY_BUTTON_RIGHT = 2;
        }
        /// <summary>
        /// Supplies the text box's first text. It also builds the negative sentinel that
        /// qtyTextBox_TextChanged writes into _quantity.
        /// </summary>
        public static readonly decimal DEFAULT_QUANTITY = 1;
        /// <summary>
        /// Lower bound applied by setQuantity; a cleared text box and an unparseable format change
        /// both reset the quantity to this value.
        /// </summary>
        public static readonly decimal MINIMUM_ORDER_SIZE = 0;

        private const int TRADE_RATIO_AUTO_APPLY_TIMEOUT = 3000;
        #endregion

		#region Fields

        private Panel _panel;
        private RatioEditBox _ratioEditBox;
        private WorkingLegComboBox _workingLegBox;
        private MonitoredLegComboBox _monitoredLegBox;
        private OrderFillEffectComboBox _orderFillEffectBox;
        private OrderSizeLabel _qtyLabel;
        private TextBox _qtyTextBox;
        private List<Button> _qtyButtons;
        private ToolTip _toolTip;
        /// <summary>
        /// Starts true to match the ratio box, which is visible by default.
        /// </summary>
        bool _isTableViewType = true;

        /// <summary>
        /// One preset button is created for each entry, so the number of buttons always equals this
        /// array's length.
        /// </summary>
        private decimal[] _predefinedQuantities = new decimal[]{1, 5, 10, 20, 50, 100};
        /// <summary>
        /// Starts at 1 to match the text box's first text, DEFAULT_QUANTITY.
        /// </summary>
        private decimal _quantity = 1;

        private bool _areMarketOrdersAvailable = true;
        private bool _areLimitOrdersAvailable = true;

        private readonly QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics.IOrderGraphics _orderGraphics;
        private readonly QUAREVIA.Market.Service.OrdPosTrkAdapterContract.IOrdPosTrkUtility _ordPosTrkUtility;

        private readonly SpreadMatrixStyle _style;

        private EOrderSizeButtonsBehavior _behavior;
        private bool _isQuantityDecimal;
        private IOrderSizeFormatter _orderSizeFormatter;

        /// <summary>
        /// Tells setQuantity which side effects to run once the value has actually changed.
        /// </summary>
        [Flags]
        private enum SetQuantityParameters
        {
            None = 0x0,
            RaiseEvent = 0x1,
            RefreshText = 0x2,
            RaiseEventAndRefreshText = RaiseEvent | RefreshText
        }
        #endregion

		#region Constructors

        /// <summary>
        /// _style, _orderGraphics and _ordPosTrkUtility must be assigned before
        /// initializeComponent, because it builds the fill effect box from the latter two and
        /// applies the style. Only style is checked for null.
        /// </summary>
        internal TradingToolBar(SpreadMatrixStyle style, 
            IOrderGraphics orderGraphics, IOrdPosTrkUtility ordPosTrkUtility)
		{
            QUAREVIAUtils.VerifyArgumentNotNull(style, "style");

            _style = style;
            _orderGraphics = orderGraphics;
            _ordPosTrkUtility = ordPosTrkUtility;

            initializeComponent();
            // Subscribed after the controls exist, so a style change always finds a built toolbar
            // to restyle.
            this._style.Changed += new EventHandler<EventArgs>(spreadMatrixStyle_Changed);
        }
        #endregion

        public WorkingLegs WorkingLegs
        {
            get { return _workingLegBox.WorkingLegs; }
            set { _workingLegBox.WorkingLegs = value; }
        }

        public OrderType MonitoredLegsOrderType
        {
            get { return _monitoredLegBox.MonitoredLegsOrderType; }
            set { _monitoredLegBox.MonitoredLegsOrderType = value; }
        }

        public OrderFillEffect OrderFillEffect
        {
            get
            {
                return _orderFillEffectBox.GetSelectedOrderFillEffect();
            }
            set
            {
                _orderFillEffectBox.SetSelectedOrderFillEffect(value);
            }
        }

        public bool AreMarketOrdersAvailable
        {
            get { return _areMarketOrdersAvailable; }
            set
            {
                // Setting the same value does nothing, so no enable state is touched.
                if (_areMarketOrdersAvailable == value)
                    return;

                _areMarketOrdersAvailable = value;
                // The ratio box stays enabled while either market or limit orders are available.
                _ratioEditBox.Enabled = value || _areLimitOrdersAvailable;
            }
        }

        public bool IsMktItemEnabled
        {
            get { return _monitoredLegBox.IsMktItemEnabled; }
            set { _monitoredLegBox.IsMktItemEnabled = value; }
        }

        public bool AreLimitOrdersAvailable
        {
            get { return _areLimitOrdersAvailable; }
            set
            {
                if (_areLimitOrdersAvailable == value)
                    return;

                _areLimitOrdersAvailable = value;
                // Only the leg combo boxes depend on limit orders. The ratio box is recomputed
                // from both flags.
                _workingLegBox.Enabled = value;
                _monitoredLegBox.Enabled = value;
                _ratioEditBox.Enabled = _areMarketOrdersAvailable || _areLimitOrdersAvailable;
            }
        }

        public bool IsTableViewType
        {
            get { return _isTableViewType;}
            set
            {
                if (_isTableViewType == value)
                    return;

                _isTableViewType = value;
                _workingLegBox.IsTableViewType = value;
                // The ratio box exists only in table view. Layout is redone because
                // updateControlsPosition and updateAnchoring skip it when it is hidden.
                _ratioEditBox.Visible = _isTableViewType;

                updateAnchoring();
                updateVisibility();
            }
        }

        public double[] TradeRatio
        {
            get { return _ratioEditBox.TradeRatio; }
            set { _ratioEditBox.TradeRatio = value; }
        }

        public bool IsTradeRatioUpdatePending
        {
            // True while the ratio box holds an edit that it has not yet applied.
            get { return _ratioEditBox.IsModified; }
        }
 

        public override Size MinimumSize
        {
            get
            {
                // Only the size label and text box count toward the minimum size. The combo boxes
                // and preset buttons may be pushed out of view or hidden by updateVisibility.
                int labelWidth = _qtyLabel.PreferredSize.Width + _qtyLabel.Margin.Horizontal;
                int textBoxWidth = _qtyTextBox.Width + _qtyTextBox.Margin.Horizontal;
                return new Size(labelWidth + textBoxWidth, _panel.Height);
            }
        }

        public event EventHandler OrderSizeLinkClicked;
        public event EventHandler<EventArgs> TradeRatioChanged;
        public event EventHandler<EventArgs> WorkingLegChanged;
        public event EventHandler<EventArgs> MonitoredLegChanged;
        public event EventHandler<EventArgs> OrderFillEffectChanged;
        public event EventHandler<EventArgs> TradingQuantityChanged;

        public EOrderSizeButtonsBehavior TradingButtonsBehavior
        {
            get { return _behavior; }
            set { _behavior = value; }
        }

        public decimal[] PredefinedOrderSizes
        {
            set
            {
                // Null or empty input raises an assertion and is then ignored, so the current
                // buttons stay.
                ErrorHandlingUtils.Assert(value != null && value.Length > 0, "Bad predefined order sizes array!");
                if (value == null || value.Length == 0)
                    return;

                // With the same count, values are copied in place and only the captions change, so
                // the existing buttons, their handlers and their positions are kept.
                if (_predefinedQuantities.Length == value.Length)
                {
                    value.CopyTo(_predefinedQuantities, 0);
                    for (int i = 0; i < _qtyButtons.Count; i++)
                    {
                        // Captions here come from _orderGraphics, limited to MAX_ORDER_SIZE_LENGTH
                        // characters. initQtyButtons instead uses the plain decimal ToString.
                        _qtyButtons[i].Text = _orderGraphics?.FormatOrderSize(value[i],
                            TradingToolBar.MAX_ORDER_SIZE_LENGTH, 0);
                    }
                }
                else
                {
                    // A different count rebuilds every button. The new buttons then need styling,
                    // positioning and a visibility check, which the next three calls provide.
                    _predefinedQuantities = new decimal[value.Length];
                    value.CopyTo(_predefinedQuantities, 0);
                    initializeOrderSizeButtons();
                    applySpreadMatrixStyle();
                    updateAnchoring();
                    updateVisibility();
                }
            }
        }

        public decimal Quantity
        {
            get { return _quantity; }
            set
            {
                // Without a formatter the value is stored directly and the text is refreshed
                // through the _orderGraphics fallback in updateOrderSizeText.
                if (_orderSizeFormatter == null)
                {
                    setQuantity(value, SetQuantityParameters.RefreshText);
                    return;
                }

                // Switches the mode first, so that the text box MaxLength used below matches the
                // formatter's current fractional setting.
                setIsQuantityDecimal(_orderSizeFormatter.IsFractionalVolume());

                var textValue = _orderSizeFormatter.FormatOrderSizePlain(value, (UInt16)_qtyTextBox.MaxLength);

                if (string.IsNullOrEmpty(textValue))
                {
                    setQuantity(value, SetQuantityParameters.RefreshText);
                    return;
                }

                decimal parsedQuantity;
                // The value is accepted only if its formatted text parses back to the same number.
                // A value that cannot be shown exactly within MaxLength is dropped and the
                // quantity stays as it was.
                _orderSizeFormatter.TryParseOrderSize(textValue, out parsedQuantity);
                if (value == parsedQuantity)
                {
                    setQuantity(value, SetQuantityParameters.RefreshText);
                }
            }
        }

        public AppearanceStyle ButtonStyle
        {
            set
            {
                // Appearance value 1 is replaced by 2 for the three combo boxes only. The preset
                // buttons receive the style unchanged.
                var appearance = (AppearanceStyle)(1) == value
                                     ? (AppearanceStyle)(2)
                                     : value;
                _workingLegBox.Appearance = appearance;
                _monitoredLegBox.Appearance = appearance;
                _orderFillEffectBox.Appearance = appearance;
                foreach (var qtyButton in _qtyButtons)
                {
                    QUAREVIAProButtonUtils.ChangeStyle(qtyButton, value);
                }
            }
        }

        public void SetPositionTrackingType(PositionTrackingType positionTrackingType)
        {
            _orderFillEffectBox.SetPositionTrackingType(positionTrackingType);
        }

        public void SetOpenCloseType(OpenCloseType openCloseType)
        {
            _orderFillEffectBox.SetOpenCloseType(openCloseType);
        }

        public void ShowAutomaticOrderFillEffect(bool showAutomaticOrderFillEffect)
        {
            _orderFillEffectBox.ShowAutomaticOrderFillEffect(showAutomaticOrderFillEffect);
        }

        public void SetOrderSizeFormatter(IOrderSizeFormatter orderSizeFormatter)
        {
            // The toolbar disposes the formatter it is replacing, so a caller must not keep using
            // an instance after passing a new one in.
            if (_orderSizeFormatter != null)
            {
                _orderSizeFormatter.FormatParametersChanged -= orderSizeFormatter_FormatParametersChanged;
                _orderSizeFormatter.DataIsAvailable -= orderSizeFormatter_DataIsAvailable;
                _orderSizeFormatter.Dispose();
            }

            // The argument goes through EnsureArgumentNotNull before being stored, and handlers
            // are attached only to the stored instance.
            _orderSizeFormatter = QUAREVIAUtils.EnsureArgumentNotNull(orderSizeFormatter, "[TradingToolBar] OrderSizeFormatter can not be null.");

            _orderSizeFormatter.FormatParametersChanged += orderSizeFormatter_FormatParametersChanged;
            _orderSizeFormatter.DataIsAvailable += orderSizeFormatter_DataIsAvailable;

            // Refreshes the fractional mode and the quantity text at once for the new formatter.
            updateTradingInterface();
        }

        #region Event raise methods

        private void onTradingQuantityChanged()
        {
            EventsHelper.SafeInvoke(TradingQuantityChanged, this, EventArgs.Empty);
        }

        #endregion

        private void quantityButtonClick(object sender, EventArgs e)
        {
            // Replace sets the quantity to the button's preset value. Any other behavior adds the
            // preset value, so a quantity of 5 with the 10 button becomes 15.
            int index = getAndVerifyButtonIndex((Button)sender);
            if (_behavior == EOrderSizeButtonsBehavior.Replace)
            {
                setQuantity(_predefinedQuantities[index], SetQuantityParameters.RaiseEventAndRefreshText);
            }
            else
            {
                setQuantity(_quantity + _predefinedQuantities[index], SetQuantityParameters.RaiseEventAndRefreshText);
            }
        }

        // this method handles click on quantity buttons using right mouse button
        private void quantityButtonMouseClick(object sender, MouseEventArgs e)
        {
            // Right-button subtraction happens only in IncrementDecrement mode and is wired to
            // MouseDown. The result never drops below 1: a quantity of 5 with the 10 button gives
            // max(-5, 1) = 1.
            if (e.Button == MouseButtons.Right && _behavior == EOrderSizeButtonsBehavior.IncrementDecrement)
            {
                Button qtyButton = (Button)sender;
                int index = getAndVerifyButtonIndex(qtyButton);
                decimal qty = Math.Max(_quantity - _predefinedQuantities[index], 1);
                setQuantity(qty, SetQuantityParameters.RaiseEventAndRefreshText);
                // Puts focus back on the button that was clicked.
                qtyButton.Focus();
            }
        }

        private int getAndVerifyButtonIndex(Button button)
        {
            // A button missing from the list (index -1), or one beyond the preset array, falls
            // back to index 0, so the array access in the callers stays in range.
            int index = _qtyButtons.IndexOf(button);
            if (index >= _predefinedQuantities.Length || index < 0)
            {
                index = 0;
            }
            return index;
        }

        protected override void Dispose(bool disposing)
        {
            Log.Info("[TradingToolBar.Dispose] Control disposing, disposing = {0}", disposing);
            if (disposing)
            {
                // Child event handlers are detached before base disposal, so the children raise
                // nothing into this toolbar while it is being torn down.
                _ratioEditBox.ValueChanged -= ratioEditBox_ValueChanged;

                _qtyTextBox.TextChanged -= qtyTextBox_TextChanged;
                _qtyTextBox.LostFocus -= qtyTextBox_LostFocus;
                _qtyTextBox.MouseWheel -= qtyTextBox_MouseWheel;
                _qtyTextBox.KeyDown -= qtyTextBox_KeyDown;
                _qtyTextBox.KeyUp -= qtyTextBox_KeyUp;

                if (_orderSizeFormatter != null)
                {
                    _orderSizeFormatter.FormatParametersChanged -= orderSizeFormatter_FormatParametersChanged;
                    _orderSizeFormatter.DataIsAvailable -= orderSizeFormatter_DataIsAvailable;
                    _orderSizeFormatter.Dispose();
                    // Set to null so that formatter handlers already queued by BeginInvoke see the
                    // null and return.
                    _orderSizeFormatter = null;
                }
            }
            base.Dispose(disposing);
            Log.Info("[TradingToolBar.Dispose] Disposed.");
        }

        private void initializeComponent()
        {
            this._panel = new Panel();
            this._toolTip = new System.Windows.Forms.ToolTip();
            this._qtyLabel = new OrderSizeLabel();
            this._qtyTextBox = new TextBox();
            this._ratioEditBox = new RatioEditBox();
            this._workingLegBox = new WorkingLegComboBox(this._toolTip);
            this._monitoredLegBox = new MonitoredLegComboBox(this._toolTip);
            // Needs the injected graphics and tracking services, which is why the constructor
            // assigns them before calling this method.
            this._orderFillEffectBox = new OrderFillEffectComboBox(_orderGraphics, _ordPosTrkUtility);
            this._panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panel
            // 
            this._panel.Controls.Add(_ratioEditBox);
            this._panel.Controls.Add(this._workingLegBox);
            this._panel.Controls.Add(this._monitoredLegBox);
            this._panel.Controls.Add(this._orderFillEffectBox);
            this._panel.Controls.Add(this._qtyLabel);
            this._panel.Controls.Add(this._qtyTextBox);
            this._panel.BackColor = Color.Transparent;
            this._panel.AutoSize = false;
            // The children use Padding.Top as their Top, so every control starts 3 pixels below
            // the panel's top edge.
            this._panel.Padding = new Padding(1, 3, 2, 0);
            this._panel.Height = PANEL_HEIGHT;
            this._panel.Dock = DockStyle.Top;
            this._panel.Location = new Point(0, 0);
            this._panel.Name = "_panel";
            // 
            // _ratioEditBox
            // 
            this._ratioEditBox.Top = _panel.Padding.Top;
            this._ratioEditBox.TabIndex = 0;
            this._ratioEditBox.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._ratioEditBox.Left = _ratioEditBox.Margin.Left;
            this._ratioEditBox.ValuesCount = 2;
            this._ratioEditBox.AutoApplyTimeout = TRADE_RATIO_AUTO_APPLY_TIMEOUT;
            // Only table view shows the ratio box; ratioEditBox_ValueChanged filters out changes
            // that happen while it is hidden or disabled.
            this._ratioEditBox.ValueChanged += new System.EventHandler(this.ratioEditBox_ValueChanged);

            // 
            // _workingLegsBox
            // 
            this._workingLegBox.Top = _panel.Padding.Top;
            this._workingLegBox.TabIndex = 1;
            // A leg or fill-effect change is reported when the dropdown closes, through the
            // matching CloseUp handler.
            this._workingLegBox.CloseUp += new System.EventHandler(this.workingLegBox_CloseUp);
            this._workingLegBox.AutoSize = false;
            this._workingLegBox.TextTopMargin = 4;
            this._workingLegBox.TextBottomMargin = 1;
            // 
            // _monitoredLegBox
            // 
            this._monitoredLegBox.Top = _panel.Padding.Top;
            this._monitoredLegBox.TabIndex = 2;
            this._monitoredLegBox.CloseUp += new System.EventHandler(this.monitoredLegBox_CloseUp);
            this._monitoredLegBox.TextTopMargin = 4;
            this._monitoredLegBox.TextBottomMargin = 1;
            // 
            // _orderFillEffectBox
            // 
            this._orderFillEffectBox.Top = _panel.Padding.Top;
            this._orderFillEffectBox.TabIndex = 3;
            this._orderFillEffectBox.CloseUp += new System.EventHandler(this.orderFillEffectBox_CloseUp);
            this._orderFillEffectBox.TextTopMargin = 4;
            this._orderFillEffectBox.TextBottomMargin = 1;

            // 
            // _qtyLabel
            // 
            this._qtyLabel.AutoSize = false;
            this._qtyLabel.BackColor = Color.Transparent;
            this._qtyLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._qtyLabel.Top = _panel.Padding.Top;
            this._qtyLabel.Height = BUTTON_HEIGHT;
            this._qtyLabel.Width = QTY_LABEL_WIDTH;
            this._qtyLabel.Name = "_qtyLabel";
            this._qtyLabel.Text = QUANTITY_LABEL_TEXT;
            this._qtyLabel.TextAlign = ContentAlignment.MiddleCenter;
            this._qtyLabel.LinkClicked += qtyLabelLinkClicked;
            // 
            // _qtyTextBox
            // 
            this._qtyTextBox.Margin = new System.Windows.Forms.Padding(2, 3, 3, 0);
            this._qtyTextBox.Top = _panel.Padding.Top;
            // Sets width and MaxLength for the current mode before the height and text are
            // applied.
            updateQtyTextBoxProperties();
            this._qtyTextBox.Height = BUTTON_HEIGHT;
            this._qtyTextBox.TabStop = true;
            this._qtyTextBox.TabIndex = 4;
            // Assigned before TextChanged is subscribed, so this first text does not pass through
            // qtyTextBox_TextChanged.
            this._qtyTextBox.Text = DEFAULT_QUANTITY.ToString();
            this._qtyTextBox.TextAlign = HorizontalAlignment.Center;
            this._qtyTextBox.TextChanged += new System.EventHandler(this.qtyTextBox_TextChanged);
            this._qtyTextBox.LostFocus += new System.EventHandler(this.qtyTextBox_LostFocus);
            this._qtyTextBox.MouseWheel += new MouseEventHandler(qtyTextBox_MouseWheel);
            this._qtyTextBox.KeyDown += new KeyEventHandler(qtyTextBox_KeyDown);
            this._qtyTextBox.KeyUp += new KeyEventHandler(qtyTextBox_KeyUp);

            this._ratioEditBox.Font = new Font(this._qtyTextBox.Font, FontStyle.Regular);
            // The ratio box can change its own width, so its resize also reruns the toolbar
            // layout.
            this._ratioEditBox.Resize += new EventHandler(tradingToolBar_Resize);
            // 
            // Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panel);

            this.Name = "TradingToolBar";

            // Buttons are built after the panel is attached and before layout, because
            // updateAnchoring and updateVisibility iterate _qtyButtons.
            initializeOrderSizeButtons();

            updateAnchoring();
            updateVisibility();
            this.Resize += new EventHandler(this.tradingToolBar_Resize);
            applySpreadMatrixStyle();
            this._panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void ratioEditBox_ValueChanged(object sender, EventArgs e)
        {
            // In list view, or when neither order kind is available, ratio edits are not reported
            // to listeners.
            if (_ratioEditBox.Visible && _ratioEditBox.Enabled)
            {
                EventsHelper.SafeInvoke(TradeRatioChanged, this, EventArgs.Empty);
            }
        }

        private void monitoredLegBox_CloseUp(object sender, EventArgs e)
        {
            EventsHelper.SafeInvoke(MonitoredLegChanged, this, EventArgs.Empty);
        }

        private void orderFillEffectBox_CloseUp(object sender, EventArgs e)
        {
            EventsHelper.SafeInvoke(OrderFillEffectChanged, this, EventArgs.Empty);
        }

        private void workingLegBox_CloseUp(object sender, EventArgs e)
        {
            EventsHelper.SafeInvoke(WorkingLegChanged, this, EventArgs.Empty);
        }


        private void tradingToolBar_Resize(object sender, EventArgs e)
        {
            updateAnchoring();
            updateVisibility();
        }

        /// <summary>
        /// Decides where the size group goes. It sums the widths plus horizontal margins of every
        /// visible control. If the toolbar is wider than that sum, the group goes to the right
        /// edge; otherwise it is packed after the fill effect box.
        /// </summary>
        private void updateAnchoring()
        {
            updateControlsPosition();

            // calculate controls width
            int width = 0;
            if (_isTableViewType)
                width += _ratioEditBox.Width + _ratioEditBox.Margin.Horizontal;
            width += _workingLegBox.Width + _workingLegBox.Margin.Horizontal +
                     _monitoredLegBox.Width + _monitoredLegBox.Margin.Horizontal +
                     _orderFillEffectBox.Width + _orderFillEffectBox.Margin.Horizontal + 
                     _qtyLabel.Width + _qtyLabel.Margin.Horizontal + 
                     _qtyTextBox.Width + _qtyTextBox.Margin.Horizontal;

            // add order size buttons width
            if (!_isQuantityDecimal)
            {
                foreach (Button button in _qtyButtons)
                {
                    width += button.Width + button.Margin.Horizontal;
                }
            }

            // The check uses the toolbar's Width, while anchorControlsToRight measures from the
            // panel's width.
            if (Width > width)
                anchorControlsToRight();
            else
                anchorControlsToLeft();
        }

        private void updateControlsPosition()
        {
            // Without the ratio box, the working leg box starts at its own left margin.
            if (_isTableViewType)
                _workingLegBox.Left = _ratioEditBox.Right + _ratioEditBox.Margin.Right + _workingLegBox.Margin.Left;
            else
                _workingLegBox.Left = _workingLegBox.Margin.Left;

            // Each box starts after the previous box's right edge plus both margins between them.
            _monitoredLegBox.Left = _workingLegBox.Margin.Right + _workingLegBox.Right + _monitoredLegBox.Margin.Left;
            _orderFillEffectBox.Left = _monitoredLegBox.Margin.Right + _monitoredLegBox.Right + _orderFillEffectBox.Margin.Left;
        }

        private void anchorControlsToLeft()
        {
            // The label follows the fill effect box, and the text box and buttons follow it. For
            // example, a text box ending at x = 300 with right margin 3 puts the first button at
            // 303 + 2 = 305 and the next at 305 + 30 + 2 + 2 = 339.
            _qtyLabel.Left = _orderFillEffectBox.Right + _orderFillEffectBox.Margin.Right + _qtyLabel.Margin.Left;
            _qtyTextBox.Left = _qtyLabel.Margin.Right + _qtyLabel.Right + _qtyTextBox.Margin.Left;

            int left = _qtyTextBox.Right + _qtyTextBox.Margin.Right;
            if (!_isQuantityDecimal)
            {
                for (int i = 0; i < _qtyButtons.Count; i++)
                {
                    Button button = _qtyButtons[i];
                    left += button.Margin.Left;
                    button.Left = left;
                    left += button.Width + button.Margin.Right;
                }
            }
        }

        private void anchorControlsToRight()
        {
            // Walks from the panel's right edge toward the left, starting with the last button.
            // Each control's right edge is placed just inside the left margin of the control to
            // its right.
            int right = _panel.Width;
            if (!_isQuantityDecimal)
            {
                for (int i = _qtyButtons.Count - 1; i >= 0; i--)
                {
                    Button button = _qtyButtons[i];
                    right -= button.Margin.Right + button.Width;
                    button.Left = right;
                    right -= button.Margin.Left;
                }
            }

            right -= _qtyTextBox.Margin.Right + _qtyTextBox.Width;
            _qtyTextBox.Left = right;

            // The label takes this x directly. The space after it is the text box's left margin
            // plus the label's right margin.
            right -= _qtyTextBox.Margin.Left + _qtyLabel.Width + _qtyLabel.Margin.Right;
            _qtyLabel.Left = right;
        }

        private void updateVisibility()
        {
            foreach (Button button in _qtyButtons)
            {
                // A button is shown only in whole-number mode, and only when its right edge lies
                // strictly inside the panel. With a panel width of 400, a button at x = 370 with
                // width 30 ends at 400 and is hidden.
                button.Visible = !_isQuantityDecimal && _panel.Width > (button.Left + button.Width);
            }
        }
        
        private void qtyTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Up and Down arrows step the size; Up steps by +1 and Down by -1 through the
            // formatter.
            if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down)
                return;
            int direction = e.KeyCode == Keys.Up ? 1 : -1;
            var newValue = _orderSizeFormatter?.GetOrderSizeAtDistanceFromCurrent(
                _quantity,
                direction,
                _isQuantityDecimal ? TradingToolBar.MAX_FRAC_ORDER_SIZE_LENGTH : TradingToolBar.MAX_ORDER_SIZE_LENGTH);
            // With no formatter the step is null and the current quantity is passed back, so
            // setQuantity returns without any change.
            setQuantity(newValue.HasValue ? newValue.GetValueOrDefault() : _quantity, SetQuantityParameters.RaiseEventAndRefreshText);
            // Marks the key as handled so the arrow does not also move the caret.
            e.Handled = true;
        }

        private void qtyTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape moves focus to the next control in the parent's tab order, which leaves
                // the text box.
                this.Parent.SelectNextControl(this.ActiveControl, true, true, true, true);
                e.Handled = true;
            }

            if (e.KeyCode == Keys.Return)
            {
                // Enter rewrites the text from the stored quantity, which discards any partial or
                // reformatted input.
                updateOrderSizeText();
                e.Handled = true;
            }
        }

        private void qtyTextBox_MouseWheel(object sender, MouseEventArgs e)
        {
            // Each wheel notch moves one step in the direction of the delta's sign, using the same
            // formatter stepping as the arrow keys.
            var newValue =
                _orderSizeFormatter?.GetOrderSizeAtDistanceFromCurrent(_quantity, Math.Sign(e.Delta), _isQuantityDecimal ? MAX_FRAC_ORDER_SIZE_LENGTH : MAX_ORDER_SIZE_LENGTH);
            setQuantity(newValue.HasValue ? newValue.GetValueOrDefault() : _quantity, SetQuantityParameters.RaiseEventAndRefreshText);
            // Keeps the caret at the end of the text after the wheel changes it.
            _qtyTextBox.SelectionStart = _qtyTextBox.Text.Length;
        }

        private void initializeOrderSizeButtons()
        {
            // The panel layout is suspended while old buttons are disposed and new ones are added,
            // so it is not recalculated for each button.
            this._panel.SuspendLayout();
            initializeButtonsList();

            // initialize all of the order sizes buttons
            initQtyButtons();
            addButtonsToTableLayout();
            this._panel.ResumeLayout();
        }

        private void initializeButtonsList()
        {
            if (_qtyButtons != null && _qtyButtons.Count > 0)
            {
                foreach (Button button in _qtyButtons)
                {
                    // Disposing each old button takes it off the panel before replacement buttons
                    // are created.
                    button.Dispose();
                }
            }
            _qtyButtons = new List<Button>(_predefinedQuantities.Length);
            for (int i = 0; i < _predefinedQuantities.Length; i++)
            {
                Button button = new Button();
                button.Top = _panel.Padding.Top;
                _qtyButtons.Add(button);
                _panel.Controls.Add(button);
            }
        }

        private void addButtonsToTableLayout()
        {
            // Adds the label and text box again, followed by every button in preset order.
            _panel.Controls.Add(_qtyLabel);
            _panel.Controls.Add(_qtyTextBox);
            for (int i = 0; i < _predefinedQuantities.Length; i++)
            {
                _panel.Controls.Add(_qtyButtons[i]);
            }
        }

        private void initQtyButtons()
        {
            for (int i = 0; i < _qtyButtons.Count; i++)
            {
                decimal value = _predefinedQuantities[i];
                Button button = _qtyButtons[i];
                button.Name = "_qtyButton" + i;
                button.Width = BUTTON_WIDTH;
                button.Height = BUTTON_HEIGHT;
                button.MinimumSize = new Size(BUTTON_WIDTH, BUTTON_HEIGHT);
                button.Padding = new Padding(0, 2, 0, 0);
                button.Margin = new Padding(2, 3, 2, 0);
                button.TabStop = true;
                // Buttons take tab stops right after the text box (index 4), so six buttons get
                // indexes 5 through 10.
                button.TabIndex = _qtyTextBox.TabIndex + 1 + i;
                button.Text = value.ToString();
                button.UseVisualStyleBackColor = true;
                button.Click += new EventHandler(quantityButtonClick);
                // Wired to MouseDown, not MouseClick, so a right-button press alone triggers the
                // decrement.
                button.MouseDown += new MouseEventHandler(quantityButtonMouseClick);
            }
        }

        private void spreadMatrixStyle_Changed(object sender, EventArgs e)
        {
            applySpreadMatrixStyle();
        }

        private void applySpreadMatrixStyle()
        {
            // One font instance from the style is shared by the label and all the buttons.
            Font font = _style.TradingToolBarFontData.CreateFont();
            _qtyLabel.Font = font;
            _qtyLabel.NormalLinkColor = _style.OrderSizeLinkNormalColor;
            _qtyLabel.PressedLinkColor = _style.OrderSizeLinkPressedColor;
            _qtyLabel.HoveredLinkColor = _style.OrderSizeLinkHoveredColor;
            _qtyTextBox.ForeColor = _style.TradingToolBarTextColor;
            this.BackColor = _style.TradingToolBarBackgroundColor;
            for (int i = 0; i < _qtyButtons.Count; i++)
            {
                var button = _qtyButtons[i];
                button.Font = font;
                button.NormalTextColor = _style.TradingToolBarTextColor;
            }
        }

        private void qtyTextBox_TextChanged(object sender, EventArgs e)
        {
            // Modified is true only for user edits. It is reset here so that later programmatic
            // text changes are not taken for user input, and it decides whether the change event
            // is raised.
            var isTextModifiedByUser = _qtyTextBox.Modified;
            if (isTextModifiedByUser)
            {
                _qtyTextBox.Modified = false;
            }

            // Is need to set default quantity after clearing text box
            if (string.IsNullOrEmpty(_qtyTextBox.Text))
            {
                // Sets a sentinel of -100 so that the setQuantity call below cannot return early
                // on equality, even when the quantity is already 0. The text is then refreshed
                // from 0.
                _quantity = -1*TradingToolBar.DEFAULT_QUANTITY*100;
                setQuantity(TradingToolBar.MINIMUM_ORDER_SIZE,
                    isTextModifiedByUser ? SetQuantityParameters.RaiseEventAndRefreshText : SetQuantityParameters.RefreshText);
                // Selects the refreshed text so that the next keystroke replaces it.
                _qtyTextBox.SelectAll();
                return;
            }

            decimal result;
            if (_orderSizeFormatter != null && _orderSizeFormatter.TryParseOrderSize(_qtyTextBox.Text, out result))
            {
                // Valid text updates the quantity without rewriting the text, which leaves the
                // user's typing and caret alone. The event is raised only for user edits.
                setQuantity(result, isTextModifiedByUser ? SetQuantityParameters.RaiseEvent : SetQuantityParameters.None);
            }
            else
            {
                // Unparseable input is replaced by the text of the last valid quantity.
                updateOrderSizeText();
            }
        }

        private void qtyTextBox_LostFocus(object sender, EventArgs e)
        {
            updateOrderSizeText();
        }

        private void qtyLabelLinkClicked(object sender, EventArgs e)
        {
            EventsHelper.SafeInvoke(OrderSizeLinkClicked, this, e);
            // A label link click reports both the link and a quantity change, even when the
            // quantity did not change.
            onTradingQuantityChanged();
        }

        private void setQuantity(decimal quantity, SetQuantityParameters parameters)
        {
            // Checked before clamping, so the same value does nothing. Values clamped to the
            // current value do nothing too: a request of -5 while at 0 neither refreshes the text
            // nor raises an event.
            if (this._quantity == quantity)
                return;
            quantity = Math.Max(quantity, MINIMUM_ORDER_SIZE);
            if (this._quantity != quantity)
            {
                _quantity = quantity;
                // The text is rewritten before listeners are told, so handlers read text that
                // matches the new value.
                if (parameters.HasFlag(SetQuantityParameters.RefreshText))
                    updateOrderSizeText();
                if (parameters.HasFlag(SetQuantityParameters.RaiseEvent))
                    onTradingQuantityChanged();
            }
        }

        private void updateOrderSizeText()
        {
            // Fractional mode allows 12 characters and whole-number mode allows 4.
            string textValue = _orderSizeFormatter
                ?.FormatOrderSizePlain(_quantity, _isQuantityDecimal ? MAX_FRAC_ORDER_SIZE_LENGTH : MAX_ORDER_SIZE_LENGTH);

            // With no formatter, or empty output, the text comes from _orderGraphics and the caret
            // logic below is skipped.
            if (string.IsNullOrEmpty(textValue))
            {
                _qtyTextBox.Text = _orderGraphics.FormatOrderSizePlain(_quantity, (UInt16)_qtyTextBox.MaxLength, MAX_FRAC_ORDER_SIZE_LENGTH);
                return;
            }

            if (_qtyTextBox.Text != textValue)
            {
                var currentSelectionStart = _qtyTextBox.SelectionStart;
                var previousSelectionIsEnd = false;
                // If the caret was at the end, at the start, or past the new text's length, it is
                // placed at the end of the new text. Otherwise it moves one position left: with
                // "125" and the caret at 2, new text "12" puts the caret at 1.
                if (currentSelectionStart == _qtyTextBox.TextLength || currentSelectionStart == 0 || currentSelectionStart > textValue.Length)
                {
                    previousSelectionIsEnd = true;
                }
                var newSelectionStart = currentSelectionStart - 1; // when quantity changed by mouse wheel, selection stays
                _qtyTextBox.Text = textValue;
                _qtyTextBox.SelectionStart = previousSelectionIsEnd ? _qtyTextBox.Text.Length : newSelectionStart;
            }
        }

        private void orderSizeFormatter_FormatParametersChanged(object sender, EventArgs e)
        {
            // The formatter may raise this off the UI thread. The handler is re-posted to the
            // control's thread and runs from there.
            if (InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(this.orderSizeFormatter_FormatParametersChanged), new object[] { sender, e });
                return;
            }

            // A post that arrives after disposal, or after the formatter was cleared, is ignored.
            if (IsDisposed || _orderSizeFormatter == null)
            {
                return;
            }

            setIsQuantityDecimal(_orderSizeFormatter.IsFractionalVolume());

            // Runs after setIsQuantityDecimal, so MaxLength already reflects the new mode.
            var oldQuantityPresentation = _orderSizeFormatter.FormatOrderSizePlain(_quantity, (UInt16)_qtyTextBox.MaxLength);
            decimal oldQuantity;
            _orderSizeFormatter.TryParseOrderSize(oldQuantityPresentation, out oldQuantity);
            // If the new format gives shorter text than the box shows and no longer round-trips to
            // the stored quantity, the quantity resets to the minimum.
            if ((oldQuantityPresentation.Length < _qtyTextBox.TextLength) && (oldQuantity != _quantity))
            {
                setQuantity(MINIMUM_ORDER_SIZE, SetQuantityParameters.RefreshText);
            }
            else
            {
                // A quantity already at the minimum raises the same pair of events as a label link
                // click.
                if (_quantity == MINIMUM_ORDER_SIZE)
                {
                    EventsHelper.SafeInvoke(OrderSizeLinkClicked, this, EventArgs.Empty);
                    onTradingQuantityChanged();
                }
                else
                {
                    updateOrderSizeText();
                }
            }
        }

        private void orderSizeFormatter_DataIsAvailable(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // Marshalled to the UI thread and guarded against disposal in the same way as the
                // format-change handler.
                this.BeginInvoke(new EventHandler(this.orderSizeFormatter_DataIsAvailable), new object[] { sender, e });
                return;
            }

            if (IsDisposed || _orderSizeFormatter == null)
            {
                return;
            }

            updateTradingInterface();
        }

        private void updateQtyTextBoxProperties()
        {
            // Fractional mode triples the width to 111 pixels; whole-number mode keeps 37.
            _qtyTextBox.Width = _isQuantityDecimal ? QTY_TEXTBOX_WIDTH*3 : QTY_TEXTBOX_WIDTH;
            _qtyTextBox.MaxLength = _isQuantityDecimal ? MAX_FRAC_ORDER_SIZE_LENGTH : MAX_ORDER_SIZE_LENGTH;
        }

        private void setIsQuantityDecimal(bool isQuantityDecimal)
        {
            if (_isQuantityDecimal == isQuantityDecimal)
                return;

            _isQuantityDecimal = isQuantityDecimal;

            // The mode flag can be stored before the text box exists. Layout is redone only once
            // the controls have been built.
            if (_qtyTextBox == null)
                return;

            // Width and MaxLength change first, because updateAnchoring measures the text box and
            // updateVisibility depends on the new mode.
            updateQtyTextBoxProperties();
            updateAnchoring();
            updateVisibility();
        }

        private void updateTradingInterface()
        {
            // Requires a non-null formatter. Both callers run only after one has been stored.
            setIsQuantityDecimal(_orderSizeFormatter.IsFractionalVolume());

            updateOrderSizeText();
        }

        #region For testing

        protected internal TextBox QuantityTextBox
        {
            get { return _qtyTextBox; }
        }

        protected internal List<Button> QuantityButtons
        {
            get { return _qtyButtons; }
        }

        // This method is provided for testing purposes only.
        // It simulates a quantity button click.
        protected internal void QuantityButtonClick(int index)
        {
            // The List indexer throws ArgumentOutOfRangeException for an index outside the button
            // list. After that, the click follows the same path as a real button click.
            var button = QuantityButtons[index];
            quantityButtonClick(button, EventArgs.Empty);
        }

        #endregion
    }
}
