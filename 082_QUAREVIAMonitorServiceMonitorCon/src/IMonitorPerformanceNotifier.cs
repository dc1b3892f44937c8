/*
 * Accepts registration of layout-item calculators and answers whether new charts or instruments
 * are allowed, each check taking the current count of the other kind plus the new count.
 */
namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    public interface IMonitorPerformanceNotifier
    {
        void Register(ILayoutItemsCalculator calculator);

        void Unregister(ILayoutItemsCalculator calculator);

        void NotifyAboutStudyManagersIfNecessary();

        bool AreNewChartsAllowed(int currentInstrumentsCount, int newChartsCount);

        bool AreNewInstrumentsAllowed(int currentChartsCount, int newInstrumentsCount);
    }
}
