/*
 * Keeps the account, symbol and status choices stacked in three rows and turns user edits of them
 * into one FilterDataChanged event. Every change event of the three inputs goes to
 * onFilterControlChanged. It drops the event while _isUpdating is set, and the constructor,
 * SetFilterData and SetSymbols set that flag around their own edits. GetFilterData reads the three
 * selections back and adds the dates stored by the last SetFilterData. The symbol box always
 * starts with an empty entry, and getOrAddSymbolItem appends any symbol that is asked for but not
 * listed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ComboBox;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.AccountSelectorControl;

namespace QUAREVIA.Trading.AlgoOrderMonitor.UI
{
    /// <summary>
    /// Filter pane of the monitor: the accounts (through the account selector the factory creates),
    /// the symbol and the order status of the orders to show. A change made by the user raises
    /// <see cref="FilterDataChanged"/>; <see cref="SetFilterData"/> and <see cref="SetSymbols"/> raise
    /// nothing. The dates of the filter are kept as they were set.
    /// </summary>
    public class AlgoOrderFilterControl : UserControl
    {
        /// <summary>
        /// Row n (from 0) starts at (n + 1) * MARGIN + n * ROW_HEIGHT, so the status row starts at
        /// 3 * 3 + 2 * 21 = 51.
        /// </summary>
        private const int MARGIN = 3;
        private const int ROW_HEIGHT = 21;

        private readonly IAccountSelector _accountSelector;
        private readonly EditableComboBox _symbolComboBox;
        private readonly System.Windows.Forms.ComboBox _orderStatusComboBox;

        /// <summary>
        /// No input edits these dates; only SetFilterData replaces them, and GetFilterData hands
        /// them back unchanged.
        /// </summary>
        private OrderDate _startDate = OrderDate.CurrentDate;
        private OrderDate _endDate = OrderDate.CurrentDate;

        /// <summary>
        /// Set while the controls are filled from code, so that their change events are not taken
        /// for a change by the user.
        /// </summary>
        private bool _isUpdating;

        public AlgoOrderFilterControl(IAccountSelectorFactory accountSelectorFactory)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(accountSelectorFactory, "accountSelectorFactory");

            SuspendLayout();
            // The account selector's handler is attached before its setup calls, so any change
            // event those calls raise is ignored until the flag is cleared.
            _isUpdating = true;

            _accountSelector = accountSelectorFactory.Create(this);
            _accountSelector.SetTabIndex(0);
            _accountSelector.SelectedAccountsChanged += onFilterControlChanged;

            _symbolComboBox = new EditableComboBox();
            _symbolComboBox.Name = "SymbolComboBox";
            _symbolComboBox.TabIndex = 1;
            // The empty symbol stands for all symbols.
            _symbolComboBox.Items.Add(new ComboBoxItem(string.Empty));
            _symbolComboBox.SelectedIndex = 0;
            _symbolComboBox.SelectedIndexChanged += onFilterControlChanged;
            Controls.Add(_symbolComboBox);

            _orderStatusComboBox = new System.Windows.Forms.ComboBox();
            _orderStatusComboBox.Name = "OrderStatusComboBox";
            _orderStatusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _orderStatusComboBox.TabIndex = 2;
            // Distinct keeps one item for enum names that share a value, because GetValues returns
            // one entry per name.
            foreach (OrderStatus orderStatus in Enum.GetValues(typeof(OrderStatus)).Cast<OrderStatus>().Distinct())
            {
                _orderStatusComboBox.Items.Add(orderStatus);
            }
            _orderStatusComboBox.SelectedItem = OrderStatus.All;
            _orderStatusComboBox.SelectedIndexChanged += onFilterControlChanged;
            Controls.Add(_orderStatusComboBox);

            _isUpdating = false;
            ResumeLayout();
            // Runs after all children exist; size changes before this point skip layout in
            // OnSizeChanged.
            layoutControls();
        }

        public OrderFilterData GetFilterData()
        {
            // With no ComboBoxItem selected, the symbol falls back to empty, meaning all symbols;
            // the status likewise falls back to All.
            var symbolItem = _symbolComboBox.SelectedItem as ComboBoxItem;
            string symbol = symbolItem != null ? symbolItem.Text : string.Empty;
            var orderStatus = _orderStatusComboBox.SelectedItem is OrderStatus ? (OrderStatus)_orderStatusComboBox.SelectedItem : OrderStatus.All;
            return new OrderFilterData(_accountSelector.GetSelectedAccounts(), symbol, _startDate, _endDate, orderStatus);
        }

        public void SetFilterData(OrderFilterData orderFilterData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(orderFilterData, "orderFilterData");

            _isUpdating = true;
            try
            {
                _accountSelector.SetSelectedAccounts(orderFilterData.AccountCollection);
                // A symbol that is not listed yet is appended, so the filter still shows it.
                _symbolComboBox.SelectedItem = getOrAddSymbolItem(orderFilterData.Symbol);
                _orderStatusComboBox.SelectedItem = orderFilterData.OrderStatus;
                _startDate = orderFilterData.StartDate;
                _endDate = orderFilterData.EndDate;
            }
            finally
            {
                // Clearing the flag in finally keeps user changes reported even if one of the
                // setters throws.
                _isUpdating = false;
            }
        }

        /// <summary>
        /// Offers the given symbols in the symbol box; the selected symbol stays selected.
        /// </summary>
        public void SetSymbols(IEnumerable<string> symbols)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbols, "symbols");

            _isUpdating = true;
            try
            {
                var selectedItem = _symbolComboBox.SelectedItem as ComboBoxItem;
                string selectedSymbol = selectedItem != null ? selectedItem.Text : string.Empty;

                // Clearing the items drops the selection, which is why the selected symbol was
                // read first and is re-selected, or re-added, below.
                _symbolComboBox.Items.Clear();
                _symbolComboBox.Items.Add(new ComboBoxItem(string.Empty));
                // Empty symbols are skipped because the blank entry is always first; for example
                // {"B", "A", "", "A"} gives the items "", "A", "B", in default string order.
                foreach (string symbol in symbols.Where(s => !string.IsNullOrEmpty(s)).Distinct().OrderBy(s => s))
                {
                    _symbolComboBox.Items.Add(new ComboBoxItem(symbol));
                }
                _symbolComboBox.SelectedItem = getOrAddSymbolItem(selectedSymbol);
            }
            finally
            {
                _isUpdating = false;
            }
        }

        public event EventHandler<EventArgs> FilterDataChanged;

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The selector is reached only through its interface, so the enabled state is passed
            // on explicitly.
            _accountSelector.SetEnabled(Enabled);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The base constructor resizes the control before the child controls exist.
            if (_accountSelector != null)
            {
                layoutControls();
            }
        }

        private ComboBoxItem getOrAddSymbolItem(string symbol)
        {
            symbol = symbol ?? string.Empty;
            // Symbols are matched by exact, case-sensitive text, and null is treated as the blank
            // entry.
            ComboBoxItem item = _symbolComboBox.Items.OfType<ComboBoxItem>().FirstOrDefault(i => i.Text == symbol);
            if (item == null)
            {
                item = new ComboBoxItem(symbol);
                _symbolComboBox.Items.Add(item);
            }
            return item;
        }

        private void layoutControls()
        {
            // Clamped so a control narrower than both margins gets zero width: a client width of 4
            // gives 4 - 6 = -2, so 0.
            int width = Math.Max(ClientSize.Width - 2 * MARGIN, 0);
            _accountSelector.SetBounds(new Rectangle(MARGIN, MARGIN, width, ROW_HEIGHT));
            _symbolComboBox.Bounds = new Rectangle(MARGIN, 2 * MARGIN + ROW_HEIGHT, width, ROW_HEIGHT);
            _orderStatusComboBox.Bounds = new Rectangle(MARGIN, 3 * MARGIN + 2 * ROW_HEIGHT, width, ROW_HEIGHT);
        }

        private void onFilterControlChanged(object sender, EventArgs e)
        {
            // Changes made by code in this control are not reported as user changes.
            if (_isUpdating)
            {
                return;
            }
            Log.Debug("[AlgoOrderFilterControl.onFilterControlChanged] Filter changed by {0}.", sender);
            EventsHelper.InvokeEventHandler(FilterDataChanged, this, EventArgs.Empty);
        }
    }
}
