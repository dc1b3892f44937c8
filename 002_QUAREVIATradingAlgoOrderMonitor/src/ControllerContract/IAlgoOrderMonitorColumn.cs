/*
 * Read-only column description: a key that names the table column, long and short captions, and
 * whether the column can be sorted.
 */
namespace QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract
{
    public interface IAlgoOrderMonitorColumn
    {
        #region Properties

        string Key { get; }
        string LongCaption { get; }
        string ShortCaption { get; }
        bool IsSortable { get; }

        #endregion
    }
}
