/*
 * Exposes a cell's histogram flag and its optional histogram and heatmap values.
 */
namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    public interface IMonitorCell
    {
        bool ToDrawHistogram { get; }
        double? HistogramValue { get; }
        double? HeatmapValue { get; }
    }
}
