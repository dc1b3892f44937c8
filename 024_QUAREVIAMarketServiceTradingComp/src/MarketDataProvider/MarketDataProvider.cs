using System.Collections.Generic;
using System.Collections.ObjectModel;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;

namespace QUAREVIA.Market.Service.TradingComponents.MarketDataProvider
{
    /// <summary>
    /// <see cref="MarketDataProvider"/> class.
    /// </summary>
    internal sealed class MarketDataProvider : IMarketDataProvider
    {
        /// <summary>
        /// The bid label name.
        /// </summary>
        private const string BID_LABEL_NAME = "bid";

        /// <summary>
        /// The ask label name.
        /// </summary>
        private const string ASK_LABEL_NAME = "ask";

        /// <summary>
        /// The last trade label name.
        /// </summary>
        private const string LAST_TRADE_COMPOSITE_SESSION_NAME = "lasttradecompositesession";

        /// <summary>
        /// The settlement label name.
        /// </summary>
        private const string SETTLEMENT_LABEL_NAME = "settlement";

        /// <summary>
        /// Last trade or today settlement label name.
        /// </summary>
        private const string LAST_TRADE_OR_TODAY_SETTLEMENT_LABEL_NAME = "lasttradetoday";

        /// <summary>
        /// The yesterday settlement label name.
        /// </summary>
        private const string YESTERDAY_SETTLEMENT_LABEL_NAME = "y_settlement";

        /// <summary>
        /// The indicative open price label name.
        /// </summary>
        private const string INDICATIVE_OPEN_PRICE_LABEL_NAME = "indicative_open_price";

        /// <summary>
        /// The last bid volume label name.
        /// </summary>
        /// <remarks>Last bid volume is taken from DOM data series instead of this label.</remarks>
        private const string LAST_BID_VOLUME_LABEL_NAME = "mt_lastbidvolume";

        /// <summary>
        /// The last ask volume label name.
        /// </summary>
        /// <remarks>Last ask volume is taken from DOM data series instead of this label.</remarks>
        private const string LAST_ASK_VOLUME_LABEL_NAME = "mt_lastaskvolume";

        /// <summary>
        /// The last trade volume label name.
        /// </summary>
        private const string LAST_TRADE_VOLUME_COMPOSITE_SESSION_LABEL_NAME = "volumelasttradecompositesession";

        /// <summary>
        /// The last trade or settlement volume label name.
        /// </summary>
        private const string LAST_TRADE_OR_SETTLEMENT_VOLUME_LABEL_NAME = "mt_lasttradeorsettlementvolume";

        /// <summary>
        /// The is session closed label name.
        /// </summary>
        private const string IS_SESSION_CLOSED_LABEL_NAME = "isSessionClosed";

        /// <summary>
        /// The list of labels observed.
        /// </summary>
        private readonly IList<string> _labelList;

        /// <summary>
        /// The label provider.
        /// </summary>
        private readonly ILabelProvider _labelProvider;

        /// <summary>
        /// The DOM data provider.
        /// </summary>
        private readonly IDomDataProvider _domDataProvider;

        /// <summary>
        /// The data mapper.
        /// </summary>
        private readonly IDataMapper<MarketData> _dataMapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="MarketDataProvider"/> class.
        /// </summary>
        /// <param name="cdpAdapter">The CDP adapter.</param>
        public MarketDataProvider(ICdpAdapter cdpAdapter)
        {
            QUAREVIAUtils.VerifyNotNull(cdpAdapter, nameof(cdpAdapter));
            // Both providers are required; each observer created by Subscribe shares them.
            _labelProvider = QUAREVIAUtils.EnsureValueNotNull(cdpAdapter.LabelProvider, "cdpAdapter.LabelProvider");
            _domDataProvider = QUAREVIAUtils.EnsureValueNotNull(cdpAdapter.DomDataProvider, "cdpAdapter.DomDataProvider");
            _labelList = createLabelList();
            // One mapper serves every subscription; it keeps no per-symbol state.
            _dataMapper = new MarketDataMapper();
        }

        #region IMarketDataProvider implementation

        /// <summary>
        /// Subscribes on the specified symbol.
        /// </summary>
        /// <param name="fullSymbol">The instrument full symbol.</param>
        /// <returns>The instance.</returns>
        public IObserver<MarketData> Subscribe(string fullSymbol)
        {
            // Each call creates and subscribes a new observer; the caller must Release it to end
            // both underlying subscriptions.
            return MarketDataObserver.Create(fullSymbol, _labelList, _labelProvider, _domDataProvider,
                _dataMapper);
        }
       #endregion

        #region private members
        /// <summary>
        /// The order of this list fixes the column indexes read by MarketDataMapper.Create, for
        /// example ask at 0 and isSessionClosed at 11. Ask and bid volume labels are still
        /// requested so later columns keep their positions, although the merge takes those volumes
        /// from DOM data. The list is read-only because it is shared by every observer.
        /// </summary>
        private static IList<string> createLabelList()
        {
            return new ReadOnlyCollection<string>(
                new List<string>
                {
                    ASK_LABEL_NAME,
                    BID_LABEL_NAME,
                    LAST_TRADE_COMPOSITE_SESSION_NAME,
                    SETTLEMENT_LABEL_NAME,
                    LAST_TRADE_OR_TODAY_SETTLEMENT_LABEL_NAME,
                    YESTERDAY_SETTLEMENT_LABEL_NAME,
                    INDICATIVE_OPEN_PRICE_LABEL_NAME,
                    LAST_ASK_VOLUME_LABEL_NAME,
                    LAST_BID_VOLUME_LABEL_NAME,
                    LAST_TRADE_VOLUME_COMPOSITE_SESSION_LABEL_NAME,
                    LAST_TRADE_OR_SETTLEMENT_VOLUME_LABEL_NAME,
                    IS_SESSION_CLOSED_LABEL_NAME,
                });
        }
       #endregion
    }
}
