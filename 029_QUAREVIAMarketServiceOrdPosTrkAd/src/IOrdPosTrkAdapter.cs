/*
 * Single entry point that bundles fifteen providers and managers as get-only properties, so a
 * consumer holds one IOrdPosTrkAdapter reference instead of each service. Some of these also
 * appear in other signatures: IOrdPosTrkUtility methods take the IAccountProvider and the
 * IAstiEnablementsProvider as arguments rather than holding them.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IOrdPosTrkAdapter
    {
        ITradingPreferencesProvider TradingPreferencesProvider { get; }
        IPositionProvider PositionProvider { get; }
        IOrderPlaceInQueueProvider OrderPlaceInQueueProvider { get; }
        IOrderQueryProvider OrderQueryProvider { get; }
        IOrderNotificationProvider OrderNotificationProvider { get; }
        IAccountProvider AccountProvider { get; }
        IGatewayConnectionProvider GatewayConnectionProvider { get; }
        IOrderManagementProvider OrderManagementProvider { get; }
        IAstiEnablementsProvider AstiEnablementsProvider { get; }
        IPositionManager PositionManager { get; }
        IInstrumentEnablementProvider InstrumentEnablementProvider { get; }
        ISyntheticStrategyProvider SyntheticStrategyProvider { get; }
        ITcaMetricListProvider TcaMetricListProvider { get; }
        ITcaMetricValueProvider TcaMetricValueProvider { get; }
        ICurrentTradingDayChangeProvider CurrentTradingDayChangeProvider { get; }
    }
}
