using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using System.Collections.Generic;

// ReSharper disable CheckNamespace
namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Provides data rows and columns and also functionality to perform dynamic filtering.
    /// </summary>
    public interface IMonitorDataSource
    {
        /// <summary>
        /// Returns list of all available columns.
        /// </summary>
        IEnumerable<IVisualParametersContextProvider> GetColumns();

        /// <summary>
        /// Returns list of available rows with applied filtering.
        /// </summary>
        IEnumerable<IVisualParametersContextProvider> GetRows();

        /// <summary>
        /// Returns list of intersection cells between columns and rows
        /// with applied filtering.
        /// </summary>
        IEnumerable<IVisualParametersContextProvider> GetCells();

        /// <summary>
        /// Each lookup maps a context back to its provider, one method per kind of element.
        /// </summary>
        IVisualParametersContextProvider GetColumn(IVisualParametersContext context);

        DataType GetDataType(IVisualParametersContext context);

        IVisualParametersContextProvider GetRow(IVisualParametersContext context);

        IVisualParametersContextProvider GetCell(IVisualParametersContext context);

        /// <summary>
        /// Returns child rows for a specified row.
        /// If a row doesn't have children then empty list will be returned.
        /// Only matched child rows should be in the list.
        /// </summary>
        /// <param name="context">The row context.</param>
        IEnumerable<IVisualParametersContextProvider> GetChildRows(IVisualParametersContext context);

        /// <summary>
        /// T is a struct so that cell values can be Nullable&lt;T&gt;.
        /// </summary>
        IEnumerable<INumericCell<T>> GetNumericCells<T>(IVisualParametersContextProvider provider) where T : struct;

        /// <summary>
        /// Unlike the GetCells overload without parameters, this one returns only the cells of the
        /// given provider.
        /// </summary>
        IEnumerable<IVisualParametersCell> GetCells(IVisualParametersContextProvider provider);

        /// <summary>
        /// Each list in the result is one group of the provider's cells.
        /// </summary>
        IEnumerable<IList<IVisualParametersCell>> GetCellGroups(IVisualParametersContextProvider provider);
    }
}
