/*
 * Builds a symbol column of string data whose context key, both captions and all four entity
 * specification fields are the given unique name, with every basic formatting parameter enabled.
 */
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Monitor.Domain.Data;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    internal sealed class PortfolioMonitorSymbolColumn : PortfolioMonitorColumnBase
    {
        public PortfolioMonitorSymbolColumn(string uniqueName)
            : base(uniqueName, ColumnType.Symbol, DataType.String)
        {
            var visualParameters = new VisualParameters { BasicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.All) };
            // Unlike a row's context key, this one has no distance appended.
            Context = new VisualParametersContext(visualParameters, uniqueName, null) { LongCaption = uniqueName, ShortCaption = uniqueName };
            ColumnSpecification = new EntitySpecification(uniqueName, uniqueName, uniqueName, uniqueName);
        }
    }
}
