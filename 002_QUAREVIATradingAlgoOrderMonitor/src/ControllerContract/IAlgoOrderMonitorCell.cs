/*
 * Read-only view of a grid cell: its display text and a flag for new data.
 */
namespace QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract
{
    public interface IAlgoOrderMonitorCell
    {
        #region Properties

        string Text { get; }
        bool HasNewData { get; }

        #endregion
    }
}
