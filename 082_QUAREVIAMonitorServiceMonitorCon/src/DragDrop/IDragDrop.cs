/*
 * Contract for a grid view that supports dragging and dropping, typed by column and row: it raises
 * events as a drag starts, is validated, completes or is canceled, and maps a screen point to a
 * grid position.
 */
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
using System;
using System.ComponentModel;
using System.Drawing;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop
{
    public interface IDragDrop<TColumn, TRow>
    {
        ISynchronizeInvoke SynchronizeInvoke { get; }

        event EventHandler<DragEventArgs<TColumn, TRow>> DragDropStarting;

        event EventHandler<ValidateDropEventArgs> DragDropValidating;

        event EventHandler<DropEventArgs> DragDropCompleted;

        event EventHandler<EventArgs> DragDropCanceled;

        void CancelDragDrop();

        GridPositionInfo<TColumn, TRow> GetPositionInfo(Point point);
    }
}
