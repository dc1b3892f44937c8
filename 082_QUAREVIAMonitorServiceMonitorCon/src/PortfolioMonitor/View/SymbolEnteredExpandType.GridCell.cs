/*
 * Three expand targets for an entered symbol: cell, column or row, each labelled by its
 * Description attribute.
 */
using System.ComponentModel;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Stores expand type types.
    /// </summary>
    public enum SymbolEnteredExpandType
    {
        [Description("Expand Cell")]
        Cell,
        [Description("Expand Column")]
        Column,
        [Description("Expand Row")]
        Row
    }
}
