/*
 * Sort order for grid cells, where Undefined is the zero default.
 */
namespace QUAREVIA.Trading.AlgoOrderMonitor.Domain
{
    public enum SortingDirection
    {
        #region Enums

        Undefined = 0,
        Ascending = 1,
        Descending = 2,

        #endregion
    }
}
