/*
 * Read-only view of one grid row, passed to custom row painting. It exposes the row's appearance,
 * handle, total bounds and data bounds directly from the wrapped GridRowInfo, which the
 * constructor checks with EnsureArgumentNotNull.
 */
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;

using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint
{
    public sealed class DrawCustomRowArgs
    {
        private readonly GridRowInfo _rowInfo;

        internal DrawCustomRowArgs(GridRowInfo rowInfo)
        {
            _rowInfo = QUAREVIAUtils.EnsureArgumentNotNull(rowInfo, "rowInfo");
        }

        public AppearanceObject Appearance
        {
            get { return _rowInfo.Appearance; }
        }

        public int RowHandle
        {
            get { return _rowInfo.RowHandle; }
        }

        public Rectangle TotalBounds
        {
            get { return _rowInfo.TotalBounds; }
        }

        public Rectangle DataBounds
        {
            get { return _rowInfo.DataBounds; }
        }
    }
}
