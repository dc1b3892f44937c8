using QUAREVIA.Market.Service.ColumnManagerContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    public sealed partial class PortfolioMonitorAx
    {
        /// <summary>
        /// Columns of this monitor as the column manager dialog edits them.
        /// </summary>
        internal IEditableColumnStorage ColumnStorage
        {
            get { return (IEditableColumnStorage)GetContextHolder(ContextHolderType.ColumnStorageContextHolder); }
        }
    }
}
