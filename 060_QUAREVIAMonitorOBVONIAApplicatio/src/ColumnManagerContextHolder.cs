/*
 * Gives the column manager the window context it needs: the window name, the column storage of the
 * active monitor tab, and a column enablement provider built from the enablement manager. Owners
 * register it with AttachToDialog, keep it current through SetWindowName, SetActiveTab and
 * SetIsSpreadsheetTrader, and open the dialog with ShowDialog. Each name or tab change raises the
 * matching event.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.TradingAction;
namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    internal sealed class ColumnManagerContextHolder : IColumnWindow, IDisposable
    {
        private IPortfolioMonitorColumnManager _columnManager;
        /// <summary>
        /// Null means there is no active tab, and ActiveTab then returns null instead of column
        /// storage.
        /// </summary>
        private PortfolioMonitorAx _activeTab;
        private string _windowName;
        private ColumnEnablementProvider _enablementProvider;
        public event EventHandler<EventArgs> ActiveTabChanged;
        public event EventHandler<EventArgs> NameChanged;
        public ColumnManagerContextHolder(IPortfolioMonitorColumnManager columnManager, IEnablementManager enablementManager)
        {
            _columnManager = QUAREVIAUtils.EnsureArgumentNotNull(columnManager, "columnManager");
            _enablementProvider = new ColumnEnablementProvider(enablementManager);
        }
        string IColumnWindow.Name
        {
            get { return _windowName; }
        }
        IEditableColumnStorage IColumnWindow.ActiveTab
        {
            get
            {
                if (_activeTab == null)
                    return null;
                return _activeTab.ColumnStorage;
            }
        }
        IColumnEnablementProvider IColumnWindow.EnablementProvider
        {
            get { return _enablementProvider; }
        }
        public void Dispose()
        {
            // Detaches from the dialog and clears the tab so the old tab's TitleChanged handler is
            // removed. ShowDialog and AttachToDialog must not be called afterwards because the
            // manager field is then null.
            if (_columnManager != null)
            {
                _columnManager.DetachFromDialog(this);
                SetActiveTab(null);
                _columnManager = null;
            }
            // Sits outside the guard, so a repeated Dispose reaches the provider again; the
            // provider's own null check makes that harmless.
            DisposeUtility.Dispose(ref _enablementProvider);
        }
        public void ShowDialog()
        {
            _columnManager.ShowDialog();
        }
        public void AttachToDialog()
        {
            _columnManager.AttachToDialog(this);
        }
        public void SetActiveTab(PortfolioMonitorAx activeTabView)
        {
            // Must run before the field is replaced; otherwise the previous tab would keep raising
            // ActiveTabChanged on its title changes.
            unsubscribeFromTab();
            _activeTab = activeTabView;
            subscribeToTab();
            raiseActiveTabChangedEvent();
        }
        public void SetWindowName(string windowName)
        {
            _windowName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(windowName, "windowName");
            raiseNameChangedEvent();
        }
        public void SetIsSpreadsheetTrader(bool isSpreadsheetTrader)
        {
            _enablementProvider.SetIsSpreadsheetTrader(isSpreadsheetTrader);
        }
        private void raiseActiveTabChangedEvent()
        {
            EventsHelper.InvokeEventHandler(ActiveTabChanged, this, EventArgs.Empty);
        }
        private void raiseNameChangedEvent()
        {
            EventsHelper.InvokeEventHandler(NameChanged, this, EventArgs.Empty);
        }
        private void subscribeToTab()
        {
            if (_activeTab == null)
                return;
            // A title change of the tab is reported as an active tab change.
            _activeTab.TitleChanged += raiseActiveTabChangedEvent;
        }
        private void unsubscribeFromTab()
        {
            if (_activeTab == null)
                return;
            _activeTab.TitleChanged -= raiseActiveTabChangedEvent;
        }
    }
}
