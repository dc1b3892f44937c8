/*
 * View of the instrument monitor, archive-serializable on top of the general monitor control. It
 * is initialized with a virtual table and a preview flag, reports collapsing, column focus and
 * selection, key presses and dropped rows as events, and answers whether a given row or column is
 * on screen.
 */
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using System;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View
{
    public interface IInstrumentMonitorControl : IMonitorControl, IArchiveSerializable
    {
        event EventHandler<DataEventArgs<IVirtualTableRowUI>> CollapsedChanged;

        event EventHandler<DataEventArgs<IVirtualTableColumnUI>> FocusedColumnChanged;

        event EventHandler<DataEventArgs<IVirtualTableColumnUI>> SelectedColumnChanged;

        event EventHandler<DataEventArgs<char>> KeyPressed;

        event EventHandler<DataEventArgs<RowsDragDropInfo>> RowsDropped;

        void Initialize(IVirtualTableUI virtualTable, bool isPreview);

        bool IsColumnVisibleOnScreen(IVirtualTableColumnUI column);

        bool IsRowVisibleOnScreen(IVirtualTableRowUI row);
    }
}
