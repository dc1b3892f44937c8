/*
 * Portfolio flavor of the monitor controller: it adds symbols, labels, trading entities and
 * columns, sets up default views with a portfolio, label or trading focus, and configures trading
 * account, preferences, last-trade highlighting, RFQ and detailed DOM views. Two read-only flags
 * tell whether trading or chart columns are present.
 */
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Domain.Data;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor
{
    public interface IPortfolioMonitorController : IMonitorController
    {
        /// <summary>
        /// With params, callers can pass symbols one by one or as an array.
        /// </summary>
        void AddSymbols(params string[] symbols);

        void AddLabels(System.Collections.Generic.IEnumerable<string> labelNames);

        void AddTradingEntities(IEnumerable<TradingEntityType> tradingEntityTypes);

        void SetupDefaultViewWithPortfolio(string portfolioName, DefaultViewSettings defaultViewSettings);

        void SetupLabelDefaultView(string symbol);

        void SetupTradingDefaultView(string symbol);

        void SetTradingAccountId(AccountId accountId);

        bool HasTradingColumns { get; }

        bool WorkingOrdersForAllAccountsMode { get; set; }

        IEnumerable<ColumnData> GetVisibleColumns();

        void AddColumns(IEnumerable<ColumnData> columns);

        bool HasChartColumns { get; }

        void SetToHighlightLastTrade(bool highlightLastTrade);

        void SetTradingPreferences(TradingPreferences tradingPreferences);

        void ResetAllCustomPrice();

        void SetRfqEnabled(bool isRfqEnabled);

        void RestoreDetailedDomViews();

        void CloseDetailedDomViews();

        void SetAggressiveTradeSideRequired(bool isAggressiveTradeSideRequired);

        void OnVisualParametersChanged();
    }
}
