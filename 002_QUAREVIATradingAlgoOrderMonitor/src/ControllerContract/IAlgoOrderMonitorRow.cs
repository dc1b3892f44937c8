/*
 * Describes a row's place in the parent/child tree: its parent (null at the top level), whether it
 * may have child rows, and whether it is collapsed.
 */
namespace QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract
{
    public interface IAlgoOrderMonitorRow
    {
        #region Properties

        IAlgoOrderMonitorRow ParentRow { get; }
        bool CanHaveChildRows { get; }
        bool IsCollapsed { get; }

        #endregion
    }
}
