/*
 * Creates the visual-parameters context holder for a monitor control and its data source, and
 * creates one visual-parameters context for a trading entity from its id and specification.
 */
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    public interface IMonitorControllerFactory
    {
        IMonitorVisualParametersContextHolder CreateVisualParametersContextHolder(IMonitorControl control, IMonitorDataSource dataSource);

        IMonitorVisualParametersContext CreateVisualParametersContext(TradingEntityId tradingEntityId, TradingEntitySpecification tradingEntitySpecification);
    }
}
