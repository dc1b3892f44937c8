/*
 * Connects one monitor window to the shared column manager's dialog as an IColumnWindow. Its
 * active tab is the host's column storage, its name is the window name, and its enablement
 * provider filters columns by order entity type. The host attaches it to the dialog on focus,
 * registers itself as storage provider and sets names, and each change raises ActiveTabChanged or
 * NameChanged for the dialog. Dispose detaches from the dialog and clears everything.
 */
using System;

using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.UI.Controls.Utility;
using EventsHelper = QUAREVIA.Framework.Core.Utility.EventsHelper;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapper
{
    internal sealed class AlgoOrderMonitorColumnWindow : IColumnWindow, IDisposable
    {
        private AlgoOrderMonitorColumnEnablementProvider _enablementProvider;
        private IOrderColumnManager _columnManager;
        private AlgoOrderMonitorAx _columnStorageProvider;

        public AlgoOrderMonitorColumnWindow(
            IEnablementProvider enablementProvider,
            IOrderColumnManager columnManager)
        {
            _enablementProvider = new AlgoOrderMonitorColumnEnablementProvider(enablementProvider);
            _columnManager = columnManager;

            _enablementProvider.Start();
        }

        public event EventHandler<EventArgs> ActiveTabChanged;
        public event EventHandler<EventArgs> NameChanged;

        public string Name { get; private set; }

        public IEditableColumnStorage ActiveTab
        {
            get
            {
                // Null until a storage provider is set and after Dispose; the host's storage can
                // itself still be null before initialization.
                if (!(_columnStorageProvider is null))
                {
                    return _columnStorageProvider.ColumnStorage;
                }

                return null;
            }
        }

        public IColumnEnablementProvider EnablementProvider
        {
            get { return _enablementProvider; }
        }

        public void Dispose()
        {
            // A null manager marks a window that is already disposed, so repeated Dispose calls do
            // nothing. Detaching comes first so the dialog stops using this window before its
            // provider and storage are cleared. Clearing the storage provider still raises
            // ActiveTabChanged.
            if (_columnManager is null)
            {
                return;
            }

            _columnManager.DetachFromDialog(this);

            DisposeUtility.Dispose(ref _enablementProvider);
            SetColumnStorageProvider(null);

            _columnManager = null;
        }

        public void ShowDialog()
        {
            _columnManager.ShowDialog();
        }

        public void AttachToDialog()
        {
            _columnManager.AttachToDialog(this);
        }

        public void SetColumnStorageProvider(AlgoOrderMonitorAx columnStorageProvider)
        {
            // Setting the same instance does nothing and raises no event. Otherwise the old
            // provider's title subscription is removed before the new one is added, and
            // ActiveTabChanged is raised even when the new value is null.
            if (_columnStorageProvider == columnStorageProvider)
            {
                return;
            }

            unsubscribeFromColumnStorageProvider();

            _columnStorageProvider = columnStorageProvider;

            subscribeToColumnStorageProvider();
            raiseActiveTabChangedEvent();
        }

        public void SetWindowName(string windowName)
        {
            // NameChanged is raised on every call, even when the name does not change.
            Name = windowName;

            raiseNameChangedEvent();
        }

        private void subscribeToColumnStorageProvider()
        {
            if (_columnStorageProvider is null)
            {
                return;
            }

            _columnStorageProvider.TitleChanged += raiseNameChangedEvent;
        }

        private void unsubscribeFromColumnStorageProvider()
        {
            if (_columnStorageProvider is null)
            {
                return;
            }

            _columnStorageProvider.TitleChanged -= raiseNameChangedEvent;
        }

        private void raiseActiveTabChangedEvent()
        {
            EventsHelper.InvokeEventHandler(ActiveTabChanged, this, EventArgs.Empty);
        }

        private void raiseNameChangedEvent()
        {
            EventsHelper.InvokeEventHandler(NameChanged, this, EventArgs.Empty);
        }
    }
}
