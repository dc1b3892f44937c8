using System.Collections.Generic;
using System.Collections.ObjectModel;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Preview
{
    /// <summary>
    /// A sample symbol row of the preferences preview. A parent row holds its order rows; the
    /// preview sets each order row's parent.
    /// </summary>
    internal sealed class RowMock : IPortfolioMonitorRow
    {
        private readonly SymbolId _symbolId = new SymbolId();
        private readonly SymbolSpecification _symbolSpecification;
        private readonly PriceDisplayHint _priceDisplayHint;
        private readonly ReadOnlyCollection<IPortfolioMonitorRow> _childRows;
        private readonly bool _isCollapsed;

        /// <summary>
        /// Initializes a new instance of the <see cref="RowMock"/> class; childRows may be null.
        /// </summary>
        public RowMock(SymbolSpecification symbolSpecification, PriceDisplayHint priceDisplayHint, IList<IPortfolioMonitorRow> childRows, bool isCollapsed)
        {
            _symbolSpecification = symbolSpecification;
            _priceDisplayHint = priceDisplayHint;
            _childRows = new ReadOnlyCollection<IPortfolioMonitorRow>(childRows ?? new List<IPortfolioMonitorRow>());
            _isCollapsed = isCollapsed;
        }

        public SymbolId SymbolId
        {
            get { return _symbolId; }
        }

        public SymbolSpecification SymbolSpecification
        {
            get { return _symbolSpecification; }
        }

        public PriceDisplayHint PriceDisplayHint
        {
            get { return _priceDisplayHint; }
        }

        public bool IsOrderTypeSuppressionRangeOnBuySide
        {
            get { return false; }
        }

        public bool IsOrderTypeSuppressionRangeOnSellSide
        {
            get { return false; }
        }

        public int? OrderTypeSuppressionRangeOnBuySide
        {
            get { return null; }
        }

        public int? OrderTypeSuppressionRangeOnSellSide
        {
            get { return null; }
        }

        public bool IsDirty { get; set; }

        public bool IsCollapsed
        {
            get { return _isCollapsed; }
        }

        /// <summary>
        /// Gets or sets the row this order row belongs to; null for a symbol row.
        /// </summary>
        public IPortfolioMonitorRow ParentRow { get; set; }

        public ReadOnlyCollection<IPortfolioMonitorRow> ChildRows
        {
            get { return _childRows; }
        }

        public bool IsExchangeDetailedDomEnabled
        {
            get { return false; }
        }

        public IMonitorVisualParametersContext Context
        {
            get { return null; }
        }

        /// <summary>
        /// Sample rows stand at no price distance.
        /// </summary>
        public int GetDistance()
        {
            return 0;
        }
    }
}
