/*
 * Anything exposing a monitor visual-parameters context, such as columns and rows.
 */
namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    public interface IVisualParametersContextProvider
    {
        IMonitorVisualParametersContext Context { get; }
    }
}
