/*
 * Abstract base for extensions of this namespace's GridControl. It stores the grid and gives
 * derived classes the grid, its themed banded view and its monitor data source, each read from the
 * grid on every access. Initialize is an empty hook that derived classes can override.
 */
using System.Diagnostics;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    [DebuggerStepThrough]
    internal abstract class GridControlExtension
    {
        private readonly GridControl _gridControl;

        public GridControlExtension(GridControl gridControl)
        {
            _gridControl = gridControl;
        }

        protected GridControl GridControl
        {
            get { return _gridControl; }
        }

        protected ThemedBandedGridView GridView
        {
            get { return _gridControl.View; }
        }

        protected IPortfolioMonitorDataSource DataSource
        {
            get { return _gridControl.MonitorDataSource; }
        }

        public virtual void Initialize()
        {
        }
    }
}
