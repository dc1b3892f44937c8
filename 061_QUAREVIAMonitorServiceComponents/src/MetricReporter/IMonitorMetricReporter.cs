/*
 * Declares name-based reporting contracts for items added to a monitor; the portfolio contract
 * inherits these and adds further item kinds.
 */
namespace QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter
{
    public interface IMonitorMetricReporter
    {
        void ReportAddChart(string chartTypeName);

        void ReportAddStudy(string studyName);

        void ReportAddCondition(string conditionName);
    }

    /// <summary>
    /// Implementers must also supply every base reporter method, since this interface inherits
    /// them.
    /// </summary>
    public interface IPortfolioMonitorMetricReporter : IMonitorMetricReporter
    {
        void ReportAddLabel(string labelName);

        void ReportAddTradingEntity(string tradingEntityName);

        void ReportUserValueEntity(string userValueEntityName);
    }
}
