/*
 * Numeric trading cell whose output carries VolumeData, and the displayed value is that data's
 * Volume. Extra flags tell whether the column shows bid or ask volume and whether the current
 * volume is implied. The bid and ask flags depend on the column being a
 * PortfolioMonitorTradingColumn.
 */
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Columns;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells
{
    internal sealed class VolumeCell : NumericTradingCell<VolumeData, decimal>, IVolumeCell
    {
        #region --  Construction  ---

        #region -- Internal --

        public VolumeCell(ISubscribableValueOutput<VolumeData> valueOutput,
            IPortfolioMonitorColumn column, IPortfolioMonitorRow row, ICellComparisonManager cellComparisonManager)
            : base(valueOutput, column, row, cellComparisonManager)
        {
        }

        #endregion -- Internal --

        #endregion --  Construction  ---

        #region -- Properties Definition --

        #region -- Public --

        // Interface implementation
        public override decimal? Value
        {
            // Null when no VolumeData has arrived; otherwise only its Volume field is used.
            get { return SubscribableValueOutput.Value?.Value.Volume; }
        }

        public bool IsBidPriceVolume
        {
            get
            {
                // Column must be a PortfolioMonitorTradingColumn or the cast throws; the flag is
                // true only for a BidVolume trading entity.
                return ((PortfolioMonitorTradingColumn)Column).
                    TradingEntitySpecification.TradingEntityType == TradingEntityType.BidVolume;
            }
        }

        public bool IsAskPriceVolume
        {
            get
            {
                // Same cast requirement; true only for AskVolume, so the two flags are never both
                // true.
                return ((PortfolioMonitorTradingColumn)Column).
                    TradingEntitySpecification.TradingEntityType == TradingEntityType.AskVolume;
            }
        }

        public bool IsVolumeImplied
        {
            get
            {
                // The output is read once into a local, so the null check and the flag come from
                // the same value; with no data the answer is false.
                var outputData = SubscribableValueOutput.Value;
                return outputData != null && outputData.Value.IsVolumeImplied;
            }
        }

        // Interface implementation
        double? IMonitorCell.HistogramValue
        {
            get
            {
                // Explicit IMonitorCell members forward to the public properties inherited from
                // NumericTradingCell.
                return HistogramValue;
            }
        }

        // Interface implementation
        double? IMonitorCell.HeatmapValue
        {
            get
            {
                return HeatmapValue;
            }
        }

        #endregion -- Public --

        #endregion -- Properties Definition --
    }
}
