/*
 * Reports what the instrument monitor's analytics layout accepts: charts can always be added, but
 * symbols only as a single one into a supervisor that holds none yet.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor
{
	using QUAREVIA.Monitor.Model.SymbolSupervisor;

	internal sealed class InstrumentMonitorAnalyticsLayout : IAnalyticsLayout
	{
		private readonly ISymbolSupervisor _symbolSupervisor;

		public InstrumentMonitorAnalyticsLayout(ISymbolSupervisor symbolSupervisor)
		{
			_symbolSupervisor = symbolSupervisor;
		}

		public bool CanAddChart()
		{
			return true;
		}

		public bool CanAddSymbols(int symbolsCount)
		{
			// For example, 0 held and 1 requested gives true, while 0 and 2, or 1 and 1, give
			// false.
			return _symbolSupervisor.SymbolsCount == 0 && symbolsCount == 1;
		}
	}
}
