/*
 * Hosts a filter panel and an order grid side by side in a split container and presents the pair
 * to callers as one monitor control. Most data calls, grid queries and events are forwarded
 * straight to the grid. Filter data, symbols, enabling and the filter-changed event go to the
 * filter panel. The control raises its own LayoutChanged when the grid reports a layout change or
 * when the left panel collapses. It resizes the right panel to the leftover width whenever the
 * split container resizes or collapses. Its saved state is a version byte, then the grid's own
 * state, then the collapsed flag, read back in that order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Splitter;
using QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.UIContract;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.AccountSelectorControl;
using SplitContainer = QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer;

namespace QUAREVIA.Trading.AlgoOrderMonitor.UI
{
    public class AlgoOrderMonitorControl : UserControl, IAlgoOrderMonitorControl, IArchiveSerializable
    {
        /// <summary>
        /// Written first by Serialize. Deserialize accepts only 0x00, so any change to what follows
        /// in the archive needs a new value and a matching read branch.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0x00;
        private readonly OrderGridControl _orderGridControl;
        private readonly AlgoOrderFilterControl _algoOrderFilterControl;
        private IContainer components;
        private SplitContainer _splitContainer;

        /// <summary>
        /// InitializeComponent must run first because it creates _splitContainer, whose panels
        /// receive both children. Layout is suspended around the additions so the docked children
        /// are laid out once, at ResumeLayout.
        /// </summary>
        public AlgoOrderMonitorControl(IAccountSelectorFactory accountSelectorFactory)
        {
            InitializeComponent();
            SuspendLayout();

            // The filter panel fills Panel1, which InitializeComponent makes fixed-width, at least
            // 200 pixels wide and the collapsible side.
            _algoOrderFilterControl = new AlgoOrderFilterControl(accountSelectorFactory);
            _algoOrderFilterControl.Visible = true;
            _algoOrderFilterControl.Name = "AlgoOrderFilterControl";
            _algoOrderFilterControl.Location = new Point(0, 0);
            _algoOrderFilterControl.Dock = DockStyle.Fill;
            _algoOrderFilterControl.TabIndex = 0;
            _splitContainer.Panel1.Controls.Add(_algoOrderFilterControl);

            _orderGridControl = new OrderGridControl();
            _orderGridControl.Visible = true;
            _orderGridControl.Name = "OrderGridControl";
            _orderGridControl.Location = new Point(0, 0);
            _orderGridControl.Dock = DockStyle.Fill;
            _orderGridControl.TabIndex = 0;
            // Grid layout changes are re-raised as this control's LayoutChanged. Dispose detaches
            // this handler.
            _orderGridControl.LayoutChanged += onLayoutChanged;
            _splitContainer.Panel2.Controls.Add(_orderGridControl);

            // Both handlers recompute the right panel's width. The collapse handler also raises
            // LayoutChanged.
            _splitContainer.SizeChanged += onSplitContainterSizeChanged;
            _splitContainer.SplitterCollapsed += onSplitterCollapsed;

            ResumeLayout();
        }

        /// <summary>
        /// Writes the version byte, then the grid's state, then the collapsed flag. Deserialize
        /// expects exactly this order.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[AlgoOrderMonitorControl.Serialize] Start. Version: {0}.", SERIALIZATION_VERSION);
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
            Log.Debug("[AlgoOrderMonitorControl.Serialize] Finish.");
        }

        /// <summary>
        /// The version byte is read and checked before anything else. An unknown version throws
        /// without touching the grid or the splitter.
        /// </summary>
        public void Deserialize(IBitReader archive)
        {
            ExceptionUtility.EnsureArgumentNotNull(archive, "archive");

            byte serializationVersion = archive.ReadByte();
            Log.Debug("[AlgoOrderMonitorControl.Deserialize] Start. Version: {0}.", serializationVersion);
            if (serializationVersion == 0x00)
            {
                deserializeVersion0(archive);
            }
            else
            {
                throw ExceptionUtility.Create("Not supported serialization version {0}.", serializationVersion);
            }
            Log.Debug("[AlgoOrderMonitorControl.Deserialize] Finish.");
        }

        public void AttachDataSource(IAlgoOrderMonitorDataSource dataSource)
        {
            _orderGridControl.AttachDataSource(dataSource);
        }

        public void Synchronize()
        {
            _orderGridControl.Synchronize();
        }

        public void BeginDataUpdate()
        {
            _orderGridControl.BeginDataUpdate();
        }

        public void EndDataUpdate()
        {
            _orderGridControl.EndDataUpdate();
        }

        /// <summary>
        /// Declared with new, so it hides Control.Refresh instead of overriding it. Only calls made
        /// through this type or its interface refresh the grid; a call through a plain Control
        /// reference runs the base refresh.
        /// </summary>
        public new void Refresh()
        {
            _orderGridControl.Refresh();
        }

        public bool IsLastRowVisible
        {
            get { return _orderGridControl.IsLastRowVisible; }
        }

        public int GetVisibleRowsCount()
        {
            return _orderGridControl.GetVisibleRowsCount();
        }

        public int? GetFocusedRowIndex()
        {
            return _orderGridControl.GetFocusedRowIndex();
        }

        public ColumnSortingData GetColumnSortingData()
        {
            return _orderGridControl.GetColumnSortingData();
        }

        public OrderFilterData GetFilterData()
        {
            return _algoOrderFilterControl.GetFilterData();
        }

        public void SetFilterData(OrderFilterData orderFilterData)
        {
            _algoOrderFilterControl.SetFilterData(orderFilterData);
        }

        public void SetSymbols(System.Collections.Generic.IEnumerable<string> symbols)
        {
            _algoOrderFilterControl.SetSymbols(symbols);
        }

        public void EnableOrderFilter(bool enable)
        {
            _algoOrderFilterControl.Enabled = enable;
        }

        /// <summary>
        /// These accessors hand subscriptions straight to the child control. Handlers are stored
        /// on, and invoked by, that child, so the sender they receive is whatever the child passes.
        /// </summary>
        public event EventHandler<EventArgs> AddColumnDialogOpeningRequested
        {
            add { _orderGridControl.AddColumnDialogOpeningRequested += value; }
            remove { _orderGridControl.AddColumnDialogOpeningRequested -= value; }
        }

        public event EventHandler<ChartOpeningForTcaColumnRequestedEventArgs> ChartOpeningForTcaColumnRequested
        {
            add { _orderGridControl.ChartOpeningForTcaColumnRequested += value; }
            remove { _orderGridControl.ChartOpeningForTcaColumnRequested -= value; }
        }

        public event EventHandler<ChartOpeningForAllTcaColumnsRequestedEventArgs> ChartOpeningForAllTcaColumnsRequested
        {
            add { _orderGridControl.ChartOpeningForAllTcaColumnsRequested += value; }
            remove { _orderGridControl.ChartOpeningForAllTcaColumnsRequested -= value; }
        }

        public event EventHandler<ClientOrderIdToClipboardCopyingRequestedEventArgs> ClientOrderIdToClipboardCopyingRequested
        {
            add { _orderGridControl.ClientOrderIdToClipboardCopyingRequested += value; }
            remove { _orderGridControl.ClientOrderIdToClipboardCopyingRequested -= value; }
        }

        public event EventHandler<GatewayAccountIdToClipboardCopyingRequestedEventArgs> GatewayAccountIdToClipboardCopyingRequested
        {
            add { _orderGridControl.GatewayAccountIdToClipboardCopyingRequested += value; }
            remove { _orderGridControl.GatewayAccountIdToClipboardCopyingRequested -= value; }
        }

        public event EventHandler<DataEventArgs<int>> ColumnRemovalRequested
        {
            add { _orderGridControl.ColumnRemovalRequested += value; }
            remove { _orderGridControl.ColumnRemovalRequested -= value; }
        }
        
        public event EventHandler<EventArgs> VisibleRowsChanged
        {
            add { _orderGridControl.VisibleRowsChanged += value; }
            remove { _orderGridControl.VisibleRowsChanged -= value; }
        }
        
        public event EventHandler<EventArgs> FocusedRowChanged
        {
            add { _orderGridControl.FocusedRowChanged += value; }
            remove { _orderGridControl.FocusedRowChanged -= value; }
        }

        public event EventHandler<EventArgs> FilterDataChanged
        {
            add { _algoOrderFilterControl.FilterDataChanged += value; }
            remove { _algoOrderFilterControl.FilterDataChanged -= value; }
        }

        /// <summary>
        /// Exposed under a different name but backed by the grid's SortedColumnDataChanged.
        /// </summary>
        public event EventHandler<EventArgs> ColumnSortingDataChanged
        {
            add { _orderGridControl.SortedColumnDataChanged += value; }
            remove { _orderGridControl.SortedColumnDataChanged -= value; }
        }

        public event EventHandler<RowDraggingStartedEventArgs> RowDraggingStarted
        {
            add { _orderGridControl.RowDraggingStarted += value; }
            remove { _orderGridControl.RowDraggingStarted -= value; }
        }
        
        /// <summary>
        /// The only event stored on this control itself. It is raised by onLayoutChanged and
        /// onSplitterCollapsed.
        /// </summary>
        public event EventHandler<EventArgs> LayoutChanged;

        public event EventHandler<DataEventArgs<IAlgoOrderMonitorRow>> ExpandCollapseRowStateChanged
        {
            add { _orderGridControl.ExpandCollapseRowStateChanged += value; }
            remove { _orderGridControl.ExpandCollapseRowStateChanged -= value; }
        }

        /// <summary>
        /// The right panel is resized before LayoutChanged is raised, so listeners see the new
        /// panel sizes.
        /// </summary>
        private void onSplitterCollapsed(object sender, EventArgs e)
        {
            updateSplitContainerPanel2Size();
            EventsHelper.InvokeEventHandler(LayoutChanged, this, EventArgs.Empty);
        }

        private void onSplitContainterSizeChanged(object sender, EventArgs e)
        {
            updateSplitContainerPanel2Size();
        }

        private void onLayoutChanged(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(LayoutChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Right width is client width minus left panel width minus splitter width. For example, an
        /// 800-pixel client with a 200-pixel Panel1 and a 7-pixel splitter gives Panel2 593 pixels.
        /// </summary>
        private void updateSplitContainerPanel2Size()
        {
            _splitContainer.SetPanel2Size(_splitContainer.ClientSize.Width - _splitContainer.Panel1.Size.Width - _splitContainer.SplitterWidth);
        }

        /// <summary>
        /// The archive is a plain sequential stream. deserializeVersion0 must read the grid state
        /// before the flag, mirroring this order.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            SerializationUtils.Serialize(archive, _orderGridControl);

            archive.WriteBool(_splitContainer.Collapsed);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            SerializationUtils.Deserialize(archive, _orderGridControl);

            _splitContainer.Collapsed = archive.ReadBool();
        }

        /// <summary>
        /// When disposing with a component container present, the three handlers attached in the
        /// constructor are detached before the container is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                _splitContainer.SizeChanged -= onSplitContainterSizeChanged;
                _splitContainer.SplitterCollapsed -= onSplitterCollapsed;
                _orderGridControl.LayoutChanged -= onLayoutChanged;
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Panel1 is fixed in size, kept at least 200 by 200, and is the collapsible panel. Its
        /// splitter cannot be dragged and is 7 pixels wide. BeginInit/EndInit and the suspended
        /// layouts batch these property changes into one layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            _splitContainer = new SplitContainer();
            ((ISupportInitialize)(_splitContainer)).BeginInit();
            _splitContainer.SuspendLayout();
            SuspendLayout();

            _splitContainer.BackColor = Color.Transparent;
            _splitContainer.Dock = DockStyle.Fill;
            _splitContainer.FixedPanel = FixedPanel.Panel1;
            _splitContainer.IsSplitterFixed = true;
            _splitContainer.Location = new Point(0, 0);
            _splitContainer.Name = "_splitContainer";
            _splitContainer.ProcessSplitterCollapsedAsync = true;
            _splitContainer.Collapsable = SplitContainer.CollapseMode.PanelOne;
            _splitContainer.Panel1.MinimumSize = new Size(200, 200);
            _splitContainer.SplitterDistance = 118;
            _splitContainer.SplitterWidth = 7;
            _splitContainer.TabIndex = 0;

            MinimumSize = new Size(250, 200);
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_splitContainer);
            Name = "AlgoOrderMonitorControl";
            ((ISupportInitialize)(_splitContainer)).EndInit();
            _splitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
