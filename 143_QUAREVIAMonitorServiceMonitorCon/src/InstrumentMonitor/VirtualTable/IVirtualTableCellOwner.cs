/*
 * Declares what a virtual table cell reads from its owner: a condition image provider, the symbol
 * specification, and whether indicator parameters are shown.
 */
using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
using QUAREVIA.Monitor.Domain.Data;

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable
{
    internal interface IVirtualTableCellOwner
    {
        IConditionImageProvider ConditionImageProvider { get; }
        SymbolSpecification SymbolSpecification { get; }
        bool AreIndicatorParametersShown { get; }
    }
}
