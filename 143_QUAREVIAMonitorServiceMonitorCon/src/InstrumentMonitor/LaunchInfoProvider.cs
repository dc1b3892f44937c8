/*
 * Tracks the instrument monitor's focused and selected columns and the current symbol, and turns
 * them into launch data for linked windows. The constructor subscribes to the control's focus and
 * selection events, and Dispose removes those handlers, so each instance must be disposed to stop
 * receiving them. Symbol changes raise UpdateLinkedWindow, and selection changes raise
 * ChartChanged. GetCurrentLaunchInfoData combines the stored symbol with the focused column's
 * chart specification.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
using IVirtualTableColumnUI = QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable.IVirtualTableColumnUI;

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor
{
    internal sealed class LaunchInfoProvider : IDisposable
    {
        public event EventHandler<EventArgs> UpdateLinkedWindow;
        public event EventHandler<EventArgs> ChartChanged;

        private readonly IInstrumentMonitorControl _instrumentMonitorControl;

        /// <summary>
        /// Set by the focus handler; it becomes null when the event data is not an
        /// IVirtualTableColumn, because the cast uses "as".
        /// </summary>
        private IVirtualTableColumn _lastFocusedColumn;
        private IVirtualTableColumn _lastSelectedColumn;
        private SymbolSpecification _symbolSpecification;

        public LaunchInfoProvider(IInstrumentMonitorControl instrumentMonitorControl)
        {
            _instrumentMonitorControl = QUAREVIAUtils.EnsureArgumentNotNull(instrumentMonitorControl, "instrumentMonitorControl");
            _instrumentMonitorControl.FocusedColumnChanged += focusedColumnChanged;
            _instrumentMonitorControl.SelectedColumnChanged += selectedColumnChanged;
        }

        public void UpdateLaunchInfoData(SymbolSpecification symbolSpecification)
        {
            // The static Equals handles nulls, so passing null twice raises nothing; only a real
            // change notifies linked windows.
            if (!Equals(_symbolSpecification, symbolSpecification))
            {
                _symbolSpecification = symbolSpecification;
                raiseUpdateLinkedWindow();
            }
        }

        public LaunchInfoData GetCurrentLaunchInfoData()
        {
            // With no focused column, the launch data carries no chart specification.
            if (_lastFocusedColumn != null)
            {
                return createLaunchInfoData(_symbolSpecification, _lastFocusedColumn.ChartSpecification);
            }
            return createLaunchInfoData(_symbolSpecification, null);
        }

        public IVirtualTableColumn GetSelectedColumn()
        {
            return _lastSelectedColumn;
        }

        public void Dispose()
        {
            _instrumentMonitorControl.FocusedColumnChanged -= focusedColumnChanged;
            _instrumentMonitorControl.SelectedColumnChanged -= selectedColumnChanged;
        }

        private static LaunchInfoData createLaunchInfoData(SymbolSpecification symbolSpecification, IChartSpecification chartSpecification)
        {
            // Without a symbol, both symbol fields are null, but the chart specification is still
            // passed through.
            if (symbolSpecification == null)
                return new LaunchInfoData(null, null, chartSpecification);

            return new LaunchInfoData(symbolSpecification.ProposedSymbol, symbolSpecification.FullSymbol, chartSpecification);
        }

        private void focusedColumnChanged(object sender, DataEventArgs<IVirtualTableColumnUI> e)
        {
            // Focus changes raise no event; the stored column is only read when
            // GetCurrentLaunchInfoData is called.
            _lastFocusedColumn = e.Data as IVirtualTableColumn;
        }

        private void selectedColumnChanged(object sender, DataEventArgs<IVirtualTableColumnUI> e)
        {
            _lastSelectedColumn = e.Data as IVirtualTableColumn;
            // ChartChanged is raised on every selection event, even when the column is unchanged
            // or the cast yields null.
            raiseChartChanged();
        }

        private void raiseUpdateLinkedWindow()
        {
            EventsHelper.InvokeEventHandler(UpdateLinkedWindow, this, EventArgs.Empty);
        }

        private void raiseChartChanged()
        {
            EventsHelper.InvokeEventHandler(ChartChanged, this, EventArgs.Empty);
        }
    }
}
