using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Stores event arguments for SymbolEntered event.
    /// </summary>
    public sealed class SymbolEnteredEventArgs : EventArgs
    {
        /// <summary>
        /// Row that cell or column expanded belongs to. Null, if whole row expanded.
        /// </summary>
        public readonly IPortfolioMonitorRow Row;

        /// <summary>
        /// Entered symbol name.
        /// </summary>
        public readonly string EnteredSymbol;

        /// <summary>
        /// Expand type.
        /// </summary>
        public readonly SymbolEnteredExpandType ExpandType;

        /// <summary>
        /// Anchor row of the entered symbol.
        /// </summary>
        public readonly IPortfolioMonitorRow AnchorRow;

        /// <summary>
        /// Only the symbol text is checked, for null or empty. Row is null when a whole row is
        /// expanded, and AnchorRow is not checked.
        /// </summary>
        public SymbolEnteredEventArgs(IPortfolioMonitorRow row, string enteredSymbol, SymbolEnteredExpandType expandType, IPortfolioMonitorRow anchorRow)
        {
            Row = row;
            EnteredSymbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(enteredSymbol, "enteredSymbol");
            ExpandType = expandType;
            AnchorRow = anchorRow;
        }
    }
}
