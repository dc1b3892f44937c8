/*
 * Bundles seventeen services into one object, so code that needs several of them can receive a
 * single reference instead of a long parameter list. The constructor copies each argument into a
 * read-only property of the same role. No member here calls into any of the services; they are
 * only stored and handed out.
 */
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Framework.Core.PortfolioContract;

namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper {
    /// <summary>
    /// Container class for FxQuoteboard components.
    /// </summary>
    internal sealed class FxQuoteboardComponents {
        /// <summary>
        /// Arguments are stored as given, with no null check at this point. A null service is
        /// accepted here and only shows up when a consumer uses the matching property.
        /// </summary>
        public FxQuoteboardComponents(IRefreshingManager refreshingManager,
                                      IEnablementManager enablementManager,
                                      ICdpAdapter cdpAdapter,
                                      IOrdPosTrkAdapter ordPosTrkAdapter,
                                      IOrdPosTrkUtility ordPosTrkUtility,
                                      IOrderGraphics orderGraphics,
                                      ITradingStateProviderFactory tradingStateProviderFactory,
                                      IContractRootSettingsProvider contractRootSettingsProvider,
                                      IMarketDataProvider marketDataProvider,
                                      IPriceCalculatorFactory priceCalculatorFactory,
                                      IExpressionResolutionManager expressionResolutionManager,
                                      ITickSizeProvider tickSizeProvider,
                                      IPortfolioManager portfolioManager,
                                      IBuySellButtonFactory buySellButtonFactory,
                                      IPreferenceManager preferenceManager,
                                      IIniFile iniFile,
                                      IAggregatingPositionProvider aggregatingPositionProvider) {
            this.RefreshingManager = refreshingManager;
            this.EnablementManager = enablementManager;
            this.CdpAdapter = cdpAdapter;
            this.OrdPosTrkAdapter = ordPosTrkAdapter;
            this.OrdPosTrkUtility = ordPosTrkUtility;
            this.OrderGraphics = orderGraphics;
            this.TradingStateProviderFactory = tradingStateProviderFactory;
            this.ContractRootSettingsProvider = contractRootSettingsProvider;
            this.MarketDataProvider = marketDataProvider;
            this.PriceCalculatorFactory = priceCalculatorFactory;
            this.ExpressionResolutionManager = expressionResolutionManager;
            this.TickSizeProvider = tickSizeProvider;
            this.PortfolioManager = portfolioManager;
            this.BuySellButtonFactory = buySellButtonFactory;
            this.PreferenceManager = preferenceManager;
            this.IniFile = iniFile;
            this.AggregatingPositionProvider = aggregatingPositionProvider;
        }

        /// <summary>
        /// Each setter is private and is assigned only in the constructor. The set of services
        /// therefore stays fixed for the life of the container, and every consumer holding it sees
        /// the same instances.
        /// </summary>
        public IRefreshingManager RefreshingManager { get; private set; }
        public IEnablementManager EnablementManager { get; private set; }
        public ICdpAdapter CdpAdapter { get; private set; }
        public IOrdPosTrkAdapter OrdPosTrkAdapter { get; private set; }
        public IOrdPosTrkUtility OrdPosTrkUtility { get; private set; }
        public IOrderGraphics OrderGraphics { get; private set; }
        public ITradingStateProviderFactory TradingStateProviderFactory { get; private set; }
        public IContractRootSettingsProvider ContractRootSettingsProvider { get; private set; }
        public IMarketDataProvider MarketDataProvider { get; private set; }
        public IPriceCalculatorFactory PriceCalculatorFactory { get; private set; }
        public IExpressionResolutionManager ExpressionResolutionManager { get; private set; }
        public ITickSizeProvider TickSizeProvider { get; private set; }
        public IPortfolioManager PortfolioManager { get; private set; }
        public IBuySellButtonFactory BuySellButtonFactory { get; private set; }
        public IPreferenceManager PreferenceManager { get; private set; }
        public IIniFile IniFile { get; private set; }
        public IAggregatingPositionProvider AggregatingPositionProvider { get; private set; }
    }
}
