/*
 * Describes a cell whose colours are set from visual parameters, with MatchableValue as the value
 * to match.
 */
using System.Drawing;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IVisualParametersCell
    {
        object MatchableValue { get; }

        /// <summary>
        /// Settable, so consumers can both raise and clear the flag.
        /// </summary>
        bool IsDirty { get; set; }

        void SetVisualizationColors(Color foreColor, Color backColor);
    }
}
