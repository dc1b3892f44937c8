/*
 * Holds eleven service references for the spread matrix wrapper so they can be passed as one
 * object instead of eleven parameters. The constructor copies each argument into a readonly field
 * of the same type without a null check, so a null argument stays null and only surfaces where
 * that field is used. The fields cannot be reassigned after construction. The services they point
 * to are shared, not copied, and keep their own state.
 */
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal sealed class SpreadMatrixComponents
    {
        /// <summary>
        /// Each argument maps one to one onto the field of the same name, so callers must match
        /// this parameter order. Neighbouring parameters such as the two OrdPosTrk services are
        /// told apart only by their types.
        /// </summary>
        public SpreadMatrixComponents(IExpressionResolutionManager expressionResolutionManager, IOrdPosTrkAdapter ordPosTrkAdapter, IOrdPosTrkUtility ordPosTrkUtility,
            IWorkingOrderProvider workingOrderProvider, IOrderGraphics orderGraphics, ICdpAdapter cdpAdapter, ITickSizeProvider tickSizeProvider,
            IPriceCalculatorFactory priceCalculatorFactory, IContractRootSettingsProvider contractRootSettingsProvider, IAggregatingPositionProvider aggregatingPositionProvider,
            ITradingStateProviderFactory tradingStateProviderFactory)
        {
            ExpressionResolutionManager = expressionResolutionManager;
            OrdPosTrkAdapter = ordPosTrkAdapter;
            OrdPosTrkUtility = ordPosTrkUtility;
            WorkingOrderProvider = workingOrderProvider;
            OrderGraphics = orderGraphics;
            CdpAdapter = cdpAdapter;
            TickSizeProvider = tickSizeProvider;
            PriceCalculatorFactory = priceCalculatorFactory;
            ContractRootSettingsProvider = contractRootSettingsProvider;
            AggregatingPositionProvider = aggregatingPositionProvider;
            TradingStateProviderFactory = tradingStateProviderFactory;
        }

        /// <summary>
        /// These are public readonly fields rather than properties, so readers access them
        /// directly. Replacing a service means building a new SpreadMatrixComponents.
        /// </summary>
        public readonly IExpressionResolutionManager ExpressionResolutionManager;
        public readonly IOrdPosTrkAdapter OrdPosTrkAdapter;
        public readonly IOrdPosTrkUtility OrdPosTrkUtility;
        public readonly IWorkingOrderProvider WorkingOrderProvider;
        public readonly IOrderGraphics OrderGraphics;
        public readonly ICdpAdapter CdpAdapter;
        public readonly ITickSizeProvider TickSizeProvider;
        public readonly IPriceCalculatorFactory PriceCalculatorFactory;
        public readonly IContractRootSettingsProvider ContractRootSettingsProvider;
        public readonly IAggregatingPositionProvider AggregatingPositionProvider;
        public readonly ITradingStateProviderFactory TradingStateProviderFactory;
    }
}
