/*
 * Builds a context menu for the order grid on demand and turns menu clicks into typed request
 * events for its owner. Attach must be called first. It supplies the control the menu is shown
 * over and the data source that decides which items are offered. OpenMenu then builds a fresh menu
 * on each call, with items chosen by whether the click hit an empty area or a cell. Row-bound
 * items carry ready-made event arguments in their Tag, and each click handler reads the Tag back
 * and raises the matching event. Dispose drops the two references without clearing event
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.UIContract;
using ContextMenuStrip = QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip;
using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;

namespace QUAREVIA.Trading.AlgoOrderMonitor.UI
{
    public sealed class ContextMenuManager : IDisposable
    {
        /// <summary>
        /// Set by Attach and cleared by Dispose. OpenMenu checks _dataSource but not this field
        /// before showing.
        /// </summary>
        private Control _menuOwner;
        private IAlgoOrderMonitorDataSource _dataSource;

        public void Attach(Control menuOwner, IAlgoOrderMonitorDataSource dataSource)
        {
            _menuOwner = menuOwner;
            _dataSource = dataSource;
        }

        /// <summary>
        /// AlgoOrderMonitorException raised while building or showing the menu is logged and
        /// swallowed, so a failed open shows nothing. Exceptions of other types reach the caller.
        /// </summary>
        public void OpenMenu(AlgoOrderMonitorActionContext context)
        {
            try
            {
                ExceptionUtility.Verify((_dataSource != null) && (context != null),
                    "Menu has to be initialized before opening.");
                ExceptionUtility.Verify(context.AreaType != AlgoOrderMonitorAreaType.Invalid,
                    "Invalid area type: {0}.", context.AreaType);

                // A new strip is built per call, so items and Tags from an earlier context never
                // carry over.
                ContextMenuStrip menu = new ContextMenuStrip();
                menu.Items.Clear();
                switch (context.AreaType)
                {
                    case AlgoOrderMonitorAreaType.Empty: menu.Items.AddRange(createItemsForEmptyAreaMenu()); break;
                    case AlgoOrderMonitorAreaType.Cell: menu.Items.AddRange(createItemsForCellMenu(context)); break;
                    // Invalid was rejected above, so this catches any other area type besides
                    // Empty and Cell.
                    default: throw ExceptionUtility.Create("Invalid area type: {0}.", context.AreaType);
                }
                menu.Show(_menuOwner, context.HitLocation.X, context.HitLocation.Y);
            }
            catch (AlgoOrderMonitorException ex)
            {
                Log.Error(ex, "[ContextMenuManager.OpenMenu] Error occurred.");
            }
        }

        #region События компонента
        
        public event EventHandler<EventArgs> AddColumnDialogOpeningRequested;

        public event EventHandler<ChartOpeningForTcaColumnRequestedEventArgs> ChartOpeningForTcaColumnRequested;

        public event EventHandler<ChartOpeningForAllTcaColumnsRequestedEventArgs> ChartOpeningForAllTcaColumnsRequested;

        public event EventHandler<ClientOrderIdToClipboardCopyingRequestedEventArgs> ClientOrderIdToClipboardCopyingRequested;

        public event EventHandler<GatewayAccountIdToClipboardCopyingRequestedEventArgs> GatewayAccountIdToClipboardCopyingRequested;

        public event EventHandler<EventArgs> CopyAllToClipboardRequested;
        
        #endregion 

        /// <summary>
        /// Only drops references. A later OpenMenu fails its initialization check until Attach is
        /// called again, and subscribers stay attached.
        /// </summary>
        public void Dispose()
        {
            _menuOwner = null;
            _dataSource = null;
        }

        #region Методы вспомогательные
        
        /// <summary>
        /// The empty-area menu holds only the two items that need no row.
        /// </summary>
        private ToolStripItem[] createItemsForEmptyAreaMenu()
        {
            return new ToolStripItem[]
                       {
                           new ToolStripMenuItem(Resources.MenuItemOpenAddColumnDialog, onAddColumnDialogOpeningRequested),
                           new ToolStripMenuItem(Resources.MenuItemCopyAllToClipboard, onCopyAllToClipboardRequested)
                       };
        }

        /// <summary>
        /// The two general items always come first; row-bound items follow only when the hit maps
        /// to a data source row. The single-column chart item also needs a column index whose
        /// column is convertible. The all-columns chart item needs any convertible column. The two
        /// copy items need only the row. For example, row 5 with no column index and a data source
        /// that has a convertible column gives five items: add column, copy all, chart for all,
        /// copy client order id, copy gateway account id.
        /// </summary>
        private ToolStripItem[] createItemsForCellMenu(AlgoOrderMonitorActionContext context)
        {
            List<ToolStripItem> items = new List<ToolStripItem>();

            items.Add(new ToolStripMenuItem(Resources.MenuItemOpenAddColumnDialog, onAddColumnDialogOpeningRequested));
            items.Add(new ToolStripMenuItem(Resources.MenuItemCopyAllToClipboard, onCopyAllToClipboardRequested));
            if (context.DataSourceRowIndex.HasValue)
            {
                if (context.DataSourceColumnIndex.HasValue)
                {
                    if (_dataSource.IsTcaColumnConvertableToChart(context.DataSourceColumnIndex.Value))
                    {
                        // The caption is found by position with ElementAt, so
                        // DataSourceColumnIndex is treated as a position within
                        // _dataSource.Columns.
                        var column = _dataSource.Columns.ElementAt(context.DataSourceColumnIndex.Value);
                        var chartOpeningItem = new ToolStripMenuItem(string.Format(Resources.MenuItemOpenChartForTcaColumn, column.ShortCaption),
                            onChartOpeningForTcaColumnRequested);
                        // The Tag keeps the row and column so the click handler can raise the
                        // event after the context is gone.
                        chartOpeningItem.Tag = new ChartOpeningForTcaColumnRequestedEventArgs(context.DataSourceRowIndex.Value, context.DataSourceColumnIndex.Value);
                        items.Add(chartOpeningItem);
                    }
                }
            }
            if (context.DataSourceRowIndex.HasValue)
            {
                if (_dataSource.HasTcaColumnConvertableToChart())
                {
                    var chartOpeningItem = new ToolStripMenuItem(Resources.MenuItemOpenChartForAllTcaColumns, onChartOpeningForAllTcaColumnsRequested);
                    chartOpeningItem.Tag = new ChartOpeningForAllTcaColumnsRequestedEventArgs(context.DataSourceRowIndex.Value);
                    items.Add(chartOpeningItem);
                }
            }

            if (context.DataSourceRowIndex.HasValue)
            {
                var copyClientOrderIdToClipboardItem = new ToolStripMenuItem(Resources.MenuItemCopyClientOrderIdToClipboard,
                    onClientOrderIdToClipboardCopyingRequested);
                copyClientOrderIdToClipboardItem.Tag = new ClientOrderIdToClipboardCopyingRequestedEventArgs(context.DataSourceRowIndex.Value);
                items.Add(copyClientOrderIdToClipboardItem);

                var copyOrderGatewayAccountIdToClipboardItem = new ToolStripMenuItem(Resources.MenuItemCopyOrderGatewayAccountIdToClipboard,
                    onGatewayAccountIdToClipboardCopyingRequested);
                copyOrderGatewayAccountIdToClipboardItem.Tag = new GatewayAccountIdToClipboardCopyingRequestedEventArgs(context.DataSourceRowIndex.Value);
                items.Add(copyOrderGatewayAccountIdToClipboardItem);
            }

            return items.ToArray();
        }

        private void onAddColumnDialogOpeningRequested(
            object sender,
            EventArgs e)
        {
            EventsHelper.InvokeEventHandler(AddColumnDialogOpeningRequested, this, EventArgs.Empty);
        }

        private void onCopyAllToClipboardRequested(
            object sender,
            EventArgs e)
        {
            CopyAllToClipboardRequested?.Invoke(this, EventArgs.Empty);
        }

        private void onChartOpeningForTcaColumnRequested(
            object sender,
            EventArgs e)
        {
            // The sender is the clicked item, and any other sender is ignored. The Tag is cast
            // directly, so it must hold the args type set in createItemsForCellMenu or an
            // InvalidCastException follows. The same args object is passed on every click of that
            // item.
            ToolStripItem menuItem = sender as ToolStripItem;
            if (menuItem == null)
            {
                return;
            }
            var eventArgsSource = (ChartOpeningForTcaColumnRequestedEventArgs)menuItem.Tag;
            EventsHelper.InvokeEventHandler(ChartOpeningForTcaColumnRequested, this, eventArgsSource);
        }

        private void onChartOpeningForAllTcaColumnsRequested(
            object sender,
            EventArgs e)
        {
            // Same pattern as above. The Tag holds only the row index.
            ToolStripItem menuItem = sender as ToolStripItem;
            if (menuItem == null)
            {
                return;
            }
            var eventArgsSource = (ChartOpeningForAllTcaColumnsRequestedEventArgs)menuItem.Tag;
            EventsHelper.InvokeEventHandler(ChartOpeningForAllTcaColumnsRequested, this, eventArgsSource);
        }

        private void onClientOrderIdToClipboardCopyingRequested(object sender, EventArgs e)
        {
            // Same pattern. The Tag holds the row whose client order id is requested.
            ToolStripItem menuItem = sender as ToolStripItem;
            if (menuItem == null)
            {
                return;
            }
            var eventArgsSource = (ClientOrderIdToClipboardCopyingRequestedEventArgs)menuItem.Tag;
            EventsHelper.InvokeEventHandler(ClientOrderIdToClipboardCopyingRequested, this, eventArgsSource);
        }

        private void onGatewayAccountIdToClipboardCopyingRequested(
            object sender,
            EventArgs e)
        {
            // Same pattern. The Tag holds the row whose gateway account id is requested.
            ToolStripItem menuItem = sender as ToolStripItem;
            if (menuItem == null)
            {
                return;
            }
            var eventArgsSource = (GatewayAccountIdToClipboardCopyingRequestedEventArgs)menuItem.Tag;
            EventsHelper.InvokeEventHandler(GatewayAccountIdToClipboardCopyingRequested, this, eventArgsSource);
        }

        #endregion
    }
}
