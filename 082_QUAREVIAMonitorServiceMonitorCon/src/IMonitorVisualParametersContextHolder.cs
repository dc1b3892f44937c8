/*
 * Extends the general context holder with monitor-specific context selection, updating a context's
 * data type from given parameters, and refreshing of model structure and data.
 */
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    public interface IMonitorVisualParametersContextHolder : IVisualParametersContextHolder
    {
        IMonitorVisualParametersContext GetSelectedMonitorContext();

        bool SelectContext(IVisualParametersContext context);

        void UpdateDataType(IVisualParametersContext context, VisualParameters parameters);

        void RefreshModelStructure();

        void RefreshData();
    }
}
