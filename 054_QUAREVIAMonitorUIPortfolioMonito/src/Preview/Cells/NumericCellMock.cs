using System.Drawing;
using System.Globalization;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Preview.Cells
{
    /// <summary>
    /// A sample volume cell of the preferences preview. Its value is its text read as a number, so
    /// the preview's heat map and histogram settings colour it.
    /// </summary>
    internal sealed class NumericCellMock : CellMock, INumericCell<double>
    {
        public double? Value
        {
            get
            {
                double value;
                return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
            }
        }

        public object MatchableValue
        {
            get { return Value; }
        }

        public void SetVisualizationColors(Color foreColor, Color backColor)
        {
            TextColor = foreColor;
            BackgroundColor = backColor;
        }
    }
}
