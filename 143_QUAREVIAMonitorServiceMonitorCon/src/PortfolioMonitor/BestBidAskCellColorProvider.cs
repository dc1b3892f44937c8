/*
 * Builds the colour scheme for a symbol's detailed depth-of-market display from the best bid and
 * best ask price cells of the portfolio grid. GetColors starts from fixed red and green defaults
 * and looks up the symbol's top-level row in the data source. It then finds the bid and ask price
 * columns and asks the grid control for each cell's text and background colour. Any colour the
 * grid reports replaces the matching volume, queue and DOM entries, with brightness offsets
 * applied.
 */
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Utility;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Market.UI.AccessoriesContract;



namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    internal sealed class BestBidAskCellColorProvider
    {
        /// <summary>
        /// Offset passed to ChangeBrightness. Queue colours use -20 and DOM colours +20 relative to
        /// the base volume colour, so the three entries of one side differ in brightness but share
        /// the base colour.
        /// </summary>
        private const int BRIGHTNESS_DELTA = 20;

        /// <summary>
        /// Both collaborators are stored without null checks, and GetColors dereferences them on
        /// every call.
        /// </summary>
        private IGridControl _gridControl;
        private PortfolioMonitorDataSource _dataSource;

        public BestBidAskCellColorProvider(IGridControl gridControl, PortfolioMonitorDataSource dataSource)
        {
            _gridControl = gridControl;
            _dataSource = dataSource;
        }

        /// <summary>
        /// Initialize color settings with default colors (green and red).
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        public DetailedDomColorSettings GetColors(SymbolId symbolId)
        {
            // These defaults are used when the symbol has no row or the grid has no colour for a
            // cell. The ask side is red and the bid side green, queue backgrounds are shifted by
            // -20 and DOM backgrounds by +20 from those bases, and in-market DOM is gray.
            DetailedDomColorSettings colors = new DetailedDomColorSettings
                                                  {
                                                      VolumeAskBackgroundColor = Color.Red,
                                                      VolumeAskTextColor = Color.White,
                                                      VolumeBidBackgroundColor = Color.Green,
                                                      VolumeBidTextColor = Color.White,
                                                      QueueAskFontColor = Color.White,
                                                      QueueAskBackgroundColor = Color.Red.ChangeBrightness(-BRIGHTNESS_DELTA),
                                                      QueueInMarketFontColor = Color.White,
                                                      QueueBidFontColor = Color.White,
                                                      QueueBidBackgroundColor = Color.Green.ChangeBrightness(-BRIGHTNESS_DELTA),
                                                      DomAskBackgroundColor = Color.Red.ChangeBrightness(BRIGHTNESS_DELTA),
                                                      DomInMarketBackgroundColor = Color.Gray,
                                                      DomBidBackgroundColor = Color.Green.ChangeBrightness(BRIGHTNESS_DELTA)
                                                  };

            // Only a row with no parent matches, so child rows for the same symbol are skipped and
            // the symbol's top-level row supplies the colours.
            IPortfolioMonitorRow symbolRow = _dataSource.FindRow(
                (IPortfolioMonitorRow row) =>
                {
                    return row.SymbolId == symbolId && row.ParentRow == null;
                });

            // With no row for the symbol, the defaults are returned unchanged.
            if (symbolRow == null)
            {
                return colors;
            }

            // The bid column is the price column whose trading entity type is BestBidAskBid; the
            // ask column below is found the same way with BestBidAskAsk.
            IPortfolioMonitorColumn bidColumn = _dataSource.FindColumn<PortfolioMonitorTradingColumn>(ColumnTypeFilter.PriceColumnFilter,
                (PortfolioMonitorTradingColumn column) =>
                {
                    return column.TradingEntitySpecification.TradingEntityType == Market.Service.ColumnManagerContract.Column
                                                                                             .TradingEntityType.BestBidAskBid;
                });

            Color bidTextColor = _gridControl.GetPriceCellTextColor(symbolRow, bidColumn);
            // Color.Empty means the grid reports no colour for that cell, so the default stays.
            // Otherwise the volume text takes the colour and the queue font takes it at -20
            // brightness.
            if (bidTextColor != Color.Empty)
            {
                colors.VolumeBidTextColor = bidTextColor;
                colors.QueueBidFontColor = bidTextColor.ChangeBrightness(-BRIGHTNESS_DELTA);
            }

            // A background colour overrides three entries: volume as is, queue at -20 and DOM at
            // +20. For example, a blue cell gives a blue volume background,
            // Blue.ChangeBrightness(-20) for the queue and Blue.ChangeBrightness(20) for the DOM.
            Color bidBackColor = _gridControl.GetPriceCellBackColor(symbolRow, bidColumn);
            if (bidBackColor != Color.Empty)
            {
                colors.VolumeBidBackgroundColor = bidBackColor;
                colors.QueueBidBackgroundColor = bidBackColor.ChangeBrightness(-BRIGHTNESS_DELTA);
                colors.DomBidBackgroundColor = bidBackColor.ChangeBrightness(BRIGHTNESS_DELTA);
            }

            IPortfolioMonitorColumn askColumn = _dataSource.FindColumn<PortfolioMonitorTradingColumn>(ColumnTypeFilter.PriceColumnFilter,
                (PortfolioMonitorTradingColumn column) =>
                {
                    return column.TradingEntitySpecification.TradingEntityType == Market.Service.ColumnManagerContract.Column
                                                                                             .TradingEntityType.BestBidAskAsk;
                });

            // The ask side mirrors the bid side: the text colour sets volume text and queue font
            // (-20), and the background sets volume, queue (-20) and DOM (+20).
            Color askTextColor = _gridControl.GetPriceCellTextColor(symbolRow, askColumn);
            if (askTextColor != Color.Empty)
            {
                colors.VolumeAskTextColor = askTextColor;
                colors.QueueAskFontColor = askTextColor.ChangeBrightness(-BRIGHTNESS_DELTA);
            }

            Color askBackColor = _gridControl.GetPriceCellBackColor(symbolRow, askColumn);
            if (askBackColor != Color.Empty)
            {
                colors.VolumeAskBackgroundColor = askBackColor;
                colors.QueueAskBackgroundColor = askBackColor.ChangeBrightness(-BRIGHTNESS_DELTA);
                colors.DomAskBackgroundColor = askBackColor.ChangeBrightness(BRIGHTNESS_DELTA);
            }

            // Text and background are handled independently, so a cell with only a background
            // colour keeps the default white text.
            return colors;
        }
    }
}
