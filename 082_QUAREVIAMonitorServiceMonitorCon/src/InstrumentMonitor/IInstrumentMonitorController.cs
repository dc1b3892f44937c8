/*
 * Instrument monitor controller that can also show symbol entry with initial text.
 */
namespace QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor
{
    public interface IInstrumentMonitorController : IMonitorController
    {
        void ShowSymbolEntryControl(string initialText);
    }
}
