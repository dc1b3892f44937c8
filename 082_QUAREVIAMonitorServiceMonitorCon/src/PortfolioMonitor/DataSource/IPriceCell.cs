/*
 * Describes a portfolio monitor cell that shows a price. It tells which side or extreme the price
 * stands for, its price type and highlighting, the position quantity, and data for a formatted
 * tooltip.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.VisualParametersContract;

using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IPriceCell: IPortfolioMonitorCell
    {
        bool IsPriceIncreasedWithDistance { get; }

        bool IsHighPrice { get; }

        bool IsLowPrice { get; }

        bool IsBidPrice { get; }

        bool IsAskPrice { get; }

        bool IsVolumeImplied { get; }

        PriceTypeInfo PriceTypeInfo { get; }

        bool IsPriceHighlighted { get; }

        decimal PositionQuantity { get; }

        /// <summary>
        /// Nullable, so a cell may carry no custom distance. It is read together with
        /// CustomPriceType.
        /// </summary>
        int? CustomPriceDistance { get; }

        PriceType CustomPriceType { get; }

        FormattedPriceData GetPriceToolTipData();
    }
}
