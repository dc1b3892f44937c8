using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    /// What a monitor command acts on: the context the view reports, and the symbol, chart and
    /// indicator found there (GetContextData of the controllers fills it).
    /// </summary>
    internal class MonitorContextData
    {
        public MonitorContextInfo ContextInfo;
        public SymbolId SymbolId;
        public ChartId ChartId;
        public IndicatorData? IndicatorData;

        public bool HasSymbolInfo
        {
            get { return SymbolId != null; }
        }

        public bool HasChartInfo
        {
            get { return ChartId != null; }
        }

        public bool HasIndicatorInfo
        {
            get { return IndicatorData.HasValue && !IndicatorData.Value.IsEmpty; }
        }

        public override string ToString()
        {
            var stringUtility = new ToStringUtility(typeof(MonitorContextData));
            return stringUtility.Append("ContextInfo", ContextInfo)
                .Append("SymbolId", SymbolId)
                .Append("ChartId", ChartId)
                .Append("IndicatorData", IndicatorData)
                .ToString();
        }
    }
}
