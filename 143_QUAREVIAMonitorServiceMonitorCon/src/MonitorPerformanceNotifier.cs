/*
 * Counts contracts with charts by summing what every registered layout items calculator reports,
 * and weighs that total against a limit read once from the instance configuration. Calculators
 * join through Register and leave through Unregister; the list is the only shared state, and every
 * check sums it again rather than caching a count. NotifyAboutStudyManagersIfNecessary logs and
 * sends a system message once the total passes the limit. The two Allowed checks add the product
 * of the current and new counts to the total and allow the change while the result stays at or
 * below the limit.
 */
using System.Collections.Generic;
using System.Linq;

using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.Resources;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    /// The monitors' limit check, one for all monitors: each monitor registers its layout items
    /// calculator, and the contracts with charts of all of them (each needs a study manager) are
    /// weighed against the limit the component's configuration gives
    /// (argument "max-contracts-with-charts").
    /// </summary>
    internal sealed class MonitorPerformanceNotifier : IMonitorPerformanceNotifier
    {
        private const string MAX_CONTRACTS_WITH_CHARTS_ARGUMENT = "max-contracts-with-charts";
        /// <summary>
        /// Used when the configuration gives no "max-contracts-with-charts" argument.
        /// </summary>
        private const int DEFAULT_MAX_CONTRACTS_WITH_CHARTS = 500;

        private readonly List<ILayoutItemsCalculator> _calculators = new List<ILayoutItemsCalculator>();
        private readonly ISystemMessageSender _systemMessageSender;
        private readonly int _maxContractsWithCharts;

        public MonitorPerformanceNotifier(IInstanceConfiguration configuration, ISystemMessageSender systemMessageSender)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(configuration, "configuration");
            _systemMessageSender = QUAREVIAUtils.EnsureArgumentNotNull(systemMessageSender, "systemMessageSender");
            _maxContractsWithCharts = configuration.GetOptionalArgument(MAX_CONTRACTS_WITH_CHARTS_ARGUMENT, DEFAULT_MAX_CONTRACTS_WITH_CHARTS);
        }

        public void Register(ILayoutItemsCalculator calculator)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(calculator, "calculator");
            // A calculator already in the list is not added again, so it is counted only once.
            if (!_calculators.Contains(calculator))
            {
                _calculators.Add(calculator);
            }
        }

        public void Unregister(ILayoutItemsCalculator calculator)
        {
            // Removing a calculator that was never registered leaves the list unchanged.
            _calculators.Remove(calculator);
        }

        /// <summary>
        /// Tells the user when the contracts with charts of all monitors are past the limit.
        /// </summary>
        public void NotifyAboutStudyManagersIfNecessary()
        {
            int contractsWithCharts = countContractsWithCharts();
            // The comparison is strict: a total exactly at the limit sends no warning.
            if (contractsWithCharts > _maxContractsWithCharts)
            {
                Log.Warn("[MonitorPerformanceNotifier.NotifyAboutStudyManagersIfNecessary] {0} contracts with charts, limit {1}.", contractsWithCharts, _maxContractsWithCharts);
                _systemMessageSender.Send(Resource.TooManyStudyManagersWarning);
            }
        }

        public bool AreNewChartsAllowed(int currentInstrumentsCount, int newChartsCount)
        {
            // Example: with 400 counted, 10 instruments and 10 new charts, 400 + 100 = 500 is
            // allowed, but 11 new charts give 510 and are refused.
            return countContractsWithCharts() + currentInstrumentsCount * newChartsCount <= _maxContractsWithCharts;
        }

        public bool AreNewInstrumentsAllowed(int currentChartsCount, int newInstrumentsCount)
        {
            return countContractsWithCharts() + currentChartsCount * newInstrumentsCount <= _maxContractsWithCharts;
        }

        private int countContractsWithCharts()
        {
            // With no calculators registered the sum is 0.
            return _calculators.Sum(calculator => calculator.CalculateContractsWithCharts());
        }
    }
}
