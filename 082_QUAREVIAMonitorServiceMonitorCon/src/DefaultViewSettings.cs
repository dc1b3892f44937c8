/*
 * Immutable pairing of a chart type id with a bar build specification; the constructor sets both
 * readonly fields once and checks neither.
 */
using QUAREVIA.Market.Service.StudyEngineContract;
using System;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    public sealed class DefaultViewSettings
    {
        public readonly Guid ChartType;
        public readonly IBarBuildSpecification BarBuildSpecification;

        public DefaultViewSettings(Guid chartType, IBarBuildSpecification barBuildSpecification)
        {
            ChartType = chartType;
            BarBuildSpecification = barBuildSpecification;
        }
    }
}
