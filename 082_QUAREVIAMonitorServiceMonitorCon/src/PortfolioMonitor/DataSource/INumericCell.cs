/*
 * Numeric cell over a value type; Value, HistogramValue and HeatmapValue are nullable, and the
 * latter two are settable.
 */
using System;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface INumericCell<T> : IVisualParametersCell where T : struct
    {
        Nullable<T> Value { get; }

        Nullable<double> HistogramValue { get; set; }

        Nullable<double> HeatmapValue { get; set; }
    }
}
