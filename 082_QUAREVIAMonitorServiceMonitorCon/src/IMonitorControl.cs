using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// represents view (foreground) of monitor philosophy
    /// </summary>
    public interface IMonitorControl
    {
        /// <summary>
        /// Raised when the user changes the layout, so the owner can treat the monitor as modified.
        /// </summary>
        event EventHandler<EventArgs> LayoutModified;

        event EventHandler<MonitorCommandEventArgs> CommandExecutionRequested;

        event EventHandler<EventArgs> MinMaxSizeChanged;

        event EventHandler<EventArgs> CellsVisibilityChanged;

        event EventHandler<EventArgs> SelectedContextChanged;

        void RefreshAppearance();

        IEnumerable<IVisualParametersContext> GetSelectedContexts();

        /// <summary>
        /// Takes providers but returns whether the selection was applied; GetSelectedContexts
        /// returns the contexts themselves, not their providers.
        /// </summary>
        bool SelectContexts(IEnumerable<IVisualParametersContextProvider> contexts);

        void ApplyBasicFormattingToColumn(IVisualParametersContextProvider column);

        void UpdateData();

        bool Confirm(string message, string caption);

        void ShowMessage(string message, string caption);

        /// <summary>
        /// The chosen colour comes back through the delegate, not a return value, so the caller
        /// must not read a result as soon as this call returns.
        /// </summary>
        void ShowColorPicker(System.Drawing.Color currentColor, Action<System.Drawing.Color> colorSelectedDelegate);

        void SizeAllColumnsToFit();

        /// <summary>
        /// This is a part of functionality that serves ability to resize columns to specific size to fill empty space,
        /// here maxSize is the maximum size of total monitor area, where we need to fill empty space.
        /// </summary>
        void ApplyNewFitSize(System.Drawing.Size maxSize);
    }
}
