/*
 * Portfolio monitor column with unique name, visibility, data type, description and custom name;
 * captions come in short or long form, and Match tests the column against a column type filter.
 */
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IPortfolioMonitorColumn : IVisualParametersContextProvider
    {
        string UniqueName { get; }

        bool IsVisible { get; }

        DataType DataType { get; }

        string GetCaption(bool shortCaption);

        string GetSpecificationCaption(bool shortCaption);

        string Description { get; }

        string CustomName { get; }

        bool Match(ColumnTypeFilter filter);
    }
}
