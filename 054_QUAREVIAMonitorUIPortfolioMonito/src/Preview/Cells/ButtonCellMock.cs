using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Preview.Cells
{
    /// <summary>
    /// A sample Buy or Sell button cell of the preferences preview, drawn enabled.
    /// </summary>
    internal sealed class ButtonCellMock : CellMock, IButtonCell
    {
        public bool IsEnabled
        {
            get { return true; }
        }

        public bool IsEnabledForTrading
        {
            get { return true; }
        }
    }
}
