/*
 * Describes one row of the portfolio monitor grid. It gives the symbol the row shows and how its
 * prices are displayed. It holds order type suppression settings for each side. ParentRow and
 * ChildRows place it in a tree of rows.
 */
using System.Collections.ObjectModel;

using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract;
using PriceDisplayHintProvider = QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IPortfolioMonitorRow: IVisualParametersContextProvider
    {
        SymbolId SymbolId { get; }

        SymbolSpecification SymbolSpecification { get; }

        PriceDisplayHintProvider.PriceDisplayHint PriceDisplayHint { get; }

    
        bool IsOrderTypeSuppressionRangeOnBuySide { get; }

        bool IsOrderTypeSuppressionRangeOnSellSide { get; }

        /// <summary>
        /// Each side has both a flag and a nullable range, so the range value can be absent
        /// whatever the flag says.
        /// </summary>
        int? OrderTypeSuppressionRangeOnBuySide { get; }

        int? OrderTypeSuppressionRangeOnSellSide { get; }

        
        /// <summary>
        /// This is the only settable member of the row, so consumers can both raise and clear the
        /// flag.
        /// </summary>
        bool IsDirty { get; set; }

        bool IsCollapsed { get; }

        IPortfolioMonitorRow ParentRow { get; }

        ReadOnlyCollection<IPortfolioMonitorRow> ChildRows { get; }

        bool IsExchangeDetailedDomEnabled { get; }

        int GetDistance();
    }
}
