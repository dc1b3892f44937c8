using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Preview.Cells
{
    /// <summary>
    /// A sample bid or ask cell of the preferences preview; the preview marks which cells are bid,
    /// ask, high or low and which hold a position, so their colours show.
    /// </summary>
    internal sealed class PriceCellMock : CellMock, IPriceCell
    {
        public bool IsHighPrice { get; set; }

        public bool IsLowPrice { get; set; }

        public bool IsBidPrice { get; set; }

        public bool IsAskPrice { get; set; }

        public decimal PositionQuantity { get; set; }

        public bool IsPriceIncreasedWithDistance
        {
            get { return false; }
        }

        public bool IsVolumeImplied
        {
            get { return false; }
        }

        public PriceTypeInfo PriceTypeInfo
        {
            get { return IsAskPrice ? PriceTypeInfo.Ask : (IsBidPrice ? PriceTypeInfo.Bid : PriceTypeInfo.NA); }
        }

        public bool IsPriceHighlighted
        {
            get { return false; }
        }

        public int? CustomPriceDistance
        {
            get { return null; }
        }

        public PriceType CustomPriceType
        {
            get { return default(PriceType); }
        }

        public FormattedPriceData GetPriceToolTipData()
        {
            return null;
        }
    }
}
